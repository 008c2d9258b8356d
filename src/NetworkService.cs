/// <summary>
/// Names three network service options: P2P, UFEOnline and Unity.
/// </summary>
public enum NetworkService {
	P2P,
	UFEOnline,
	Unity
}
