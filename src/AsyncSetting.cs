using System;

/// <summary>
/// The pattern and length limits of one text field (user name, clan name ...).
/// </summary>
[Serializable]
public class AsyncSetting
{
    public RegexPatternType pattern = RegexPatternType.pattern_alphabet_numbers;
    public int minimumCharacters = 3, maximumCharacters = 20;

    public string PatternValidate(string input) { return PatternValidate(input, pattern); }
    public bool IsExceededMaxChar(string s) { return (s ?? "").Length > maximumCharacters; }
    public bool IsLessthanMinChar(string s) { return (s ?? "").Length < minimumCharacters; }
    public bool IsInCharacterLimit(string s) { return !IsExceededMaxChar(s) && !IsLessthanMinChar(s); }

    public static string PatternValidate(string input, RegexPatternType type)
    {
        return RegexCheck.ValidateInput(input, type);
    }
}
