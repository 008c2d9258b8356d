/*
 * Relays the client's network-failure and server-error events into the single static
 * OnAsyncNetworkErrorEvent, marking each with its AsyncErrorTypes value. The constructor
 * subscribes and UnSubscribeListener must undo it, because each live instance relays every error
 * once more.
 */
using System;
using BriviTec;

/// <summary>
/// Turns the server's network and server errors into one event for the screens.
/// </summary>
public class AsyncErrorHandler
{
    public enum AsyncErrorTypes { Offline, Server, Network }

    public static Action<int, string, string, AsyncErrorTypes> OnAsyncNetworkErrorEvent;

    public AsyncErrorHandler()
    {
        BriviTecMultiplayer.OnNetworkFailureEvent += OnNetworkFailure;
        BriviTecMultiplayer.OnServerErrorEvent += OnServerError;
    }

    void OnNetworkFailure(int code, string msg, string tag) { SendMessage(code, msg, tag, AsyncErrorTypes.Network); }
    void OnServerError(int code, string msg, string tag) { SendMessage(code, msg, tag, AsyncErrorTypes.Server); }

    /// <summary>
    /// Public, so callers can raise an error themselves, such as Offline, which this class never
    /// sends.
    /// </summary>
    public static void SendMessage(int code, string msg, string tag, AsyncErrorTypes type)
    {
        if (OnAsyncNetworkErrorEvent != null) OnAsyncNetworkErrorEvent(code, msg, tag, type);
    }

    public void UnSubscribeListener()
    {
        BriviTecMultiplayer.OnNetworkFailureEvent -= OnNetworkFailure;
        BriviTecMultiplayer.OnServerErrorEvent -= OnServerError;
    }
}
