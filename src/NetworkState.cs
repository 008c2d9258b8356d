/// <summary>
/// Network role of this instance: disconnected, client or server.
/// </summary>
public enum NetworkState {
	Disconnected,
	Client,
	Server
}
