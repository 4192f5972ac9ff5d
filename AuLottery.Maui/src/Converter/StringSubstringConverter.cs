/*
 * Cuts a bound string using a comma-separated parameter. "start" keeps the text from that index
 * on, "start,length" keeps that many characters, and a negative length counts back from the end.
 */
using System;
using System.Globalization;
using System.Linq;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Controls;

namespace AuLottery.Maui.Converter
{
    public class StringSubstringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string inputString = (string)value;
            // A null string gives null; a value that is not a string makes the cast throw.
            if (inputString == null)
                return null;
            string[] tmpArray;
            tmpArray = ((string)parameter).Split(',');
            if (tmpArray == null || tmpArray.Length == 0)
                return inputString;

            if (tmpArray.Length == 1)
            {

                // With parameter "3", "ABCDEF" becomes "DEF". A start beyond the string's length
                // makes Substring throw, and this method has no catch.
                int startPosition = tmpArray[0] == null ? 0 : int.Parse(tmpArray[0]); ;

                // Extract the substring from the start position to the end of the string
                return inputString.Substring(startPosition);

            }
           else if (tmpArray.Length >= 2)
            {

                int startPosition = tmpArray[0] == null ? 0 : int.Parse(tmpArray[0]); ;
                // A negative length trims that many characters from the end: "hello world" with
                // "2,-3" takes Substring(2, 11 - 3 - 2 = 6), giving "llo wo". Parts after the
                // second are ignored.
                int length = tmpArray[1] == null ? inputString.Length : int.Parse(tmpArray[1]);

                // Extract the substring
                if (length >= 0)
                    return inputString.Substring(startPosition, length);
                else
                    return inputString.Substring(startPosition, (inputString.Length + length - startPosition));
            }
            return inputString;

        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
