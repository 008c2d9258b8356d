// Stand-in for the fighting engine's small parts: StageOptions, SoundEffect, MoveSetScript, HitBoxesScript and CameraScript, with what the game reads of them.
using UnityEngine;

public class StageOptions
{
    public string stageName = "Arena";
    public float leftBoundary = -10f;
    public float rightBoundary = 10f;
}

[System.Serializable]
public class SoundEffect
{
    public string soundKey;
    public eAudioSource m_audioSource;
    public int soundProbability;
    public int overrideProbability;
    public bool canOverride;
    public float soundDuration;
}

public class MoveSetScript : MonoBehaviour
{
    public MoveInfo[] attackMoves = new MoveInfo[0];

    public void ConnectGetUp(eStandUpType a_type, bool a_override)
    {
        ControlsScript self = GetComponent<ControlsScript>();
        if (self != null) self.ResetData();
    }
}

public class HitBoxesScript : MonoBehaviour
{
    public void ResetHit() { }
}

public class CameraScript : MonoBehaviour
{
    public bool disableFixedUpdate;
    public Vector3 arenaOffset;
    public void ResetCam() { }
    public void ReleaseCam() { }
}
