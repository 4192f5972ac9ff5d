/*
 * Turns draw-result text from a binding into display strings, and the converter parameter picks
 * the conversion. It can pull the jackpot amount from the first line, reformat a next-draw
 * date-time written in a fixed English layout, or reparse and reformat a draw date or a generated
 * date. Dates follow the app's live localization culture, with a Chinese layout for zh-cn and the
 * thread culture in every other case. Unknown parameters, several unmatched inputs and any
 * exception end in the literal "NIL", and exceptions are logged through App.Logger first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Controls;

namespace AuLottery.Maui.Converter
{
    public class NextDrawConverter : IValueConverter
    {
        /// <summary>
        /// The culture argument is not used; formatting follows LocalizationResourceManager's
        /// CurrentCulture, which is read below. A null parameter makes parameter.ToString() throw,
        /// and the catch turns that into "NIL".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A null value gives an empty string before the parameter is looked at.
                if (value == null)
                {
                    return "";
                }
                var liveCulture = Services.LocalizationResourceManager.Instance.CurrentCulture;
                var valueString = value.ToString();
                if (parameter.ToString() == "jackpot")
                {
                    // Splitting on the characters of Environment.NewLine breaks at each CR and
                    // each LF separately, so the first element is the first line even for CRLF
                    // text.
                    var tmpLines = valueString.Split(Environment.NewLine.ToCharArray());
                    // Only a first line containing "est" is read as a jackpot. Otherwise control
                    // falls through the other parameter checks, none of them match, and "NIL"
                    // comes back.
                    if (tmpLines.Length > 0 && tmpLines[0].IndexOf("est") > -1)
                    {
                        // Strips the label and the marker, so "Next Jackpot: $2 Million est"
                        // becomes "$2 Million". Replace removes every "est", including one inside
                        // another word.
                        return tmpLines[0].Replace("Next Jackpot: ", "").Replace("est", "").Trim();
                    }
                }
                if (parameter.ToString() == "nextjackpotdrawdate")
                {
                    // The label is searched for anywhere in the text, so lines before it, such as
                    // a jackpot line, do not block the match.
                    var tmpIndexNextDraw = valueString.IndexOf("Next Draw: ");
                    if (tmpIndexNextDraw > -1)
                    {
                        // Remove(0, index) drops everything before the label, then Replace drops
                        // the label itself, leaving only the date-time text.
                        var tmpString = valueString.Remove(0, tmpIndexNextDraw).Replace("Next Draw: ", "");
                        // The two layouts differ only by a space before the second comma. Times
                        // use a dot and an AM/PM suffix, as in "8.30PM".
                        string[] formatsToTry = { "ddd, dd MMM yyyy, h.mmtt", "ddd, dd MMM yyyy , h.mmtt" };
                        DateTime result;
                        // The return value is ignored; a failed parse leaves result at
                        // default(DateTime), which the next test catches. Any text after the date,
                        // such as further lines, makes the exact parse fail.
                        DateTime.TryParseExact(tmpString, formatsToTry, CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
                        if (result != default)
                        {

                            // ToLower makes the zh-cn match case-insensitive. The Chinese layout
                            // formats with liveCulture, so day and month names come out in
                            // Chinese.
                            if (liveCulture.Name.ToLower() == "zh-cn")
                            {
                                return result.ToString("dddd, yyyy年MMMd日, h.mmtt", liveCulture);
                            }
                            else
                            {
                                // With no provider given, this formats with the current thread
                                // culture, not with liveCulture.
                                return result.ToString("ddd, dd MMM yyyy, h.mmtt");
                            }
                        }
                        // Date text that can't be parsed is shown as it came, minus the label.
                        return tmpString;
                    }
                }
                if (parameter.ToString() == "drawdate4d")
                {
                    // TryParse uses the current thread culture, so which text parses depends on
                    // device settings. The output shows the date without a time.
                    DateTime result = new DateTime();
                    if (DateTime.TryParse(value.ToString(), out result))
                    {

                        if (liveCulture.Name.ToLower() == "zh-cn")
                        {
                            return result.ToString("dddd, yyyy年MMMd日", liveCulture);
                        }
                        else
                        {
                            return result.ToString("ddd, dd MMM yyyy");
                        }
                    }
                    // Text that isn't a date is returned unchanged.
                    return value.ToString();
                }
                if (parameter.ToString() == "nextdrawdate4d")
                {
                    // Unlike the jackpot-date case, only the label is removed and text before it
                    // stays. Only the layout with no space before the comma is accepted.
                    var tmpString = valueString.Replace("Next Draw: ", "");
                    string[] formatsToTry = { "ddd, dd MMM yyyy, h.mmtt" };
                    DateTime result;
                    DateTime.TryParseExact(tmpString, formatsToTry, CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
                    if (result != default)
                    {

                        if (liveCulture.Name.ToLower() == "zh-cn")
                        {
                            return result.ToString("dddd, yyyy年MMMd日, h.mmtt", liveCulture);
                        }
                        else
                        {
                            return result.ToString("ddd, dd MMM yyyy, h.mmtt");
                        }
                    }
                    return tmpString;
                }
                if (parameter.ToString() == "rnggenerateddate")
                {
                    // Same flow as drawdate4d, but the output keeps a zero-padded 12-hour time
                    // with a colon, such as 08:05 PM.
                    DateTime result = new DateTime();
                    if (DateTime.TryParse(value.ToString(), out result))
                    {

                        if (liveCulture.Name.ToLower() == "zh-cn")
                        {
                            return result.ToString("dddd, yyyy年MMMd日 hh:mm tt", liveCulture);
                        }
                        else
                        {
                            return result.ToString("ddd, dd MMM yyyy hh:mm tt");
                        }
                    }
                    return value.ToString();
                }


                // Reached for an unrecognised parameter, for a jackpot first line without "est",
                // and for jackpot-date text lacking the "Next Draw: " label.
                return "NIL";
            }
            catch (Exception ex)
            {
                // Logs a timestamp, the class and method name, the binding inputs and the full
                // exception, then falls through to "NIL".
                App.Logger.LogError(DateTime.Now.ToString() + " Error " + MethodBase.GetCurrentMethod().DeclaringType.Name + " " + MethodBase.GetCurrentMethod().Name + " " +
                        $"Value: {value}, TargetType: {targetType}, Parameter: {parameter}"
                + "Exception " + ex.ToString());
            }

            return "NIL";
        }

        /// <summary>
        /// One-way only: ConvertBack throws NotImplementedException.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
