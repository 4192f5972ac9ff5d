// Stand-in for the MetroLog.Maui package (log viewer navigation): not the real library.
// It keeps the two navigation delegates and shows a plain "Logs" page (no log lines) whose Close button uses the close delegate.
using System.Windows.Input;

namespace MetroLog.Maui;

public class LogController
{
    private static Func<Page, Task>? navigateToLogsPage;
    private static Func<Task>? closeLogsPage;

    public LogController()
    {
        GoToLogsPageCommand = new Command(async () =>
        {
            var push = navigateToLogsPage;
            if (push is null)
                return;
            var close = new Button { Text = "Close" };
            close.Clicked += async (_, _) =>
            {
                if (closeLogsPage is not null)
                    await closeLogsPage();
            };
            await push(new ContentPage { Title = "Logs", Content = close });
        });
    }

    public ICommand GoToLogsPageCommand { get; }

    public static void InitializeNavigation(Func<Page, Task> navigateToLogsPage, Func<Task> closeLogsPage)
    {
        LogController.navigateToLogsPage = navigateToLogsPage;
        LogController.closeLogsPage = closeLogsPage;
    }
}
