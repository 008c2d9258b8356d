/// <summary>
/// Comparison kinds for matchmaking filters: range, equal, different, higher, lower.
/// </summary>
public enum MatchMakingFilterType {
	Range,
	Equal,
	Different,
	HigherThen,
	LowerThen
}
