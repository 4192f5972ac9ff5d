// Stand-in for the CardsView.Maui package, namespace PanCardView (not served here): a carousel of ready-made views.
using System.Collections;
using System.Collections.Specialized;
using Microsoft.Maui.Controls;

namespace PanCardView;

/// <summary>
/// Shows one view of <see cref="ItemsSource"/> at a time: the one at <see cref="SelectedIndex"/>
/// becomes its Content. Whenever the items change, an index outside them is brought back inside
/// (-1 when there are none). There is no swiping: the index is set by code or by a binding.
/// </summary>
public class CarouselView : ContentView
{
    public static readonly BindableProperty ItemsSourceProperty =
        BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselView),
            propertyChanged: (b, o, n) => ((CarouselView)b).OnItemsSourceChanged((IEnumerable?)o, (IEnumerable?)n));

    public static readonly BindableProperty SelectedIndexProperty =
        BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CarouselView), 0, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((CarouselView)b).ShowSelected());

    public static readonly BindableProperty IsAutoNavigatingAnimationEnabledProperty =
        BindableProperty.Create(nameof(IsAutoNavigatingAnimationEnabled), typeof(bool), typeof(CarouselView), true);

    public static readonly BindableProperty IsCyclicalProperty =
        BindableProperty.Create(nameof(IsCyclical), typeof(bool), typeof(CarouselView), false);

    public IEnumerable? ItemsSource
    {
        get => (IEnumerable?)GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    public int SelectedIndex
    {
        get => (int)GetValue(SelectedIndexProperty);
        set => SetValue(SelectedIndexProperty, value);
    }

    /// <summary>Kept only: changes of view are not animated here.</summary>
    public bool IsAutoNavigatingAnimationEnabled
    {
        get => (bool)GetValue(IsAutoNavigatingAnimationEnabledProperty);
        set => SetValue(IsAutoNavigatingAnimationEnabledProperty, value);
    }

    /// <summary>Kept only: without swiping there is no wrapping round.</summary>
    public bool IsCyclical
    {
        get => (bool)GetValue(IsCyclicalProperty);
        set => SetValue(IsCyclicalProperty, value);
    }

    private void OnItemsSourceChanged(IEnumerable? oldItems, IEnumerable? newItems)
    {
        if (oldItems is INotifyCollectionChanged oldCollection)
            oldCollection.CollectionChanged -= OnCollectionChanged;
        if (newItems is INotifyCollectionChanged newCollection)
            newCollection.CollectionChanged += OnCollectionChanged;
        OnItemsChanged();
    }

    private void OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) => OnItemsChanged();

    private void OnItemsChanged()
    {
        var count = Items().Count;
        var index = SelectedIndex;
        if (count == 0)
            index = -1;
        else if (index < 0)
            index = 0;
        else if (index >= count)
            index = count - 1;

        if (index != SelectedIndex)
            SelectedIndex = index;   // shows the view through the property's change
        else
            ShowSelected();
    }

    private void ShowSelected()
    {
        var items = Items();
        var index = SelectedIndex;
        var view = index >= 0 && index < items.Count ? items[index] as View : null;
        if (!ReferenceEquals(Content, view))
            Content = view;
    }

    private List<object?> Items() => ItemsSource?.Cast<object?>().ToList() ?? new List<object?>();
}
