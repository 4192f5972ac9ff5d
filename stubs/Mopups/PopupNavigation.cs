// Stand-in for the Mopups package (not served here): a popup stack over the window's page, with no platform.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Platform;
using Mopups.Interfaces;
using Mopups.Pages;

namespace Mopups.Services;

/// <summary>
/// Keeps the open popups in order. A pushed page joins the tree under the application's first
/// window (so its bindings and resources resolve as on a phone), gets a handler from that window's
/// MauiContext when one is registered for it, and receives Appearing; a popped page receives
/// Disappearing and leaves the tree. Work is done on the application's dispatcher.
/// </summary>
internal sealed class PopupNavigation : IPopupNavigation
{
    private readonly List<PopupPage> _stack = new();

    public IReadOnlyList<PopupPage> PopupStack => _stack.ToArray();

    public Task PushAsync(PopupPage page, bool animate = true)
    {
        ArgumentNullException.ThrowIfNull(page);
        return OnMainThread(() => Push(page));
    }

    public Task PopAsync(bool animate = true) => OnMainThread(PopTop);

    public Task PopAllAsync(bool animate = true) => OnMainThread(() =>
    {
        while (_stack.Count > 0)
            PopTop();
    });

    public Task RemovePageAsync(PopupPage page, bool animate = true)
    {
        ArgumentNullException.ThrowIfNull(page);
        return OnMainThread(() =>
        {
            if (_stack.Contains(page))
                Remove(page);
        });
    }

    private void Push(PopupPage page)
    {
        if (_stack.Contains(page))
            throw new InvalidOperationException("This popup page is already open.");

        var app = Application.Current;
        var window = app?.Windows.FirstOrDefault();
        page.Parent = (Element?)window ?? app;

        var context = window?.Handler?.MauiContext;
        if (page.Handler is null && context is not null && context.Handlers.GetHandlerType(page.GetType()) is not null)
            page.ToHandler(context);

        _stack.Add(page);
        ((IPageController)page).SendAppearing();
    }

    private void PopTop()
    {
        if (_stack.Count > 0)
            Remove(_stack[^1]);
    }

    private void Remove(PopupPage page)
    {
        _stack.Remove(page);
        ((IPageController)page).SendDisappearing();
        page.Handler?.DisconnectHandler();
        page.Parent = null;
    }

    private static async Task OnMainThread(Action action)
    {
        var dispatcher = Application.Current?.Dispatcher;
        if (dispatcher is { IsDispatchRequired: true })
            await dispatcher.DispatchAsync(action);
        else
            action();
    }
}
