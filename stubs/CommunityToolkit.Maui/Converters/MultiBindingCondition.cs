// Stand-in for the CommunityToolkit.Maui package (not served here): how many bound bools must be true.
namespace CommunityToolkit.Maui.Converters;

public enum MultiBindingCondition
{
    /// <summary>None of the values is true.</summary>
    None,
    /// <summary>Every value is true.</summary>
    All,
    /// <summary>At least one value is true.</summary>
    Any,
    /// <summary>Exactly Count values are true.</summary>
    Exact,
    /// <summary>More than Count values are true.</summary>
    GreaterThan,
    /// <summary>Fewer than Count values are true.</summary>
    LessThan,
}
