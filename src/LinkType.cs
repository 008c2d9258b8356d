/// <summary>
/// A set of tags used to identify combo and juggle links. Which link will be selected in an instance depends on the order in
/// the "Combos" list in that instance. If more than one link passes its filter.
/// </summary>
public enum LinkType
{
	/// <summary>
	/// HitConfirm is zero, so an unset link defaults to it. Append new tags after Distance to keep
	/// stored values.
	/// </summary>
	HitConfirm,				// Use this kind of link after hit confirming a move.
	CounterMove,			// Use this kind of link after blocking a move.
	NoConditions,			// Use this kind of link on any scenario.
	Distance,				// Use this kind of link after checking the distance between characters.
}
