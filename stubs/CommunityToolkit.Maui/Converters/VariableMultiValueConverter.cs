// Stand-in for the CommunityToolkit.Maui package (not served here): one bool from several bound bools.
using System.Globalization;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Converters;

/// <summary>
/// Counts the values that are true (anything that is not the bool true, such as a binding not yet
/// resolved, counts as false) and tells whether that count meets <see cref="ConditionType"/>.
/// </summary>
public class VariableMultiValueConverter : IMultiValueConverter
{
    public MultiBindingCondition ConditionType { get; set; } = MultiBindingCondition.None;

    /// <summary>The number that Exact, GreaterThan and LessThan compare with.</summary>
    public int Count { get; set; }

    public object Convert(object?[]? values, Type targetType, object? parameter, CultureInfo culture)
    {
        var all = values?.Length ?? 0;
        var trues = values?.Count(v => v is true) ?? 0;
        return ConditionType switch
        {
            MultiBindingCondition.None => trues == 0,
            MultiBindingCondition.All => trues == all,
            MultiBindingCondition.Any => trues > 0,
            MultiBindingCondition.Exact => trues == Count,
            MultiBindingCondition.GreaterThan => trues > Count,
            MultiBindingCondition.LessThan => trues < Count,
            _ => throw new InvalidOperationException($"Unknown condition {ConditionType}."),
        };
    }

    public object[] ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException("The bound values cannot be worked out from the result.");
}
