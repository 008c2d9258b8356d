/*
 * Creates a child copy of a particle template, stopped and cleared, and plays it on demand. Awake
 * builds the instance before OnEnable runs, so the _PlayAtEnable path can play it at once.
 */
using UnityEngine;

public class ParticleSpawnner : MonoBehaviour
{
	public GameObject _ParticleTemplate;

	public bool _PlayAtEnable = false;

	private ParticleSystem m_Particle;

	// Use this for initialization
	void Awake ()
	{
		if(m_Particle == null)
		{
			// InitParticle returns early if no template is set, leaving the play calls as no-ops.
			InitParticle();
		}
	}

	void OnEnable()
	{
		if(_PlayAtEnable)
		{
			PlayParticle();
		}
	}

	public void OnDisable()
	{
		if(_PlayAtEnable)
		{
			if(m_Particle != null)
				StopParticle(true);	
		}	
	}

	public void InitParticle()
	{
		if(_ParticleTemplate == null || m_Particle != null)
			return;
	
		m_Particle = NGUITools.AddChild(gameObject,_ParticleTemplate).GetComponent<ParticleSystem>();
		// The template's world rotation becomes the copy's local rotation.
		m_Particle.transform.localRotation = _ParticleTemplate.transform.rotation;
		m_Particle.Stop();	
		m_Particle.Clear();
		
	}

	public void PlayParticle()
	{
		if(m_Particle == null) return;

		m_Particle.Play();
	}

	public void PlayParticle(Vector3 pos)
	{
		if(m_Particle == null) return;
		
	
		// Moves the instance to a world position before playing.
		m_Particle.transform.position = pos;
		
		m_Particle.Play();
	}

	public void StopParticle(bool clear)
	{
		m_Particle.Stop();

		if(clear)
		{
			m_Particle.Clear();
		}
	}

	public ParticleSystem GetParticle()
	{
		return m_Particle;
	}
	

}
