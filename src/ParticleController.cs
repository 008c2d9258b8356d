using UnityEngine;

public class ParticleController : MonoBehaviour
{
	public ParticleSystem[] _Particles;

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

	}

	public enum eParticleTriggerState
	{
		NONE = 0,

		LEVEL_UP,
		VAULT_CLOSE,

		/// <summary>
		/// MAX follows the last real state, so it is 3 now and grows with each added state.
		/// </summary>
		MAX
	}

	public class eParticleData
	{
		public eParticleTriggerState _TriggerState;
		public ParticleSystem[] _ParticleState;
		public string[] _ResourcePath;
		public bool _ShouldSpawn;
	}
}
