// Stand-in for the phone/host: the screen, read out as a plain indented text tree.
using System.Text;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace PhoneHost;

/// <summary>
/// Writes what is on screen: the window's page (of a Shell its current page, of a NavigationPage
/// its top page), the modal pages over it and the open popups. One line per visible element:
/// its type, "#name" for an x:Name, the text in quotes (Label, Button, Entry, Editor, Span),
/// and a few states (Picker choice, Switch, selected tab, carousel position). Invisible elements
/// and everything under them are left out.
/// </summary>
internal static class ScreenText
{
    public static string Describe(Window? window, IEnumerable<Page> popups)
    {
        var text = new StringBuilder();
        text.AppendLine("Screen:");
        if (window?.Page is { } page)
            Write(text, page, 1);
        else
            text.AppendLine("  (nothing)");
        foreach (var modal in window?.Navigation.ModalStack ?? Array.Empty<Page>())
        {
            text.AppendLine("Modal:");
            Write(text, modal, 1);
        }
        var open = popups.ToList();
        text.AppendLine(open.Count == 0 ? "Popups: (none)" : "Popups:");
        foreach (var popup in open)
            Write(text, popup, 1);
        return text.ToString();
    }

    /// <summary>The visible elements under (and including) the element, in screen order.</summary>
    public static IEnumerable<Element> Visible(Element element)
    {
        // Only IsVisible hides an element here. One with zero Opacity, no size, or scrolled out of
        // view is still listed, though a phone user would not see it.
        if (element is VisualElement { IsVisible: false })
            yield break;
        yield return element;
        foreach (var child in Children(element))
            foreach (var inner in Visible(child))
                yield return inner;
    }

    /// <summary>The page the user sees of the window's page (the top page of a stack, a Shell's current page).</summary>
    public static Page? Shown(Page? page) => page switch
    {
        NavigationPage navigation => Shown(navigation.CurrentPage),
        Shell shell => Shown(shell.CurrentPage),
        TabbedPage tabs => Shown(tabs.CurrentPage),
        FlyoutPage flyout => Shown(flyout.Detail),
        _ => page,
    };

    private static void Write(StringBuilder text, Element element, int depth)
    {
        // As in Visible, only IsVisible false drops an element and its subtree. Transparent or
        // off-screen elements still get a line.
        if (element is VisualElement { IsVisible: false })
            return;
        text.Append(' ', depth * 2).AppendLine(Line(element));
        foreach (var child in Children(element))
            Write(text, child, depth + 1);
    }

    private static IEnumerable<Element> Children(Element element)
    {
        switch (element)
        {
            case NavigationPage navigation:
                return navigation.CurrentPage is { } top ? new[] { top } : Array.Empty<Element>();
            case Shell shell:
                return shell.CurrentPage is { } current ? new[] { current } : Array.Empty<Element>();
            case TabbedPage tabs:
                return tabs.CurrentPage is { } tab ? new[] { tab } : Array.Empty<Element>();
            // Only Detail is followed, so the flyout pane is never written, even while IsPresented
            // would show it over the detail on a phone.
            case FlyoutPage flyout:
                return flyout.Detail is { } detail ? new[] { detail } : Array.Empty<Element>();
            case StructuredItemsView items:
                {
                    var all = ((IElementController)items).LogicalChildren.ToList();
                    var header = items.Header as Element;
                    var footer = items.Footer as Element;
                    var middle = all.Where(c => c != header && c != footer);
                    return new[] { header }.Concat(middle).Append(footer).OfType<VisualElement>().ToList();
                }
            case Border border:
                // The stroke's shape is drawn as the border's outline, not shown as an element.
                return ((IElementController)border).LogicalChildren.OfType<VisualElement>().Where(c => c != border.StrokeShape).ToList();
            default:
                return ((IElementController)element).LogicalChildren.OfType<VisualElement>().ToList();
        }
    }

    private static string Line(Element element)
    {
        var line = new StringBuilder(TypeName(element.GetType()));
        if (!string.IsNullOrEmpty(element.StyleId))
            line.Append(" #").Append(element.StyleId);
        switch (element)
        {
            case Label label:
                Quote(line, label.FormattedText is { } formatted ? string.Concat(formatted.Spans.Select(s => s.Text)) : label.Text);
                break;
            case Button button:
                Quote(line, button.Text);
                break;
            case ImageButton imageButton:
                line.Append(" Source=").Append(SourceName(imageButton.Source));
                if (imageButton.BackgroundColor is { } back && back.Equals(Colors.Gold))
                    line.Append(" [selected]");
                break;
            case Image image:
                line.Append(" Source=").Append(SourceName(image.Source));
                break;
            case Entry entry:
                Quote(line, entry.Text);
                if (string.IsNullOrEmpty(entry.Text) && !string.IsNullOrEmpty(entry.Placeholder))
                    line.Append(" Placeholder=\"").Append(entry.Placeholder).Append('"');
                break;
            case Editor editor:
                Quote(line, editor.Text);
                break;
            case Picker picker:
                Quote(line, picker.Title);
                // The choice is written with ToString(). The phone shows the ItemDisplayBinding
                // text instead when one is set.
                line.Append(" SelectedItem=").Append(picker.SelectedItem is { } item ? $"\"{item}\"" : "(none)");
                break;
            case Switch toggle:
                line.Append(" IsToggled=").Append(toggle.IsToggled);
                break;
            case CheckBox check:
                line.Append(" IsChecked=").Append(check.IsChecked);
                break;
            case ActivityIndicator indicator:
                line.Append(" IsRunning=").Append(indicator.IsRunning);
                break;
            case RefreshView refresh when refresh.IsRefreshing:
                line.Append(" IsRefreshing=True");
                break;
            case Page page when !string.IsNullOrEmpty(page.Title):
                line.Append(" Title=\"").Append(page.Title).Append('"');
                break;
            case PanCardView.CarouselView carousel:
                var count = carousel.ItemsSource?.Cast<object>().Count() ?? 0;
                line.Append(" SelectedIndex=").Append(carousel.SelectedIndex).Append(" of ").Append(count);
                break;
        }
        return line.ToString();
    }

    private static void Quote(StringBuilder line, string? text)
    {
        if (text is not null)
            line.Append(" \"").Append(text.ReplaceLineEndings("\\n")).Append('"');
    }

    private static string SourceName(ImageSource? source) => source switch
    {
        null => "(none)",
        FileImageSource file => file.File,
        UriImageSource uri => uri.Uri?.ToString() ?? "(none)",
        _ => source.GetType().Name,
    };

    private static string TypeName(Type type)
    {
        if (!type.IsGenericType)
            return type.Name;
        var name = type.Name[..type.Name.IndexOf('`')];
        return $"{name}<{string.Join(",", type.GetGenericArguments().Select(TypeName))}>";
    }
}
