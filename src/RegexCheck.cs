/*
 * Strips disallowed characters from user input with regular expressions and checks user name
 * length. Each pattern describes what to remove, mostly as a negated character class, so
 * Regex.Replace with an empty string keeps only the allowed characters. RegexPatternType selects
 * which pattern ValidateInput applies.
 */
using System;
using System.Net.Mail;
using System.Text.RegularExpressions;

public enum RegexPatternType
{
    patter_numbers,
    pattern_alphabet_numbers,
    pattern_alphabet_numbers_some_specials,
    pattern_alphabet_numbers_spaces_somespecials,
    pattern_allow_most,
    pattern_english,
    pattern_multi_language,
    pattern_multi_language_and_spaces,
    pattern_alphabet_numbers_Few_specials_only,
    None
}
/// <summary>
/// All Regex methods should go here.
/// </summary>
public static class RegexCheck
{
    private const string pattern_alphabet_numbers_only = "[^a-zA-Z0-9]";
    private const string pattern_alphabet_numbers_some_specials_only = "[^a-zA-Z0-9_()|]";
    private const string pattern_alphabet_numbers_Few_specials_only = "[^a-zA-Z0-9_()|]";
    private const string pattern_allow_most = "[\\s\\p{Cs}]|[#?%&*=|]|[/\\\\\\//]|[^\\u1F600-\\u1F6FF]";
    private const string pattern_english = @"[^\u0000-\u007F]";
    private const string pattern_numbers_only = "[^0-9]";
    private const string pattern_alphabet_numbers_spaces_somespecials_only = "[^a-zA-Z0-9 !_@*$]";
    private const string pattern_multi_language =  @"[^\p{L}\p{Nd}_|()]";
    private const string pattern_multi_language_and_spaces = @"[^\p{L}\p{Nd}_| ()]";
    private const string pattern = @"[^\p{L}\p{Nd}_|()]";

    /// <summary>
    /// Keeps letters of any script, decimal digits, underscore, pipe and parentheses; for example,
    /// "ab c!" becomes "abc".
    /// </summary>
    public static string ValidateUserName(string uName)
    {
        if (string.IsNullOrEmpty(uName))
            return string.Empty;

        string _txt = Regex.Replace(uName, pattern, string.Empty);

        return _txt;
    }
    
    
    public static string ValidateInput(string input,RegexPatternType type)
    {
        // Any type with no case below keeps this default multi-language pattern.
        var pattern_temp = pattern;
        switch (type)
        {
            case RegexPatternType.pattern_alphabet_numbers:
                pattern_temp = pattern_alphabet_numbers_only;
                break;
            case RegexPatternType.patter_numbers:
                pattern_temp = pattern_numbers_only;
                break;
            case RegexPatternType.pattern_alphabet_numbers_some_specials:
                pattern_temp = pattern_alphabet_numbers_some_specials_only;
                break;
            case RegexPatternType.pattern_alphabet_numbers_spaces_somespecials:
                pattern_temp = pattern_alphabet_numbers_spaces_somespecials_only;
                break;
            case RegexPatternType.pattern_alphabet_numbers_Few_specials_only:
                pattern_temp = pattern_alphabet_numbers_Few_specials_only;
                break;
            case RegexPatternType.pattern_allow_most:
                pattern_temp = pattern_allow_most;
                break;
            case RegexPatternType.pattern_multi_language:
                pattern_temp = pattern_multi_language;
                break;
            case RegexPatternType.pattern_multi_language_and_spaces:
                pattern_temp = pattern_multi_language_and_spaces;
                break;
            // None returns before the empty check, so a null input comes back as null rather than
            // as an empty string.
            case RegexPatternType.None:
                return input;
        }
        if (string.IsNullOrEmpty(input))
            return string.Empty;

        string _txt = Regex.Replace(input, pattern_temp, string.Empty);

        return _txt;
    }

    /// <summary>
    /// Example: "12a-3" becomes "123", and a string with no digits becomes empty.
    /// </summary>
    public static string ValidateNumberOnly(string numStr)
    {
        if (string.IsNullOrEmpty(numStr))
            return string.Empty;

        string _txt = Regex.Replace(numStr, pattern_numbers_only, string.Empty);

        return _txt;
    }


    /// <summary>
    /// Returns true when the name is invalid: null, empty, shorter than minL or longer than maxL.
    /// With the defaults, "ab" gives true and any name of 3 to 20 characters gives false.
    /// </summary>
    public static bool IsUserNameInValid(string uName, int minL=3,int maxL=20)
    {
        bool _valid;

        if (string.IsNullOrEmpty(uName))
            _valid = true;
        else if (uName.Length < minL)
            _valid = true;
        else if (uName.Length > maxL)
            _valid = true;
        else
            _valid = false;


        return _valid;
    }

}
