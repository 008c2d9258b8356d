/// <summary>
/// Stand-up clip choices keyed by knockdown kind, with None and DefaultClip first.
/// </summary>
public enum StandUpOptions {
	None,
	DefaultClip,
	HighKnockdownClip,
	LowKnockdownClip,
	SweepClip,
	AirJuggleClip,
	KnockBackClip,
	CrumpleClip,
	StandingWallBounceClip,
	AirWallBounceClip,
	GroundBounceClip
}
