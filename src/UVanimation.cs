/*
 * Scrolls the renderer's main texture horizontally at _OffsetSpeed per second, starting from
 * offset (1,1).
 */
using UnityEngine;

public class UVAnimation : MonoBehaviour {

	private Renderer m_Renderer;
	private Material m_Material;
	public float _OffsetSpeed = 5.0f;
	private Vector2 m_Offset = Vector2.one;
	
	// Use this for initialization
	void Start () {
		m_Renderer = gameObject.GetComponent<Renderer>();
		if(m_Renderer != null)
		{
			m_Material = m_Renderer.material;

			m_Material.SetTextureOffset("_MainTex", m_Offset);

		}
	}
	
	// Update is called once per frame
	void Update () {
		if(m_Renderer != null)
		{
			m_Offset.x+=Time.deltaTime*_OffsetSpeed;
			
			// Wraps x back to 1 once it reaches 2; for example, 1.98 plus 0.05 gives 2.03, which
			// resets to 1.
			m_Offset.x = (m_Offset.x >=2.0f)? 1: m_Offset.x;
			
			m_Material.SetTextureOffset("_MainTex",m_Offset);
		}
	}
}
