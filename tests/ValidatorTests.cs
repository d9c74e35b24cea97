using TMPro;
using Xunit;

public class ValidatorTests
{
    // Types each character as an input field does: the validator changes the text itself.
    private static string Type(TMP_InputValidator validator, string typed)
    {
        string text = "";
        int pos = 0;
        foreach (char ch in typed)
        {
            validator.Validate(ref text, ref pos, ch);
        }
        return text;
    }

    [Fact]
    public void ValidatorsKeepDigitsAndFormatPhoneNumbers()
    {
        Assert.Equal("123", Type(new TMP_DigitValidator(), "1a23"));
        Assert.Equal("(123) 456-7890", Type(new TMP_PhoneNumberValidator(), "123x4567890"));
    }
}
