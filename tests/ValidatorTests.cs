/*
 * Tests expect the phone number validator, given one typed character, to insert the missing ") "
 * or "-" separator before it and to leave an already complete number unchanged.
 */
using TMPro;
using Xunit;

public class ValidatorTests
{
    private static string Validate(string text, char ch)
    {
        // The caret starts at the end of the text, so each call acts like typing the character
        // after the existing input.
        int pos = text.Length;
        new TMP_PhoneNumberValidator().Validate(ref text, ref pos, ch);
        return text;
    }

    [Fact]
    public void PhoneValidatorAddsMissingSeparatorsAndStopsWhenFull()
    {
        Assert.Equal("(123) 4", Validate("(123", '4'));
        Assert.Equal("(123) 4", Validate("(123)", '4'));
        Assert.Equal("(123) 456-7", Validate("(123) 456", '7'));
        Assert.Equal("(123) 456-7890", Validate("(123) 456-7890", '1'));
    }
}
