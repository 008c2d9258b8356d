using System;

/// <summary>
/// How the login popup lets the player log in.
/// </summary>
[Serializable]
public class AsyncLoginSettings
{
    public AsyncSetting loginsetting = new AsyncSetting();
}
