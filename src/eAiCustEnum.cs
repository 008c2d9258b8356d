/// <summary>
/// eAi custenum.
/// </summary>
public enum eAiCustEnum
{
	None,
	CloseRange,
	MediumRange,
	FarRange,
	BlockSuccess,
	BlockSuccessEnder,
	HitSuccess,
	HitBlocked,
	GotHit,
	GotHitEnder,
	OppStun,
	BlockSuccessSpecial,
	/// <summary>
	/// MAX has value 12, one past the last real member BlockSuccessSpecial.
	/// </summary>
	MAX
}
