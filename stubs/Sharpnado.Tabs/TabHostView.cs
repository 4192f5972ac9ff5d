// Stand-in for the Sharpnado.Tabs.Maui package (not served here): a row of tabs, one of them selected.
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Sharpnado.Tabs;

/// <summary>
/// Lays its <see cref="Tabs"/> out side by side (or one under another when Vertical). Tapping a tab
/// sets <see cref="SelectedIndex"/> to its position, and every change of SelectedIndex raises
/// <see cref="SelectedTabIndexChanged"/>. CornerRadius, IsSegmented, SegmentedOutlineColor and
/// TabType are kept but not drawn.
/// </summary>
public class TabHostView : ContentView
{
    public static readonly BindableProperty CornerRadiusProperty =
        BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(TabHostView), 0f);

    public static readonly BindableProperty IsSegmentedProperty =
        BindableProperty.Create(nameof(IsSegmented), typeof(bool), typeof(TabHostView), false);

    public static readonly BindableProperty OrientationProperty =
        BindableProperty.Create(nameof(Orientation), typeof(OrientationType), typeof(TabHostView), OrientationType.Horizontal,
            propertyChanged: (b, o, n) => ((TabHostView)b).Arrange());

    public static readonly BindableProperty SegmentedOutlineColorProperty =
        BindableProperty.Create(nameof(SegmentedOutlineColor), typeof(Color), typeof(TabHostView));

    /// <summary>
    /// Here a change only raises SelectedTabIndexChanged; the real control also updates the tabs'
    /// IsSelected state, which this stub's TabItem lacks.
    /// </summary>
    public static readonly BindableProperty SelectedIndexProperty =
        BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(TabHostView), 0, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((TabHostView)b).SelectedTabIndexChanged?.Invoke(b, new SelectedPositionChangedEventArgs((int)n)));

    public static readonly BindableProperty TabTypeProperty =
        BindableProperty.Create(nameof(TabType), typeof(TabType), typeof(TabHostView), TabType.Fixed);

    private readonly Grid _grid = new();
    private readonly Command<TabItem> _select;

    public TabHostView()
    {
        _select = new Command<TabItem>(tab => SelectedIndex = Tabs.IndexOf(tab));
        Tabs.CollectionChanged += (s, e) => Arrange();
        Content = _grid;
    }

    public event EventHandler<SelectedPositionChangedEventArgs>? SelectedTabIndexChanged;

    public ObservableCollection<TabItem> Tabs { get; } = new();

    public float CornerRadius
    {
        get => (float)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    public bool IsSegmented
    {
        get => (bool)GetValue(IsSegmentedProperty);
        set => SetValue(IsSegmentedProperty, value);
    }

    public OrientationType Orientation
    {
        get => (OrientationType)GetValue(OrientationProperty);
        set => SetValue(OrientationProperty, value);
    }

    public Color? SegmentedOutlineColor
    {
        get => (Color?)GetValue(SegmentedOutlineColorProperty);
        set => SetValue(SegmentedOutlineColorProperty, value);
    }

    public int SelectedIndex
    {
        get => (int)GetValue(SelectedIndexProperty);
        set => SetValue(SelectedIndexProperty, value);
    }

    public TabType TabType
    {
        get => (TabType)GetValue(TabTypeProperty);
        set => SetValue(TabTypeProperty, value);
    }

    /// <summary>Puts the current tabs in the grid, each with one tap recogniser that selects it.</summary>
    private void Arrange()
    {
        foreach (var old in _grid.Children.OfType<TabItem>())
            foreach (var tap in old.GestureRecognizers.OfType<TapGestureRecognizer>().Where(t => t.Command == _select).ToList())
                old.GestureRecognizers.Remove(tap);
        _grid.Children.Clear();
        _grid.ColumnDefinitions.Clear();
        _grid.RowDefinitions.Clear();

        var horizontal = Orientation == OrientationType.Horizontal;
        for (var i = 0; i < Tabs.Count; i++)
        {
            var tab = Tabs[i];
            if (horizontal)
                _grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
            else
                _grid.RowDefinitions.Add(new RowDefinition(GridLength.Star));
            Grid.SetColumn(tab, horizontal ? i : 0);
            Grid.SetRow(tab, horizontal ? 0 : i);
            tab.GestureRecognizers.Add(new TapGestureRecognizer { Command = _select, CommandParameter = tab });
            _grid.Children.Add(tab);
        }
    }
}
