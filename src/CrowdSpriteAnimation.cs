using UnityEngine;

public class CrowdSpriteAnimation : MonoBehaviour {

    public float _SwitchSpeedInSeconds = 0.25f;
    public int _NumRows = 1;
    public int _NumColumns = 1;

    Vector2 _offset = Vector2.zero;
    Vector2 _tiling = Vector2.one;

    public Material m_SourceMaterial;
    Material m_Material;

    Renderer[] m_Renderers;

    void Start () {
        m_Renderers = gameObject.GetComponentsInChildren<Renderer>();

        // One copy is shared by all child renderers, so they animate together and the source asset
        // is left unchanged.
        m_Material = Instantiate(m_SourceMaterial);

        _tiling = new Vector2(1f / _NumColumns, 1f / _NumRows);
        m_Material.SetTextureScale("_MainTex", _tiling);

        for (int i = 0; i < m_Renderers.Length; i++)
        {
            m_Renderers[i].sharedMaterial = m_Material;
        }

        InvokeRepeating("UpdateSpriteOffset", 0, _SwitchSpeedInSeconds);
    }

    /// <summary>
    /// Both axes step each tick and wrap at 1. With 4 columns and 2 rows: (0.25,0.5), (0.5,0),
    /// (0.75,0.5), (0,0).
    /// </summary>
    void UpdateSpriteOffset()
    {
        _offset += _tiling;
        _offset.x = _offset.x >= 1 ? 0 : _offset.x;
        _offset.y = _offset.y >= 1 ? 0 : _offset.y;
        m_Material.SetTextureOffset("_MainTex", _offset);
    }
}
