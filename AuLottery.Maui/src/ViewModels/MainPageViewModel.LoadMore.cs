/*
 * Fetches the next page of past draws for one game and appends it to that game's bound collection.
 * LoadMoreItems is reached from the LoadNextBatchRecords command. It blocks overlapping calls with
 * the isLoadingMore field, shows a loading popup, and asks Services.DataService for more records
 * of the model type that matches the game name. The new records are added on the main thread.
 * Errors go to Util.HandleError, and the finally block clears the flag and closes the popup
 * whatever the outcome.
 */
using System.Text.Json;
using AULottery.NET8.Common;
using AULottery.NET8.Common.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Media;

using Newtonsoft.Json.Linq;
using Plugin.FirebasePushNotifications.Platforms;
using PNCommon = Plugin.FirebasePushNotifications;
using AuLottery.Maui.Services;
using Microsoft.Maui.ApplicationModel;
using Plugin.Maui.Audio;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;
using AuLottery.Maui.ViewModels;

namespace AuLottery.Maui.ViewModels;

public partial class MainPageViewModel : BaseVM
{
    /// <summary>
    /// Pages by position: each call asks for 5 records, passing the number already held in that
    /// game's collection, so repeated calls carry on from where the last one stopped. A name that
    /// matches no case fetches nothing but still opens and closes the popup.
    /// </summary>
    public async Task LoadMoreItems(string lotteryGame)
    {
        // One batch variable per game; each call assigns only the one for the matched case.
        List<OzLotto> ozLotto_Next_Batch;
        List<PowerBall> powerBall_Next_Batch;
        List<SaturdayLotto> saturdayLotto_Next_Batch;
        List<MondayLotto> mondayLotto_Next_Batch;
        List<WednesdayLotto> wednesdayLotto_Next_Batch;
        List<MillionaireMedley> millionaireMedley_Next_Batch;
        List<SetForLife> setForLife_Next_Batch;
        List<Super66> super66_Next_Batch;
        List<Cash3> cash3_Next_Batch;
        List<LottoStrike> lottostrike_Next_Batch;

        // isLoadingMore is separate from IsBusy, so loading more neither blocks nor is blocked by
        // the sort and info commands. It only stops a second load from starting while one is
        // running.
        if (isLoadingMore)
            return;

        isLoadingMore = true;
        // After ConfigureAwait(false) the code may continue off the UI thread. That is why the
        // collection updates below are sent back with MainThread.
        await Services.Util.OpenLoadingPopup().ConfigureAwait(false);

        try
        {
            // The name is upper-cased so that "Super66" and "SUPER66" pick the same case. A null
            // name throws here inside the try and is handled like any other error.
            switch (lotteryGame.ToUpper())
            {
                case "SUPER66":
                    // Example: with 10 items already in SUPER66s, the call passes 10 and 5, and
                    // each returned draw is appended after the existing ten, in the order the
                    // service returned them.
                    super66_Next_Batch = await Services.DataService.GetLotteryNextDrawAsync<Super66>("SUPER66", SUPER66s.Count, 5);
                    // A null or empty result leaves the collection untouched, so reaching the end
                    // of the data needs no special handling.
                    if (super66_Next_Batch != null && super66_Next_Batch.Count > 0)
                    {
                        // The collections feed bound views, so items are added on the main thread
                        // and the method waits for that to finish before leaving the case.
                        await MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            super66_Next_Batch.ForEach(data => SUPER66s.Add(data));
                        });
                    }
                    break;

                case "POWERBALL":
                    powerBall_Next_Batch = await Services.DataService.GetLotteryNextDrawAsync<PowerBall>("POWERBALL", POWERBALLs.Count, 5);
                    if (powerBall_Next_Batch != null && powerBall_Next_Batch.Count > 0)
                    {
                        await MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            powerBall_Next_Batch.ForEach(data => POWERBALLs.Add(data));
                        });
                    }
                    break;

                case "SATURDAYLOTTO":
                    saturdayLotto_Next_Batch = await Services.DataService.GetLotteryNextDrawAsync<SaturdayLotto>("SATURDAYLOTTO", SATURDAYLOTTOs.Count, 5);
                    if (saturdayLotto_Next_Batch != null && saturdayLotto_Next_Batch.Count > 0)
                    {
                        await MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            saturdayLotto_Next_Batch.ForEach(data => SATURDAYLOTTOs.Add(data));
                        });
                    }

                    break;
                case "MONDAYLOTTO":
                    // Same fetch-and-append pattern as the other cases, using the Monday
                    // collection's current count as the position.
                    mondayLotto_Next_Batch = await Services.DataService.GetLotteryNextDrawAsync<MondayLotto>("MONDAYLOTTO", MONDAYLOTTOs.Count, 5);
                    if (mondayLotto_Next_Batch != null && mondayLotto_Next_Batch.Count > 0)
                    {
                        await MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            mondayLotto_Next_Batch.ForEach(data => MONDAYLOTTOs.Add(data));
                        });
                    }
                    break;

                case "OZLOTTO":
                    ozLotto_Next_Batch = await Services.DataService.GetLotteryNextDrawAsync<OzLotto>("OZLOTTO", OZLOTTOs.Count, 5);
                    if (ozLotto_Next_Batch != null && ozLotto_Next_Batch.Count > 0)
                    {
                        await MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            ozLotto_Next_Batch.ForEach(data => OZLOTTOs.Add(data));
                        });
                    }
                    break;

                case "WEDNESDAYLOTTO":
                    wednesdayLotto_Next_Batch = await Services.DataService.GetLotteryNextDrawAsync<WednesdayLotto>("WEDNESDAYLOTTO", WEDNESDAYLOTTOs.Count, 5);
                    if (wednesdayLotto_Next_Batch != null && wednesdayLotto_Next_Batch.Count > 0)
                    {
                        await MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            wednesdayLotto_Next_Batch.ForEach(data => WEDNESDAYLOTTOs.Add(data));
                        });
                    }

                    break;

                case "MILLIONAIREMEDLEY":
                    millionaireMedley_Next_Batch = await Services.DataService.GetLotteryNextDrawAsync<MillionaireMedley>("MILLIONAIREMEDLEY", MILLIONAIREMEDLEYs.Count, 5);
                    if (millionaireMedley_Next_Batch != null && millionaireMedley_Next_Batch.Count > 0)
                    {
                        await MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            millionaireMedley_Next_Batch.ForEach(data => MILLIONAIREMEDLEYs.Add(data));
                        });
                    }

                    break;

                case "SETFORLIFE":
                    setForLife_Next_Batch = await Services.DataService.GetLotteryNextDrawAsync<SetForLife>("SETFORLIFE", SETFORLIFEs.Count, 5);
                    if (setForLife_Next_Batch != null && setForLife_Next_Batch.Count > 0)
                    {
                        await MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            setForLife_Next_Batch.ForEach(data => SETFORLIFEs.Add(data));
                        });
                    }
                    break;

                case "CASH3":
                    cash3_Next_Batch = await Services.DataService.GetLotteryNextDrawAsync<Cash3>("CASH3", CASH3s.Count, 5);
                    if (cash3_Next_Batch != null && cash3_Next_Batch.Count > 0)
                    {
                        await MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            cash3_Next_Batch.ForEach(data => CASH3s.Add(data));
                        });
                    }
                    break;

                case "LOTTOSTRIKE":
                    lottostrike_Next_Batch = await Services.DataService.GetLotteryNextDrawAsync<LottoStrike>("LOTTOSTRIKE", LOTTOSTRIKEs.Count, 5);
                    if (lottostrike_Next_Batch != null && lottostrike_Next_Batch.Count > 0)
                    {
                        await MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            lottostrike_Next_Batch.ForEach(data => LOTTOSTRIKEs.Add(data));
                        });
                    }
                    break;
            }
        }
        catch (Exception ex)
        {
            // Reports the failure under this method's name rather than letting it reach the
            // command.
            await Services.Util.HandleError(ex, nameof(LoadMoreItems));
        }
        finally
        {
            // The flag is cleared before the popup is closed, so an error while closing the popup
            // does not block later loads.
            isLoadingMore = false;
            await Services.Util.CloseLoadingPopup().ConfigureAwait(false);
        }

    }
}
