/*
 * Page code-behind that builds its view model and sets a stored "UpdateControl" preference, so the
 * first appearance after construction runs control setup and fetches the latest result. It also
 * highlights the selected tab in gold.
 */
using AuLottery.Maui.Services;
using AuLottery.Maui.ViewModels;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using Plugin.Maui.Audio;
using Sharpnado.Tabs;
using System;
using System.Threading.Tasks;
using static Microsoft.Maui.ApplicationModel.Permissions;


namespace ElleRa.Maui.Views;

public partial class MainPageCV : ContentPage
{
    int count;
    private MainPageViewModel? vm;

    public MainPageCV()
    {
        try
        {

            InitializeComponent();
            BindingContext = vm = new MainPageViewModel(this);
            // Each new page sets the flag, so its next OnAppearing repeats the setup.
            Preferences.Set("UpdateControl", true);
        }
        catch (Exception ex)
        {
            // The constructor cannot await, so error handling runs on a background task that
            // nobody waits for.
            _ = Task.Run(async () => await Util.HandleError(ex, "MainPage"));
        }
    }

    private void AddTab()
    {
    }

    protected override void OnAppearing()
    {
            try
            {
                base.OnAppearing();
                // initiate TabStage settings, only done once in MainPage.
                if (Preferences.Get("UpdateControl", true) && vm != null)
                {
                    vm.SetupControlCommand.Execute(null);
                    // The flag is cleared before the fetch, so if the fetch throws synchronously,
                    // setup does not run again.
                    Preferences.Set("UpdateControl", false);
                    vm.GetLatestResultCommand.Execute(null);
                }
        }
            catch (Exception ex)
            {
               _= Util.HandleError(ex, null);
            }
    }


    private void TabHostView_SelectedTabIndexChanged(object sender, SelectedPositionChangedEventArgs e)
    {
        var thv = (TabHostView)sender;

        //clear the backgroundcolor of all the tabitem
        foreach (var t in thv.Tabs)
        {
            // Every tab is reset first, so only the newly selected tab stays gold.
            t.BackgroundColor = Colors.Transparent;
        }

        //change the backgroundcolor to the highlight color
        thv.Tabs[thv.SelectedIndex].BackgroundColor = Colors.Gold;

    }
}
