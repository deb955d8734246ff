/*
 * Text-entry check for TextMeshPro that accepts only the characters 0 through 9.
 */
using System;


namespace TMPro
{
    /// <summary>
    /// Custom input field validator that only allows digits between 0 (inclusive) and 10 (exclusive).
    /// </summary>
    [Serializable]
    public class TMP_DigitValidator : TMP_InputValidator
    {
        /// <summary>
        /// Function to validate the character at the current position.
        /// </summary>
        /// <param name="text">A reference to the text needing to be validated.</param>
        /// <param name="pos">A reference to the save position of the cursor.</param>
        /// <param name="ch">The character to be evaluated.</param>
        /// <returns></returns>
        public override char Validate(ref string text, ref int pos, char ch)
        {
            if (ch >= '0' && ch <= '9')
            {
                // Adds the accepted digit and advances the caret past it. Any other character returns
                // the null character, which rejects it.
                text += ch;
                pos += 1;
                return ch;
            }

            return (char)0;
        }
    }
}
