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
    /// x steps across the columns each tick; when a row is finished, x wraps and y moves to the
    /// next row. Both wrap at 1.
    /// </summary>
    void UpdateSpriteOffset()
    {
        _offset.x += _tiling.x;
        if (_offset.x >= 1)
            _offset.y += _tiling.y;
        _offset.x = _offset.x >= 1 ? 0 : _offset.x;
        _offset.y = _offset.y >= 1 ? 0 : _offset.y;
        m_Material.SetTextureOffset("_MainTex", _offset);
    }
}
