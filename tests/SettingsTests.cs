using Xunit;

public class SettingsTests
{
    [Fact]
    public void UserNameKeepsLettersDigitsAndTheAllowedMarks()
    {
        Assert.Equal("AnaLi7", RegexCheck.ValidateUserName("Ana Li#7"));
        Assert.Equal("Ré_(x)|1", RegexCheck.ValidateUserName("Ré_(x)|1!"));
        Assert.Equal(string.Empty, RegexCheck.ValidateUserName(null));
    }
}
