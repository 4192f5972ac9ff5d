/*
 * Shows an announcement popup, sets the current game's next draw date from a tapped image button,
 * and appends a fetched batch of draws to one game's collection. The draw-date step keys on the
 * button's image source name. The batch step keys on a game name string and reads only the list
 * for that game.
 */
using Mopups.Services;
using Microsoft.Maui;
using AuLottery.Maui.Views.CommonControl;
using Microsoft.Extensions.Logging;
using System;
using AULottery.NET8.Common.Models;
using System.Diagnostics.CodeAnalysis;
using AuLottery.Maui.Services;
using CommunityToolkit.Mvvm.Messaging;

namespace AuLottery.Maui.ViewModels;

public partial class MainPageViewModel : BaseVM
{

    /// <summary>
    /// Because this is async void, an exception would not reach the caller, so the push is wrapped
    /// and failures are only logged. The popup is built from Announcement and tagged with ClassId
    /// "announcement".
    /// </summary>
    [SuppressMessage("Performance", "CA1822:Mark members as static", Justification = "<Pending>")]
    private async void PushAnnouncementPopup()
	{
		try
		{
			popAnnouncementPage Popup = new popAnnouncementPage(Announcement) { ClassId = "announcement" };
			await MopupService.Instance.PushAsync(Popup);
		}
		catch (Exception ex)
		{
			// Prefixes the local time and writes the exception's full text, including the stack
			// trace.
			App.Logger.LogError(DateTime.Now.ToString() + " Error pushing announcement popup: " + ex);
		}
	}

    /// <summary>
    /// Nothing is awaited, so this finishes synchronously. The sender must be an ImageButton, or
    /// the cast throws InvalidCastException.
    /// </summary>
    private async Task setupviewmodelforcurrentlotterygame(object sender)
    {
		// The key is the source text lowercased with "file: " removed, so "File: OzLottoButton"
		// becomes "ozlottobutton". A name with an extension, such as "ozlottobutton.png", matches
		// no case and falls to the default.
		switch (((ImageButton)sender).Source.ToString().ToLower().Replace("file: ", ""))
		{
			case "ozlottobutton":
				CurrentLotteryGame_NextDrawDate = OZLOTTO_NextDrawDate;
				break;
			case "powerballbutton":
				CurrentLotteryGame_NextDrawDate = POWERBALL_NextDrawDate;
				break;
			case "saturdaylottobutton":
			// All four Saturday-style buttons share the Saturday draw date.
			case "saturdayxlottobutton":
			case "saturdaygoldlottobutton":
			case "tattslottobutton":
				CurrentLotteryGame_NextDrawDate = SATURDAYLOTTO_NextDrawDate;
				break;
			case "mondaylottobutton":
				CurrentLotteryGame_NextDrawDate = MONDAYLOTTO_NextDrawDate;
				break;
			case "wednesdaylottobutton":
				CurrentLotteryGame_NextDrawDate = WEDNESDAYLOTTO_NextDrawDate;
				break;
			case "millionairemedleybutton":
			// Both of these buttons use the Millionaire Medley draw date.
			case "weekdaywindfallbutton":
				CurrentLotteryGame_NextDrawDate = MILLIONAIREMEDLEY_NextDrawDate;
				break;
			case "setforlifebutton":
				CurrentLotteryGame_NextDrawDate = SETFORLIFE_NextDrawDate;
				break;
			case "super66button":
				CurrentLotteryGame_NextDrawDate = SUPER66_NextDrawDate;
				break;
			case "cash3button":
				CurrentLotteryGame_NextDrawDate = CASH3_NextDrawDate;
				break;
			case "lottostrikebutton":
				CurrentLotteryGame_NextDrawDate = LOTTOSTRIKE_NextDrawDate;
				break;
			default:
				// An unrecognised button gets the current time rather than a draw date.
				CurrentLotteryGame_NextDrawDate = DateTime.Now;
				break;
		}
	}

    /// <summary>
    /// Only the list named by lotteryGame is read, so the other lists may be null. The chosen list
    /// must not be null, or the foreach throws NullReferenceException. The match is exact and
    /// case-sensitive, so "ozlotto" hits the default and adds nothing.
    /// </summary>
    private void bindNextbatchViewModel(string lotteryGame, 
        List<OzLotto>? ozLotto_Next_Batch, 
        List<PowerBall>? powerBall_Next_Batch, 
        List<SaturdayLotto>? saturdayLotto_Next_Batch, 
        List<MondayLotto>? mondayLotto_Next_Batch, 
        List<WednesdayLotto>? wednesdayLotto_Next_Batch, 
        List<MillionaireMedley>? millionaireMedley_Next_Batch, 
        List<SetForLife>? setForLife_Next_Batch, 
        List<Super66>? super66_Next_Batch, 
        List<Cash3>? cash3_Next_Batch, 
        List<LottoStrike>? lottostrike_Next_Batch)
    {
        switch (lotteryGame)
        {
            case "OzLotto":
                // Items are appended after any existing entries, so binding the same batch twice
                // duplicates them.
                foreach (var item in ozLotto_Next_Batch)
                {
                    OZLOTTOs.Add(item);
                }
                break;
            case "PowerBall":
                foreach (var item in powerBall_Next_Batch)
                {
                    POWERBALLs.Add(item);
                }
                break;
            case "SaturdayLotto":
                foreach (var item in saturdayLotto_Next_Batch)
                {
                    SATURDAYLOTTOs.Add(item);
                }
                break;
            case "MondayLotto":
                foreach (var item in mondayLotto_Next_Batch)
                {
                    MONDAYLOTTOs.Add(item);
                }
                break;
            case "WednesdayLotto":
                foreach (var item in wednesdayLotto_Next_Batch)
                {
                    WEDNESDAYLOTTOs.Add(item);
                }
                break;
            case "MillionaireMedley":
                foreach (var item in millionaireMedley_Next_Batch)
                {
                    MILLIONAIREMEDLEYs.Add(item);
                }
                break;
            case "SetForLife":
                foreach (var item in setForLife_Next_Batch)
                {
                    SETFORLIFEs.Add(item);
                }
                break;
            case "Super66":
                foreach (var item in super66_Next_Batch)
                {
                    SUPER66s.Add(item);
                }
                break;
            case "Cash3":
                foreach (var item in cash3_Next_Batch)
                {
                    CASH3s.Add(item);
                }
                break;
            case "LottoStrike":
                foreach (var item in lottostrike_Next_Batch)
                {
                    LOTTOSTRIKEs.Add(item);
                }
                break;
            default:
                break;
        }
	}
}
