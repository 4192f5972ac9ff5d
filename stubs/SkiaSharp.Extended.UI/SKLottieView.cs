// Stand-in for the SkiaSharp.Extended.UI package (not served here): the view that would play a Lottie animation.
using Microsoft.Maui.Controls;

namespace SkiaSharp.Extended.UI.Controls;

/// <summary>Keeps which animation file it would play (Source, e.g. "appupdate.json") and how often; plays nothing.</summary>
public class SKLottieView : View
{
    public static readonly BindableProperty SourceProperty =
        BindableProperty.Create(nameof(Source), typeof(string), typeof(SKLottieView));

    public static readonly BindableProperty RepeatCountProperty =
        BindableProperty.Create(nameof(RepeatCount), typeof(int), typeof(SKLottieView), 0);

    /// <summary>The name of the animation file among the app's assets.</summary>
    public string? Source
    {
        get => (string?)GetValue(SourceProperty);
        set => SetValue(SourceProperty, value);
    }

    /// <summary>How many times the animation repeats after the first play; -1 for ever.</summary>
    public int RepeatCount
    {
        get => (int)GetValue(RepeatCountProperty);
        set => SetValue(RepeatCountProperty, value);
    }
}
