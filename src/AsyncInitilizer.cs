using BriviTec;
using UnityEngine;

/// <summary>
/// Starts the server layer and the client, then reports to AsyncGameManager when the server
/// answered (or not).
/// </summary>
public class AsyncInitilizer
{
    public AsyncInitilizer()
    {
        RG_ServerLayer.Init();
        BriviTecMultiplayer client = BriviTecMultiplayer.Instance;
        if (client == null) client = new GameObject("BriviTecMultiplayer").AddComponent<BriviTecMultiplayer>();
        client.Initialize(OnInitialized);
    }

    void OnInitialized(bool success)
    {
        if (AsyncGameManager.AsyncModuleCallBackEvent != null)
            AsyncGameManager.AsyncModuleCallBackEvent(AsyncGameManager.AsyncCallType.AsyncInitilizer, success, null);
    }

    public void UnSubscribeListener() { }
}
