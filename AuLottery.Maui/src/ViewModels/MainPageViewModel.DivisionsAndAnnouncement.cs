/*
 * Opens the dividend popup for a selected draw and chooses which announcement the main page shows.
 * ShowDivision holds the shared busy flag and a loading popup while it checks whether the draw's
 * type has every division winner count at zero, then either shows an alert or pushes a
 * popDivisionPage. CheckAnnouncement fetches announcements and stores one in Announcement: an
 * always-visible one if any exists, otherwise the one with the lowest MessagePriority that is not
 * yet dismissed. DismissAnnouncement clears Announcement and records its GUID through
 * AnnouncementStorage, so later checks skip it. LocalizedTitle and
 * LocalizedAnnouncementShortMessage read Announcement and pick Chinese or default text by the
 * current culture.
 */
using CommunityToolkit.Mvvm.Input;
using AuLottery.Maui.Models;
using AuLottery.Maui.Services;
using AuLottery.Maui.Views.MainResult.DivisionResult;
using Plugin.Maui.AppRating;
using System.Diagnostics.CodeAnalysis;
using Mopups.Pages;
using AULottery.NET8.Common.Models;
using Microsoft.Maui.ApplicationModel;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using Microsoft.Maui;
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using System.Threading.Tasks;

namespace AuLottery.Maui.ViewModels
{
    public partial class MainPageViewModel : BaseVM
    {
        [RelayCommand]
        async Task ShowDivision(object lotteryGameData)
        {
            // A call made while any busy work runs is dropped. The check sits before try, so a
            // dropped call never reaches finally and cannot clear the flag that the running call
            // holds.
            if (IsBusy)
                return;

            try
            {
                IsBusy = true;
                // ConfigureAwait(false) lets the code after this await continue off the UI thread,
                // which is why the alert below is sent through MainThread.
                await Util.OpenLoadingPopup().ConfigureAwait(false);

                // Set only when the argument is one of the seven checked types and every division
                // winner count of that type is zero. Any other type, and any draw with at least
                // one winner, goes straight to the popup.
                bool bNotReady = false;
                #region OzLotto
                if (lotteryGameData is OzLotto game_data_ozlotto)
                {
                    // Example: divisions 1 to 6 at 0 and Division_7_Winners at 1500 make the whole
                    // condition false, so the popup opens. Only all seven at 0 marks dividends as
                    // not ready.
                    if (
                        game_data_ozlotto.Division_1_Winners == 0 &&
                        game_data_ozlotto.Division_2_Winners == 0 &&
                        game_data_ozlotto.Division_3_Winners == 0 &&
                        game_data_ozlotto.Division_4_Winners == 0 &&
                        game_data_ozlotto.Division_5_Winners == 0 &&
                        game_data_ozlotto.Division_6_Winners == 0 &&
                        game_data_ozlotto.Division_7_Winners == 0
                    )
                    {
                        bNotReady = true;
                    }
                }
                #endregion
                #region PowerBall
                if (lotteryGameData is PowerBall game_data_powerball)
                {
                    // The number of divisions checked differs by type: nine here, seven for
                    // OzLotto, six for SaturdayLotto and MillionaireMedley, eight for SetForLife,
                    // five for Super66 and four for LottoStrike.
                    if (
                        game_data_powerball.Division_1_Winners == 0 &&
                        game_data_powerball.Division_2_Winners == 0 &&
                        game_data_powerball.Division_3_Winners == 0 &&
                        game_data_powerball.Division_4_Winners == 0 &&
                        game_data_powerball.Division_5_Winners == 0 &&
                        game_data_powerball.Division_6_Winners == 0 &&
                        game_data_powerball.Division_7_Winners == 0 &&
                        game_data_powerball.Division_8_Winners == 0 &&
                        game_data_powerball.Division_9_Winners == 0
                    )
                    {
                        bNotReady = true;
                    }
                }
                #endregion
                #region SaturdayLotto
                if (lotteryGameData is SaturdayLotto game_data_saturdaylotto)
                {
                    if (
                        game_data_saturdaylotto.Division_1_Winners == 0 &&
                        game_data_saturdaylotto.Division_2_Winners == 0 &&
                        game_data_saturdaylotto.Division_3_Winners == 0 &&
                        game_data_saturdaylotto.Division_4_Winners == 0 &&
                        game_data_saturdaylotto.Division_5_Winners == 0 &&
                        game_data_saturdaylotto.Division_6_Winners == 0
                    )
                    {
                        bNotReady = true;
                    }
                }
                #endregion

                #region MillionaireMedley
                if (lotteryGameData is MillionaireMedley game_data_millionairemedley)
                {
                    if (
                        game_data_millionairemedley.Division_1_Winners == 0 &&
                        game_data_millionairemedley.Division_2_Winners == 0 &&
                        game_data_millionairemedley.Division_3_Winners == 0 &&
                        game_data_millionairemedley.Division_4_Winners == 0 &&
                        game_data_millionairemedley.Division_5_Winners == 0 &&
                        game_data_millionairemedley.Division_6_Winners == 0
                    )
                    {
                        bNotReady = true;
                    }
                }
                #endregion

                #region SetForLife
                if (lotteryGameData is SetForLife game_data_setforlife)
                {
                    if (
                        game_data_setforlife.Division_1_Winners == 0 &&
                        game_data_setforlife.Division_2_Winners == 0 &&
                        game_data_setforlife.Division_3_Winners == 0 &&
                        game_data_setforlife.Division_4_Winners == 0 &&
                        game_data_setforlife.Division_5_Winners == 0 &&
                        game_data_setforlife.Division_6_Winners == 0 &&
                        game_data_setforlife.Division_7_Winners == 0 &&
                        game_data_setforlife.Division_8_Winners == 0
                    )
                    {
                        bNotReady = true;
                    }
                }
                #endregion

                #region Super66
                if (lotteryGameData is Super66 game_data_super66)
                {
                    if (
                        game_data_super66.Division_1_Winners == 0 &&
                        game_data_super66.Division_2_Winners == 0 &&
                        game_data_super66.Division_3_Winners == 0 &&
                        game_data_super66.Division_4_Winners == 0 &&
                        game_data_super66.Division_5_Winners == 0
                    )
                    {
                        bNotReady = true;
                    }
                }
                #endregion

                #region LottoStrike
                if (lotteryGameData is LottoStrike game_data_lottostrike)
                {
                    if (
                        game_data_lottostrike.Division_1_Winners == 0 &&
                        game_data_lottostrike.Division_2_Winners == 0 &&
                        game_data_lottostrike.Division_3_Winners == 0 &&
                        game_data_lottostrike.Division_4_Winners == 0
                    )
                    {
                        bNotReady = true;
                    }
                }
                #endregion

                // The alert path and the popup path both fall through to finally, so the loading
                // popup is closed either way.
                if (bNotReady)
                {
                    await MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        await Shell.Current.DisplayAlert("Dividends", "Dividends are not yet available.", "OK");
                    });
                }
                else
                {

                    popDivisionPage popdivisionpage = new popDivisionPage(lotteryGameData);
                    await Mopups.Services.MopupService.Instance.PushAsync(popdivisionpage, true);
                }
            }
            catch (Exception ex)
            {
                // Errors from the type checks, the alert or the push land here, and finally still
                // runs afterwards.
                await Util.HandleError(ex, nameof(ShowDivision));
            }
            finally
            {
                // The loading popup is closed before IsBusy is cleared, so a new tap cannot start
                // another ShowDivision while this popup is still closing.
                await Util.CloseLoadingPopup();
                IsBusy = false;
            }
        }

        /// <summary>
        /// Culture names such as zh-CN or zh-Hant lowercase to a zh prefix and use Title_ZH,
        /// falling back to Title when Title_ZH is null. Any other culture uses Title. A null
        /// Announcement gives an empty string.
        /// </summary>
        public string LocalizedTitle =>
            LocalizationResourceManager.Instance.CurrentCulture.Name.ToLower().StartsWith("zh")
                ? (Announcement?.Title_ZH ?? Announcement?.Title ?? string.Empty)
                : (Announcement?.Title ?? string.Empty);

        /// <summary>
        /// Same culture rule as LocalizedTitle, applied to ShortMessage_ZH and ShortMessage.
        /// </summary>
        public string LocalizedAnnouncementShortMessage =>
            LocalizationResourceManager.Instance.CurrentCulture.Name.ToLower().StartsWith("zh")
                ? (Announcement?.ShortMessage_ZH ?? Announcement?.ShortMessage ?? string.Empty)
                : (Announcement?.ShortMessage ?? string.Empty);

        [RelayCommand]
        async Task CheckAnnouncement()
        {
            try
            {
                string applicationId = "com.peldezo.aulottery";
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                    applicationId = "com.peldezo.aulottery";

                List<App_Announcement> announcements = await AuLottery.Maui.Services.Util.RetrieveAnnouncement(applicationId, Constants.Platform);

                // A null or empty result returns early and leaves the current Announcement
                // unchanged rather than clearing it.
                if (announcements == null || announcements.Count == 0)
                    return;

                // Get the first announcement where AlwaysVisible is true, ordered by MessagePriority
                var alwaysVisibleAnnouncement = announcements
                    .Where(a => a.AlwaysVisible)
                    .OrderBy(a => a.MessagePriority)
                    .FirstOrDefault();

                // An always-visible announcement wins before the dismissed list is even read, so
                // dismissing never hides it. Example: always-visible priorities 3 and 1 give the
                // one with 1. OrderBy is stable, so equal priorities keep the order the list came
                // in.
                if (alwaysVisibleAnnouncement != null)
                {
                    Announcement = alwaysVisibleAnnouncement;
                    return;
                }

                // Get dismissed announcements from storage
                List<Guid> dismissedGuids = AnnouncementStorage.GetDismissedGuids();

                // Get the first announcement not dismissed, ordered by MessagePriority
                var availableAnnouncement = announcements
                    .Where(a => !dismissedGuids.Contains(a.MsgGuid))
                    .OrderBy(a => a.MessagePriority)
                    .FirstOrDefault();

                // Reached only when no announcement is always visible. If every GUID is in the
                // dismissed list, nothing is assigned and Announcement keeps its earlier value.
                if (availableAnnouncement != null)
                {
                    Announcement = availableAnnouncement;
                }
            }
            catch (Exception ex)
            {
                // A fresh GUID tags this log line only. It is not passed to HandleError.
                Guid gError = Guid.NewGuid();
                App.Logger.LogError($"{DateTime.Now} Error {gError} {MethodBase.GetCurrentMethod()?.DeclaringType?.Name} {MethodBase.GetCurrentMethod()?.Name} {ex}");
                await Util.HandleError(ex).ConfigureAwait(false);
            }
        }

        [RelayCommand]
        void DismissAnnouncement()
        {
            // Only announcements that can be dismissed are recorded. An always-visible one is
            // hidden by the null below, but the next CheckAnnouncement picks it again.
            if (Announcement != null && !Announcement.AlwaysVisible)
            {
                AnnouncementStorage.AddDismissedGuid(Announcement.MsgGuid);
            }
            // Cleared in every case, including when Announcement was already null.
            Announcement = null;
        }
    }
}
