/*
 * Text-entry check for TextMeshPro that builds a US-style phone number, inserting the brackets,
 * space and dash as digits are typed.
 */
using System;
using UnityEngine;


namespace TMPro
{
    
    /// <summary>
    /// Custom input field validator that only allows phone numbers.
    /// </summary>
    [Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        // *** USA phone number format ***
        //
        //    (xxx) xxx-xxxx
        //
        //     Code    Prefix   Line number
        //    #####   ######   ###########
        //    0-5     0 - 5    0000 - 9999

        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");

            // Non-digits are rejected by returning the null character before the text is touched.
            if (ch < '0' || ch > '9')
                return (char)0;

            int length = text.Length;

            // Only the case equal to the current text length appends anything. pos is assigned on
            // every pass, so its final value comes from the case matching that length, or from
            // case 13 for longer text.
            for (int i = 0; i < length + 1; i++)
            {
                switch (i)
                {
                    case 0:
                        // Empty text with '5' becomes "(5" and the caret moves to 2.
                        if (i == length) text = "(" + ch.ToString(); pos = 2; continue;
                    case 1:
                        if (i == length) text += ch.ToString(); pos = 2; continue;
                    case 2:
                        if (i == length) text += ch.ToString(); pos = 3; continue;
                    case 3:
                        // At length 3, "(55" plus '5' becomes "(555) " and the caret moves to 6,
                        // past the added bracket and space.
                        if (i == length) text += ch.ToString() + ") "; pos = 6; continue;
                    case 4:
                        if (i == length) text += ") " + ch.ToString(); pos = 7; continue;
                    case 5:
                        if (i == length) text += " " + ch.ToString(); pos = 7; continue;
                    case 6:
                        if (i == length) text += ch.ToString(); pos = 7; continue;
                    case 7:
                        if (i == length) text += ch.ToString(); pos = 8; continue;
                    case 8:
                        // At length 8 the digit is followed by a dash, and the caret moves to 10,
                        // just after the dash.
                        if (i == length) text += ch.ToString() + "-"; pos = 10; continue;
                    case 9:
                        if (i == length) text += "-" + ch.ToString(); pos = 11; continue;
                    case 10:
                        if (i == length) text += ch.ToString(); pos = 11; continue;
                    case 11:
                        if (i == length) text += ch.ToString(); pos = 12; continue;
                    case 12:
                        if (i == length) text += ch.ToString(); pos = 13; continue;
                    case 13:
                        if (i == length) text += ch.ToString(); pos = 14; continue;
                }
            }

            return ch;
        }
    }
}
