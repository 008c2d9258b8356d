/// <summary>
/// Achivements ids
/// </summary>
public enum eAchivementType
{
	/// <summary>
	/// None takes zero, so each member's value equals its achievement ID.
	/// </summary>
	None,
	/// <summary>
	/// ID:1
	/// </summary>
	StoryAccomplish1,
	/// <summary>
	/// Each group has five tiers, and a group's first tier is 5n+1, e.g. Starman1 is 11.
	/// </summary>
	StoryAccomplish2,
	StoryAccomplish3,
	StoryAccomplish4,
	StoryAccomplish5,
	/// <summary>
	/// ID:6
	/// </summary>
	SomethingSpecial1,
	SomethingSpecial2,
	SomethingSpecial3,
	SomethingSpecial4,
	SomethingSpecial5,
	/// <summary>
	/// ID:11
	/// </summary>
	Starman1,
	Starman2,
	Starman3,
	Starman4,
	Starman5,
	/// <summary>
	/// ID:16
	/// </summary>
	TwoCool1,
	TwoCool2,
	TwoCool3,
	TwoCool4,
	TwoCool5,
	/// <summary>
	/// ID:21
	/// </summary>
	ThreesACrowd1,
	ThreesACrowd2,
	ThreesACrowd3,
	ThreesACrowd4,
	ThreesACrowd5,
	/// <summary>
	/// ID:26
	/// </summary>
	FourTheWin1,
	FourTheWin2,
	FourTheWin3,
	FourTheWin4,
	FourTheWin5,
	/// <summary>
	/// ID:31
	/// </summary>
	OneToWatch1,
	OneToWatch2,
	OneToWatch3,
	OneToWatch4,
	OneToWatch5,
	/// <summary>
	/// ID:36
	/// </summary>
	TwoTheMax1,
	TwoTheMax2,
	TwoTheMax3,
	TwoTheMax4,
	TwoTheMax5,
	/// <summary>
	/// ID:41
	/// </summary>
	ThirdGeneration1,
	ThirdGeneration2,
	ThirdGeneration3,
	ThirdGeneration4,
	ThirdGeneration5,
	/// <summary>
	/// ID:46
	/// </summary>
	FourTheAges1,
	FourTheAges2,
	FourTheAges3,
	FourTheAges4,
	FourTheAges5,
	/// <summary>
	/// ID:51
	/// </summary>
	PowerUp1,
	PowerUp2,
	PowerUp3,
	PowerUp4,
	PowerUp5,
	/// <summary>
	/// Max is 56. The eleven groups of five fill values 1 to 55.
	/// </summary>
	Max
}
