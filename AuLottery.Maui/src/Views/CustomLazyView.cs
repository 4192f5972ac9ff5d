namespace AuLottery.Maui.Views
{
    /// <summary>
    /// Holds the place of a TView and creates it only when LoadViewAsync is called, so a tab's
    /// result view is built when the tab is first shown. The created view takes this view's
    /// BindingContext.
    /// </summary>
    public class CustomLazyView<TView> : ContentView where TView : View, new()
    {
        public bool HasLazyViewLoaded { get; private set; }

        public Task LoadViewAsync()
        {
            return MainThread.InvokeOnMainThreadAsync(() =>
            {
                if (HasLazyViewLoaded)
                    return;
                Content = new TView { BindingContext = BindingContext };
                HasLazyViewLoaded = true;
            });
        }
    }
}
