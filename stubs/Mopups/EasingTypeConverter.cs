// Stand-in for the Mopups package (not served here): lets XAML write EasingIn="SinOut".
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using Microsoft.Maui;

namespace Mopups.Animations;

/// <summary>Turns the name of one of Microsoft.Maui.Easing's static easings ("SinOut", "Easing.SinIn") into that easing.</summary>
public class EasingTypeConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType) =>
        sourceType == typeof(string);

    public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value)
    {
        var name = (value as string)?.Trim() ?? "";
        if (name.StartsWith("Easing.", StringComparison.Ordinal))
            name = name["Easing.".Length..];

        var field = typeof(Easing).GetField(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
        if (field?.GetValue(null) is Easing easing)
            return easing;

        throw new FormatException($"'{value}' is not an easing of Microsoft.Maui.Easing.");
    }
}
