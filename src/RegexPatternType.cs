/// <summary>
/// Keys selecting a regex pattern type, named by character classes; None is value 0.
/// </summary>
public enum RegexPatternType {
	None,
	pattern_alphabet_numbers,
	patter_numbers,
	pattern_alphabet_numbers_some_specials,
	pattern_alphabet_numbers_spaces_somespecials,
	pattern_alphabet_numbers_Few_specials_only,
	pattern_allow_most,
	pattern_multi_language,
	pattern_multi_language_and_spaces
}
