using CommunityToolkit.Mvvm.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Graphics;
using PanCardView;
using System.Linq;
using CommunityToolkit.Mvvm.Input;
using AULottery.NET8.Common.Models;
using MetroLog;
using Preferences=Microsoft.Maui.Storage.Preferences;

#if ANDROID
using appVersionInfo = AuLottery.Maui.Views.appVersionPopup;
#endif
using AuLottery.Maui.Services;
using AuLottery.Maui.Helper;
using Microsoft.Maui.ApplicationModel;
using AuLottery.Maui.Helper.LotteryMappingHelper;
using AuLottery.Maui.Views;
using AuLottery.Maui.Views.MainResult;

namespace AuLottery.Maui.ViewModels
{
    public partial class MainPageViewModel : BaseVM
    {
        /// <summary>
        /// Clears all lottery result collections to prepare for new data.
        /// </summary>
        private void ResetAllCollections()
        {
            OZLOTTOs.Clear();
            POWERBALLs.Clear();
            SATURDAYLOTTOs.Clear();
            MONDAYLOTTOs.Clear();
            WEDNESDAYLOTTOs.Clear();
            SETFORLIFEs.Clear();
            MILLIONAIREMEDLEYs.Clear();
            SUPER66s.Clear();
            CASH3s.Clear();
            LOTTOSTRIKEs.Clear();
            NEXTDRAWs.Clear();
        }

        [RelayCommand]
        private async Task ReSetupControl_FetchLatestRecord()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                // Run setup and latest result fetch concurrently
                Task reSetupTask = ReSetupControl();
                Task fetchTask = GetLatestResult();

                await Task.WhenAll(reSetupTask, fetchTask);
            }
            catch (Exception ex)
            {
                await Util.HandleError(ex,nameof(ReSetupControl_FetchLatestRecord));
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Rebuilds lottery UI controls based on selected region and updates tab menu.
        /// </summary>
        private async Task<bool> ReSetupControl()
        {
            try
            {
                var cvLotteryPage = Page.FindByName<PanCardView.CarouselView>("cvLotteryPage");
                cvLotteryPage.ItemsSource = null;
                LotteryDV.Clear();
                ImgTabButtons.Clear();

                var selectedLotteries = LotteryInitializer.GetLotteriesByRegion(App.SelectedRegion);

                foreach (var lottery in selectedLotteries)
                {
                    switch (lottery.Id)
                    {
                        case "OZLOTTO":
                            if (!OZLOTTO) break;
                            var ozlottoView = new CustomLazyView<OzLottoContentView> { BindingContext = this };
                            LotteryDV.Add(ozlottoView);
                            AddTabMenu("ozlotto");
                            break;
                        case "POWERBALL":
                            if (!POWERBALL) break;
                            var powerballView = new CustomLazyView<PowerballContentView> { BindingContext = this };
                            LotteryDV.Add(powerballView);
                            AddTabMenu("powerball");
                            break;
                        case "SETFORLIFE":
                            if (!SETFORLIFE) break;
                            var sflView = new CustomLazyView<SetForLifeContentView> { BindingContext = this };
                            LotteryDV.Add(sflView);
                            AddTabMenu("setforlife");
                            break;
                        case "SATURDAYLOTTO":
                            if (!SATURDAYLOTTO) break;
                            var slottoView = new CustomLazyView<SaturdayLottoContentView> { BindingContext = this };
                            LotteryDV.Add(slottoView);
                            AddTabMenu("saturdaylotto");
                            break;
                        case "SATURDAYXLOTTO":
                            if (!SATURDAYXLOTTO) break;
                            var sxlottoView = new CustomLazyView<SaturdayLottoContentView> { BindingContext = this };
                            LotteryDV.Add(sxlottoView);
                            AddTabMenu("saturdayxlotto");
                            break;
                        case "SATURDAYGOLDLOTTO":
                            if (!SATURDAYGOLDLOTTO) break;
                            var sgLottoView = new CustomLazyView<SaturdayLottoContentView> { BindingContext = this };
                            LotteryDV.Add(sgLottoView);
                            AddTabMenu("saturdaygoldlotto");
                            break;
                        case "TATTSLOTTO":
                            if (!TATTSLOTTO) break;
                            var tattslottoView = new CustomLazyView<SaturdayLottoContentView> { BindingContext = this };
                            LotteryDV.Add(tattslottoView);
                            AddTabMenu("tattslotto");
                            break;
                        case "MILLIONAIREMEDLEY":
                            if (!MILLIONAIREMEDLEY) break;
                            var mlView = new CustomLazyView<MillionaireMedleyContentView> { BindingContext = this };
                            LotteryDV.Add(mlView);
                            AddTabMenu("millionairemedley");
                            break;
                        case "WEEKDAYWINDFALL":
                            if (!WEEKDAYWINDFALL) break;
                            var wdwView = new CustomLazyView<MillionaireMedleyContentView> { BindingContext = this };
                            LotteryDV.Add(wdwView);
                            AddTabMenu("weekdaywindfall");
                            break;
                        case "SUPER66":
                            if (!SUPER66) break;
                            var Super66View = new CustomLazyView<Super66ContentView> { BindingContext = this };
                            LotteryDV.Add(Super66View);
                            AddTabMenu("super66");
                            break;
                        case "CASH3":
                            if (!CASH3) break;
                            var Cash3View = new CustomLazyView<Cash3ContentView> { BindingContext = this };
                            LotteryDV.Add(Cash3View);
                            AddTabMenu("cash3");
                            break;
                        case "LOTTOSTRIKE":
                            if (!LOTTOSTRIKE) break;
                            var lottostrikeView = new CustomLazyView<LottoStrikeContentView> { BindingContext = this };
                            LotteryDV.Add(lottostrikeView);
                            AddTabMenu("lottostrike");
                            break;
                        case "MONDAYLOTTO":
                            if (!MONDAYLOTTO) break;
                            var mondaylottoView = new CustomLazyView<MondayLottoContentView> { BindingContext = this };
                            LotteryDV.Add(mondaylottoView);
                            AddTabMenu("mondaylotto");
                            break;
                        case "WEDNESDAYLOTTO":
                            if (WEDNESDAYLOTTO)
                            {
                                var wednesdaylottoView = new CustomLazyView<WednesdayLottoContentView> { BindingContext = this };
                                LotteryDV.Add(wednesdaylottoView);
                                AddTabMenu("wednesdaylotto");
                            }
                            break;
                    }
                }

                this.SetupTabMenuIcon();

                SelectedViewModelIndex = -1;
                await Task.Delay(1000); //delay to prevent crash
                SelectedViewModelIndex = 0;

                cvLotteryPage.ItemsSource = LotteryDV;

                return true;
            }
            catch (Exception ex)
            {
                await Util.HandleError(ex, nameof(ReSetupControl));
                return false;
            }
        }

        [RelayCommand]
        private async Task SetupControl_FetchRecord()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            await Util.OpenLoadingPopup();

            try
            {
                // Run setup and latest result fetch concurrently
                Task setupTask = this.ExecuteSetupControlCommand();
                Task fetchTask = GetLatestResult();

                await Task.WhenAll(setupTask, fetchTask);

                if (ImgTabButtons.Count > 0)
                {
                    if(selectedViewModelIndex>=0)
                        NextDrawUpdate(ImgTabButtons[SelectedViewModelIndex]);
                    else
                        NextDrawUpdate(ImgTabButtons[0]);
                }
            }
            catch (Exception ex)
            {
                await Util.HandleError(ex, nameof(SetupControl_FetchRecord));
            }
            finally
            {
                IsBusy = false;
                await Util.CloseLoadingPopup();
            }
        }

        /// <summary>
        /// Builds lottery UI controls based on selected region and updates tab menu.
        /// </summary>
        private async Task ExecuteSetupControlCommand()
        {
            
            try
            {
                await Util.FailSafeCheck();

                if (Page.FindByName<PanCardView.CarouselView>("cvLotteryPage") != null)
                {
                    SelectedViewModelIndex = -1;

                    var selectedLotteries = LotteryInitializer.GetLotteriesByRegion(App.SelectedRegion);

                    foreach (var lottery in selectedLotteries)
                    {
                        switch (lottery.Id)
                        {
                            case "OZLOTTO":
                                if (!OZLOTTO) break;
                                var ozlottoView = new CustomLazyView<OzLottoContentView> { BindingContext = this };
                                LotteryDV.Add(ozlottoView);
                                AddTabMenu("ozlotto");
                                break;
                            case "POWERBALL":
                                if (!POWERBALL) break;
                                var powerballView = new CustomLazyView<PowerballContentView> { BindingContext = this };
                                LotteryDV.Add(powerballView);
                                AddTabMenu("powerball");
                                break;
                            case "SETFORLIFE":
                                if (!SETFORLIFE) break;
                                var sflView = new CustomLazyView<SetForLifeContentView> { BindingContext = this };
                                LotteryDV.Add(sflView);
                                AddTabMenu("setforlife");
                                break;
                            case "SATURDAYLOTTO":
                                if (!SATURDAYLOTTO) break;
                                var slottoView = new CustomLazyView<SaturdayLottoContentView> { BindingContext = this };
                                LotteryDV.Add(slottoView);
                                AddTabMenu("saturdaylotto");
                                break;
                            case "SATURDAYXLOTTO":
                                if (!SATURDAYXLOTTO) break;
                                var sxlottoView = new CustomLazyView<SaturdayLottoContentView> { BindingContext = this };
                                LotteryDV.Add(sxlottoView);
                                AddTabMenu("saturdayxlotto");
                                break;
                            case "SATURDAYGOLDLOTTO":
                                if (!SATURDAYGOLDLOTTO) break;
                                var sgLottoView = new CustomLazyView<SaturdayLottoContentView> { BindingContext = this };
                                LotteryDV.Add(sgLottoView);
                                AddTabMenu("saturdaygoldlotto");
                                break;
                            case "TATTSLOTTO":
                                if (!TATTSLOTTO) break;
                                var tattslottoView = new CustomLazyView<SaturdayLottoContentView> { BindingContext = this };
                                LotteryDV.Add(tattslottoView);
                                AddTabMenu("tattslotto");
                                break;
                            case "MILLIONAIREMEDLEY":
                                if (!MILLIONAIREMEDLEY) break;
                                var mlView = new CustomLazyView<MillionaireMedleyContentView> { BindingContext = this };
                                LotteryDV.Add(mlView);
                                AddTabMenu("millionairemedley");
                                break;
                            case "WEEKDAYWINDFALL":
                                if (!WEEKDAYWINDFALL) break;
                                var wdwView = new CustomLazyView<MillionaireMedleyContentView> { BindingContext = this };
                                LotteryDV.Add(wdwView);
                                AddTabMenu("weekdaywindfall");
                                break;
                            case "SUPER66":
                                if (!SUPER66) break;
                                var super66View = new CustomLazyView<Super66ContentView> { BindingContext = this };
                                LotteryDV.Add(super66View);
                                AddTabMenu("super66");
                                break;
                            case "CASH3":
                                if (!CASH3) break;
                                var cash3View = new CustomLazyView<Cash3ContentView> { BindingContext = this };
                                LotteryDV.Add(cash3View);
                                AddTabMenu("cash3");
                                break;
                            case "LOTTOSTRIKE":
                                if (!LOTTOSTRIKE) break;
                                var lottostrikeView = new CustomLazyView<LottoStrikeContentView> { BindingContext = this };
                                LotteryDV.Add(lottostrikeView);
                                AddTabMenu("lottostrike");
                                break;
                            case "MONDAYLOTTO":
                                if (!MONDAYLOTTO) break;
                                var mondaylottoView = new CustomLazyView<MondayLottoContentView> { BindingContext = this };
                                LotteryDV.Add(mondaylottoView);
                                AddTabMenu("mondaylotto");
                                break;
                            case "WEDNESDAYLOTTO":
                                if (WEDNESDAYLOTTO)
                                {
                                    var wednesdaylottoView = new CustomLazyView<WednesdayLottoContentView> { BindingContext = this };
                                    LotteryDV.Add(wednesdaylottoView);
                                    AddTabMenu("wednesdaylotto");
                                }
                                break;
                        }
                    }

                    this.SetupTabMenuIcon();
                }
                Preferences.Set("UpdateControl", false);
                
            }
            catch (Exception ex)
            {
                await Util.HandleError(ex, null);
            }
        }


        private async void SetupTabMenuIcon()
        {
            try
            {

                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    var gridMenuIcon = Page.FindByName<Grid>("gridMenuIcon");
                    gridMenuIcon.Children.Clear();
                    gridMenuIcon.ColumnDefinitions.Clear();

                    for (int i = 0; i < ImgTabButtons.Count; i++)
                    {
                        gridMenuIcon.ColumnDefinitions.Add(new ColumnDefinition());

                        if (i == 0)
                            ImgTabButtons[i].BackgroundColor = Colors.Gold;
                        gridMenuIcon.Add(ImgTabButtons[i], i, 0);
                    }
                });
            }
            catch (Exception ex)
            {
                await Util.HandleError(ex, "SetupTabMenuIcon");
            }
        }
        private void AddTabMenu(string menuItem)
        {
            string source = string.Empty;
            switch (menuItem)
            {
                case "ozlotto":
                    source = "ozlottobutton";
                    break;
                case "powerball":
                    source = "powerballbutton";
                    break;
                case "saturdaylotto":
                    source = "saturdaylottobutton";
                    break;
                case "saturdayxlotto":
                    source = "saturdayxlottobutton";
                    break;
                case "saturdaygoldlotto":
                    source = "saturdaygoldlottobutton";
                    break;
                case "tattslotto":
                    source = "tattslottobutton";
                    break;
                case "millionairemedley":
                    source = "millionairemedleybutton";
                    break;
                case "weekdaywindfall":
                    source = "weekdaywindfallbutton";
                    break;
                case "setforlife":
                    source = "setforlifebutton";
                    break;
                case "super66":
                    source = "super66button";
                    break;
                case "cash3":
                    source = "cash3button";
                    break;
                case "lottostrike":
                    source = "lottostrikebutton";
                    break;
                case "mondaylotto":
                    source = "mondaylottobutton";
                    break;
                case "wednesdaylotto":
                    source = "wednesdaylottobutton";
                    break;
                default:
                    throw new Exception("can't find any images");
            }
            ImageButton tb = new ImageButton() { Source = source };
            tb.Clicked += Tb_Clicked;

            ImgTabButtons.Add(tb);
        }
        private void RemoveTabMenu(string menuItem)
        {
            string iconSource = string.Empty;
            switch (menuItem)
            {
                case "ozlotto":
                    iconSource = "ozlottobutton";
                    break;
                case "powerball":
                    iconSource = "powerballbutton";
                    break;
                case "saturdaylotto":
                    iconSource = "saturdaylottobutton";
                    break;
                case "saturdayxlotto":
                    iconSource = "saturdayxlottobutton";
                    break;
                case "saturdaygoldlotto":
                    iconSource = "saturdaygoldlottobutton";
                    break;
                case "tattslotto":
                    iconSource = "tattslottobutton";
                    break;
                case "mondaylotto":
                    iconSource = "mondaylottobutton";
                    break;
                case "wednesdaylotto":
                    iconSource = "wednesdaylottobutton";
                    break;
                case "setforlife":
                    iconSource = "setforlifebutton";
                    break;
                case "millionairemedley":
                    iconSource = "millionairemedleybutton";
                    break;
                case "weekdaywindfall":
                    iconSource = "weekdaywindfallbutton";
                    break;
                case "super66":
                    iconSource = "super66button";
                    break;
                case "cash3":
                    iconSource = "cash3button";
                    break;
                case "lottostrike":
                    iconSource = "lottostrikebutton";
                    break;
                default:
                    throw new Exception("can't find any images");

            }
            string prefix = "File: ";
            
            
            var toBeRemoved = ImgTabButtons.FirstOrDefault(x => {
                string source = x.Source.ToString();
                if (source.StartsWith(prefix))
                {
                    source = source.Substring(prefix.Length);
                }
                return source == iconSource;
            });
            if (toBeRemoved != null)
            {
                ImgTabButtons.Remove(toBeRemoved);
            }
        }
        private void Tb_Clicked(object sender, EventArgs e)
        {
            int clickedIndex = -1;
            if (sender.GetType() == typeof(ImageButton))
            {
                ImageButton? imgCtrl = (ImageButton)sender;
                clickedIndex = ImgTabButtons.FindIndex(x => x == imgCtrl);
                SelectedViewModelIndex = clickedIndex;
            }
        }

        private async Task SelectTabButton(int value,string fromWhere)
        {
            try
            {
                await MainThread.InvokeOnMainThreadAsync(() =>
                {
                    var gridMenuIcon = Page.FindByName<Grid>("gridMenuIcon");
                    for (int i = 0; i < gridMenuIcon.Children.Count; i++)
                    {
                        if(i==value)
                        {
                            ((ImageButton)gridMenuIcon.Children[i]).BackgroundColor = Colors.Gold;
                            if(ImgTabButtons.Count > i)
                                NextDrawUpdate(ImgTabButtons[i]);
                        }
                        else
                            ((ImageButton)gridMenuIcon.Children[i]).BackgroundColor = Colors.Transparent;
                    }
                });
                await LoaderViews(value).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                await Util.HandleError(ex, "SelectTabButton");
            }
        }
    }
}
