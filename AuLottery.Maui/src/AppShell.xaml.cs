/*
 * Builds the shell and registers SettingPage under the "setting" route used by Util.NavigatePage.
 */
using AuLottery.Maui.Views.Settings;

namespace AuLottery.Maui;

public partial class AppShell : Shell
{
    public AppShell()
    {
        InitializeComponent();
        Routing.RegisterRoute("setting", typeof(SettingPage));
    }
}
