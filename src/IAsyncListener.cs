/// <summary>
/// A handler of the async layer that subscribes to the server's events and can unsubscribe.
/// </summary>
public interface IAsyncListener
{
    string callTag { get; }
    void SubscribeListener();
    void UnSubscribeListener();
}
