/*
 * Waits for the assigned particle system to start playing, then destroys it and this object once
 * one main duration has passed.
 */
using UnityEngine;

public class ParticleDestroyOnPlay : MonoBehaviour {

	public ParticleSystem _Particles;
	
	private bool m_Playing = false;
	
	void Update()
	{
		// The flag means the destroy is scheduled only on the first frame playback is seen.
		if (_Particles.isPlaying && !m_Playing)
		{
			Invoke("DestroyParticle", _Particles.main.duration);
			m_Playing = true;
		}
	}

    void DestroyParticle()
    {
        if (m_Playing)
        {
            Destroy(_Particles.gameObject);
            Destroy(gameObject);
        }
    }
}
