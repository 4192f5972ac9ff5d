// Stand-in for the Mopups package (not served here): where a popup moves in from or out to.
namespace Mopups.Enums;

public enum MoveAnimationOptions
{
    Center,
    Left,
    Right,
    Top,
    Bottom,
}
