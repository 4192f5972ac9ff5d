// Stand-in for the CommunityToolkit.Maui package (not served here): a bool turned round, both ways.
using System.Globalization;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Converters;

public class InvertedBoolConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => Invert(value);

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => Invert(value);

    private static bool Invert(object? value) =>
        value is bool b ? !b : throw new ArgumentException($"Expected a bool, got '{value ?? "null"}'.", nameof(value));
}
