/// <summary>
/// Lifecycle callback flags whose power-of-two values combine with bitwise OR.
/// </summary>
[System.Flags]
public enum LoopEvent {
	Awake = 1,
	OnEnable = 2,
	Start = 4,
	FixedUpdate = 8,
	Update = 16,
	LateUpdate = 32,
	OnDisable = 64,
	OnDestroy = 128
}
