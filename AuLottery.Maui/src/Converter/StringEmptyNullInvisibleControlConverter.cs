/*
 * Turns a bound value into a visibility flag. It gives false for null, for text that is empty
 * after ToString, and for the exact mask "****", and true for anything else.
 */
using System;
using System.Globalization;
using System.Reflection;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Controls;

namespace AuLottery.Maui.Converter
{
    public class StringEmptyNullInvisibleControlConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value == null)
                {
                    return false;
                }
                else
                {
                    // Text made only of whitespace counts as non-empty and gives true.
                    if (string.IsNullOrEmpty(value.ToString()))
                    {
                        return false;
                    }
                    else
                    {
                        if (value.ToString() == "****")
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // If ToString throws, the error is logged through App.Logger and the flag falls
                // back to false.
                App.Logger.LogError(DateTime.Now.ToString() + " Error " + MethodBase.GetCurrentMethod().DeclaringType.Name + " " + MethodBase.GetCurrentMethod().Name + " " +
                       $"Value: {value}, TargetType: {targetType}, Parameter: {parameter}"
               + "Exception " + ex.ToString());
            }

            return false;
        }

        /// <summary>
        /// ConvertBack returns null without converting.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
