// Stand-in for the Mopups package (not served here): the animation the app's popups declare in XAML.
using System.ComponentModel;
using Microsoft.Maui;
using Mopups.Enums;
using Mopups.Interfaces;

namespace Mopups.Animations;

/// <summary>Scale-in/scale-out settings of a popup. Only kept: nothing animates here.</summary>
public class ScaleAnimation : IPopupAnimation
{
    public uint DurationIn { get; set; } = 200;
    public uint DurationOut { get; set; } = 200;

    [TypeConverter(typeof(EasingTypeConverter))]
    public Easing EasingIn { get; set; } = Easing.Linear;

    [TypeConverter(typeof(EasingTypeConverter))]
    public Easing EasingOut { get; set; } = Easing.Linear;

    public bool HasBackgroundAnimation { get; set; } = true;
    public MoveAnimationOptions PositionIn { get; set; } = MoveAnimationOptions.Center;
    public MoveAnimationOptions PositionOut { get; set; } = MoveAnimationOptions.Center;
    public double ScaleIn { get; set; } = 0.8;
    public double ScaleOut { get; set; } = 0.8;
}
