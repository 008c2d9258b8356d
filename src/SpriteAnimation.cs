using UnityEngine;

public class SpriteAnimation : MonoBehaviour {

	private Renderer m_Renderer;
	private Material m_Material;
	public float _SwitchSpeedInSeconds = 0.25f;
	public int _NumRows = 1;
	public int _NumColumns = 1;
	private Vector2 m_Offset = Vector2.zero;
	private Vector2 m_Tiling = Vector2.one;
	
	// Use this for initialization
	void Start () {
		m_Renderer = gameObject.GetComponent<Renderer>();
		if(m_Renderer != null)
		{
			m_Material = m_Renderer.material;
			m_Tiling= new Vector2(1.0f/_NumColumns, 1.0f/_NumRows);

			m_Material.SetTextureScale("_MainTex", m_Tiling);
			InvokeRepeating("UpdateSpriteOffset", 0.0f, _SwitchSpeedInSeconds);
		}
	}

	private void UpdateSpriteOffset()
	{
		// Step across the columns; when a row is finished, x wraps and y moves to the next row.
		m_Offset.x += m_Tiling.x;
		if(m_Offset.x >= 1)
		{
			m_Offset.y += m_Tiling.y;
		}

		m_Offset.x = (m_Offset.x >=1)? 0: m_Offset.x;
		m_Offset.y = (m_Offset.y >=1)? 0: m_Offset.y; 
		m_Material.SetTextureOffset("_MainTex",m_Offset);
	}
}
