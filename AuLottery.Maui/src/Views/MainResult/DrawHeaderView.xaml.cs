/*
 * Header for one draw's result. DrawNumber and DrawDate are bindable strings, and
 * IsSortFrameVisible is copied onto the SortFrame element whenever it changes.
 */
using AuLottery.Maui.ViewModels;
using SkiaSharp.Extended.UI.Controls;

namespace AuLottery.Maui.Views.MainResult;

public partial class DrawHeaderView : ContentView
{
    /// <summary>
    /// TwoWay is set as the default binding mode, so a binding that names no Mode can also write
    /// changes back to its source.
    /// </summary>
    public static readonly BindableProperty DrawNumberProperty = BindableProperty.Create(nameof(DrawNumber), typeof(string), typeof(DrawHeaderView), string.Empty, BindingMode.TwoWay);
    public string DrawNumber
    {
        get => (string)GetValue(DrawNumberProperty);
        set => SetValue(DrawNumberProperty, value);
    }

    public static readonly BindableProperty DrawDateProperty = BindableProperty.Create(nameof(DrawDate), typeof(string), typeof(DrawHeaderView), string.Empty, BindingMode.TwoWay);
    public string DrawDate
    {
        get => (string)GetValue(DrawDateProperty);
        set => SetValue(DrawDateProperty, value);
    }

    /// <summary>
    /// The callback runs only when the value changes, so the default true is never pushed; until
    /// the first change, SortFrame keeps the visibility it was created with.
    /// </summary>
    public static readonly BindableProperty IsSortFrameVisibleProperty = BindableProperty.Create(nameof(IsSortFrameVisible), typeof(bool), typeof(DrawHeaderView), true, BindingMode.TwoWay, propertyChanged: OnIsSortFrameVisibleChanged);
    public bool IsSortFrameVisible
    {
        get => (bool)GetValue(IsSortFrameVisibleProperty);
        set => SetValue(IsSortFrameVisibleProperty, value);
    }

    public DrawHeaderView()
    {
        InitializeComponent();
    }

    private static void OnIsSortFrameVisibleChanged(BindableObject bindable, object oldValue, object newValue)
    {
        ((DrawHeaderView)bindable).SortFrame.IsVisible = (bool)newValue;
    }
}
