/*
 * Controls which of the eight prize-division rows a page shows for one lottery game's data. The
 * constructor stores the page and the game object. LoadDivisionData then hides the higher
 * divisions according to the game's runtime type. All eight flags start true and this class only
 * ever sets them to false.
 */
using AULottery.NET8.Common.Models;
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using AuLottery.Maui.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace AuLottery.Maui.ViewModels
{
    public partial class DivisionViewModel : BaseVM
    {
        [ObservableProperty]
        bool division_1_IsVisible = true;
        [ObservableProperty]
        bool division_2_IsVisible = true;
        [ObservableProperty]
        bool division_3_IsVisible = true;
        [ObservableProperty]
        bool division_4_IsVisible = true;
        [ObservableProperty]
        bool division_5_IsVisible = true;
        [ObservableProperty]
        bool division_6_IsVisible = true;
        [ObservableProperty]
        bool division_7_IsVisible = true;
        [ObservableProperty]
        bool division_8_IsVisible = true;

        Page Page;
        [ObservableProperty]
        object lotteryGameData;

        /// <summary>
        /// Only assignments happen inside the try. Any error is passed to Util.HandleError on a
        /// background task that is not awaited, so the constructor returns without waiting for it.
        /// </summary>
        public DivisionViewModel(Page page, object lotteryGameData)
        {
            try
            {
                Page = page;
                LotteryGameData = lotteryGameData;

            }
            catch (Exception ex)
            {
                Task.Run(async () =>
                {
                    return await Util.HandleError(ex, "DivisionViewModel");
                });
            }
        }

        [RelayCommand]
        async Task LoadDivisionData()
        {
            try
            {
                // CHECK FOR VISIBILITY
                switch (LotteryGameData)
                {
                    case OzLotto:
                        Division_8_IsVisible = false;;
                        break;
                    case SaturdayLotto:
                    case MondayLotto:
                    case WednesdayLotto:
                    case MillionaireMedley:
                        Division_7_IsVisible = false;
                        Division_8_IsVisible = false;
                        break;
                    case Super66:
                        Division_6_IsVisible = false;
                        Division_7_IsVisible = false;
                        Division_8_IsVisible = false;
                        break;
                    case Cash3:
                        Division_4_IsVisible = false;
                        Division_5_IsVisible = false;
                        Division_6_IsVisible = false;
                        Division_7_IsVisible = false;
                        Division_8_IsVisible = false;
                        break;
                    case LottoStrike:
                        Division_5_IsVisible = false;
                        Division_6_IsVisible = false;
                        Division_7_IsVisible = false;
                        Division_8_IsVisible = false;
                        break;
                    // SetForLife matches explicitly but changes nothing, so every division stays
                    // visible.
                    case SetForLife _:
                        break;
                }

            }
            catch (Exception ex)
            {
                await Util.HandleError(ex, "LoadDivisionData");
            }
        }



    }
}
