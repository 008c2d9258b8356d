/// <summary>
/// Audio source categories; NONE is -1, so ENEMY is 0 and PROP2 is 14.
/// </summary>
public enum eAudioSource
{
    NONE = -1,
    ENEMY,
    ENEMY_STATE,
    PLAYER,
    PLAYER_STATE,
    ENVIRONMENT,
    MUSIC,
    AMBIENT,
    UI,
    UI_STATE,
    VOICE,
    VOICE_COMM1,
    VOICE_COMM2,
    CROWD,
    PROP1,// adding crowd
    PROP2,// adding crowd
}
