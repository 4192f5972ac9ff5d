using Microsoft.Extensions.Logging;

namespace AuLottery.Maui;

public partial class App : Application
{
    public static ILogger<App> Logger { get; set; }
}
