/*
 * Loads the latest results for the games switched on by the game flags, then fills the next-draw
 * fields and the per-game result collections. GetLatestResult builds an AU_Search_Query of
 * lowercase game keys with top_draw_count 5 and sends it to DataService.GetAllLotteriesTopDraw. It
 * then reads NEXTDRAW entries matched by uppercase game names, and last appends each enabled
 * game's draw list. Three nested try blocks split the failures. A next-draw error is reported and
 * the result lists still fill. A fetch or list error shows a localized alert, and the outer catch
 * handles anything else.
 */
using AULottery.NET8.Common.Models;
using AuLottery.Maui.Services;
using AuLottery.Maui.Views;
using AuLottery.Maui.Resources.Languages;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;

namespace AuLottery.Maui.ViewModels;

public partial class MainPageViewModel : BaseVM
{
	private async Task GetLatestResult()
	{
		try
		{
			AU_Search_Query sq = new();
			sq.Lottery_Companies = new List<string>();
			// Passed as top_draw_count. How many draws come back per game is decided by the data
			// service.
			sq.top_draw_count = 5;
			if (OZLOTTO)
			{
				sq.Lottery_Companies.Add("ozlotto");
			}
			if (POWERBALL)
			{
				sq.Lottery_Companies.Add("powerball");
			}
			// Four flags share one key: turning on any of them, or all four, adds saturdaylotto
			// exactly once.
			if (SATURDAYLOTTO || SATURDAYXLOTTO || SATURDAYGOLDLOTTO || TATTSLOTTO)
			{
				sq.Lottery_Companies.Add("saturdaylotto");
			}
			if (MONDAYLOTTO)
			{
				sq.Lottery_Companies.Add("mondaylotto");
			}
			if (WEDNESDAYLOTTO)
			{
				sq.Lottery_Companies.Add("wednesdaylotto");
			}
			if (SETFORLIFE)
			{
				sq.Lottery_Companies.Add("setforlife");
			}
			// MILLIONAIREMEDLEY and WEEKDAYWINDFALL both map to the millionairemedley key here
			// and, further down, to the same MILLIONAIREMEDLEYs list.
			if (MILLIONAIREMEDLEY || WEEKDAYWINDFALL)
			{
				sq.Lottery_Companies.Add("millionairemedley");
			}
			if (SUPER66)
			{
				sq.Lottery_Companies.Add("super66");
			}
			if (CASH3)
			{
				sq.Lottery_Companies.Add("cash3");
			}
			if(LOTTOSTRIKE)
			{
				sq.Lottery_Companies.Add("lottostrike");
			}
			try
			{
				ALL_LOTTERIES top_draw =
					await AuLottery.Maui.Services.DataService.GetAllLotteriesTopDraw(sq);
				// Errors in the next-draw block stop here, so the per-game result lists below are
				// still filled after the error is reported.
				try
				{
					// A null NEXTDRAW still resets the collections, then shows a warning instead
					// of filling any next-draw field.
					if (top_draw.NEXTDRAW != null)
					{
						// Runs on both branches, before any AddRange here or in the per-game
						// blocks below.
						ResetAllCollections();
						NEXTDRAWs.AddRange(top_draw.NEXTDRAW);
						// Every game is looked up whatever its flag, using uppercase names such as
						// OZLOTTO, unlike the lowercase keys in the query. The first entry with
						// that name supplies all three fields. A game with no entry gets NIL and
						// DateTime.MinValue.
						if (NEXTDRAWs.FirstOrDefault(x => x.LotteryGame == "OZLOTTO") != null)
						{
							OZLOTTO_NextDrawNumber = NEXTDRAWs.Where(x => x.LotteryGame == "OZLOTTO")
								.Select(x => x.NextDrawNumber.ToString()).FirstOrDefault();
							// The !.Value throws InvalidOperationException when
							// NextDrawDateTimeUTC is null. The inner catch then takes over, and
							// the games after this one are not assigned on this load.
							OZLOTTO_NextDrawDate = NEXTDRAWs.Where(x => x.LotteryGame == "OZLOTTO")
								.Select(x => x.NextDrawDateTimeUTC).FirstOrDefault()!.Value;
							OZLOTTO_PrizeAmount = NEXTDRAWs.Where(x => x.LotteryGame == "OZLOTTO")
								.Select(x => x.PrizeAmount).FirstOrDefault();
						}
						else
						{
							OZLOTTO_NextDrawNumber = "NIL";
							// DateTime.MinValue marks a missing next draw, alongside NIL for the
							// number and the prize.
							OZLOTTO_NextDrawDate = DateTime.MinValue;
							OZLOTTO_PrizeAmount = "NIL";
						}
						if (NEXTDRAWs.FirstOrDefault(x => x.LotteryGame == "POWERBALL") != null)
						{
							POWERBALL_NextDrawNumber = NEXTDRAWs.Where(x => x.LotteryGame == "POWERBALL")
								.Select(x => x.NextDrawNumber.ToString()).FirstOrDefault();
							POWERBALL_NextDrawDate = NEXTDRAWs.Where(x => x.LotteryGame == "POWERBALL")
								.Select(x => x.NextDrawDateTimeUTC).FirstOrDefault()!.Value;
							POWERBALL_PrizeAmount = NEXTDRAWs.Where(x => x.LotteryGame == "POWERBALL")
								.Select(x => x.PrizeAmount).FirstOrDefault();
						}
						else
						{
							POWERBALL_NextDrawNumber = "NIL";
							POWERBALL_NextDrawDate = DateTime.MinValue;
							POWERBALL_PrizeAmount = "NIL";
						}
						// Only SATURDAYLOTTO is looked up. The other Saturday flags have no
						// next-draw fields of their own in this method.
						if (NEXTDRAWs.FirstOrDefault(x => x.LotteryGame == "SATURDAYLOTTO") != null)
						{
							SATURDAYLOTTO_NextDrawNumber = NEXTDRAWs.Where(x => x.LotteryGame == "SATURDAYLOTTO")
								.Select(x => x.NextDrawNumber.ToString()).FirstOrDefault();
							SATURDAYLOTTO_NextDrawDate = NEXTDRAWs.Where(x => x.LotteryGame == "SATURDAYLOTTO")
								.Select(x => x.NextDrawDateTimeUTC).FirstOrDefault()!.Value;
							SATURDAYLOTTO_PrizeAmount = NEXTDRAWs.Where(x => x.LotteryGame == "SATURDAYLOTTO")
								.Select(x => x.PrizeAmount).FirstOrDefault();
						}
						else
						{
							SATURDAYLOTTO_NextDrawNumber = "NIL";
							SATURDAYLOTTO_NextDrawDate = DateTime.MinValue;
							SATURDAYLOTTO_PrizeAmount = "NIL";
						}
						if (NEXTDRAWs.FirstOrDefault(x => x.LotteryGame == "MONDAYLOTTO") != null)
						{
							MONDAYLOTTO_NextDrawNumber = NEXTDRAWs.Where(x => x.LotteryGame == "MONDAYLOTTO")
								.Select(x => x.NextDrawNumber.ToString()).FirstOrDefault();
							MONDAYLOTTO_NextDrawDate = NEXTDRAWs.Where(x => x.LotteryGame == "MONDAYLOTTO")
								.Select(x => x.NextDrawDateTimeUTC).FirstOrDefault()!.Value;
							MONDAYLOTTO_PrizeAmount = NEXTDRAWs.Where(x => x.LotteryGame == "MONDAYLOTTO")
								.Select(x => x.PrizeAmount).FirstOrDefault();
						}
						else
						{
							MONDAYLOTTO_NextDrawNumber = "NIL";
							MONDAYLOTTO_NextDrawDate = DateTime.MinValue;
							MONDAYLOTTO_PrizeAmount = "NIL";
						}
						if (NEXTDRAWs.FirstOrDefault(x => x.LotteryGame == "WEDNESDAYLOTTO") != null)
						{
							WEDNESDAYLOTTO_NextDrawNumber = NEXTDRAWs.Where(x => x.LotteryGame == "WEDNESDAYLOTTO")
								.Select(x => x.NextDrawNumber.ToString()).FirstOrDefault();
							WEDNESDAYLOTTO_NextDrawDate = NEXTDRAWs.Where(x => x.LotteryGame == "WEDNESDAYLOTTO")
								.Select(x => x.NextDrawDateTimeUTC).FirstOrDefault()!.Value;
							WEDNESDAYLOTTO_PrizeAmount = NEXTDRAWs.Where(x => x.LotteryGame == "WEDNESDAYLOTTO")
								.Select(x => x.PrizeAmount).FirstOrDefault();
						}
						else
						{
							WEDNESDAYLOTTO_NextDrawNumber = "NIL";
							WEDNESDAYLOTTO_NextDrawDate = DateTime.MinValue;
							WEDNESDAYLOTTO_PrizeAmount = "NIL";
						}
						if (NEXTDRAWs.FirstOrDefault(x => x.LotteryGame == "SETFORLIFE") != null)
						{
							SETFORLIFE_NextDrawNumber = NEXTDRAWs.Where(x => x.LotteryGame == "SETFORLIFE")
								.Select(x => x.NextDrawNumber.ToString()).FirstOrDefault();
							SETFORLIFE_NextDrawDate = NEXTDRAWs.Where(x => x.LotteryGame == "SETFORLIFE")
								.Select(x => x.NextDrawDateTimeUTC).FirstOrDefault()!.Value;
							SETFORLIFE_PrizeAmount = NEXTDRAWs.Where(x => x.LotteryGame == "SETFORLIFE")
								.Select(x => x.PrizeAmount).FirstOrDefault();
						}
						else
						{
							SETFORLIFE_NextDrawNumber = "NIL";
							SETFORLIFE_NextDrawDate = DateTime.MinValue;
							SETFORLIFE_PrizeAmount = "NIL";
						}
						if (NEXTDRAWs.FirstOrDefault(x => x.LotteryGame == "MILLIONAIREMEDLEY") != null)
						{
							MILLIONAIREMEDLEY_NextDrawNumber =
								NEXTDRAWs.Where(x => x.LotteryGame == "MILLIONAIREMEDLEY")
									.Select(x => x.NextDrawNumber.ToString()).FirstOrDefault();
							MILLIONAIREMEDLEY_NextDrawDate =
								NEXTDRAWs.Where(x => x.LotteryGame == "MILLIONAIREMEDLEY")
									.Select(x => x.NextDrawDateTimeUTC).FirstOrDefault()!.Value;
							MILLIONAIREMEDLEY_PrizeAmount = NEXTDRAWs.Where(x => x.LotteryGame == "MILLIONAIREMEDLEY")
								.Select(x => x.PrizeAmount).FirstOrDefault();
						}
						else
						{
							MILLIONAIREMEDLEY_NextDrawNumber = "NIL";
							MILLIONAIREMEDLEY_NextDrawDate = DateTime.MinValue;
							MILLIONAIREMEDLEY_PrizeAmount = "NIL";
						}
						if (NEXTDRAWs.FirstOrDefault(x => x.LotteryGame == "SUPER66") != null)
						{
							SUPER66_NextDrawNumber = NEXTDRAWs.Where(x => x.LotteryGame == "SUPER66")
								.Select(x => x.NextDrawNumber.ToString()).FirstOrDefault();
							SUPER66_NextDrawDate = NEXTDRAWs.Where(x => x.LotteryGame == "SUPER66")
								.Select(x => x.NextDrawDateTimeUTC).FirstOrDefault()!.Value;
							SUPER66_PrizeAmount = NEXTDRAWs.Where(x => x.LotteryGame == "SUPER66")
								.Select(x => x.PrizeAmount).FirstOrDefault();
						}
						else
						{
							SUPER66_NextDrawNumber = "NIL";
							SUPER66_NextDrawDate = DateTime.MinValue;
							SUPER66_PrizeAmount = "NIL";
						}
						if (NEXTDRAWs.FirstOrDefault(x => x.LotteryGame == "CASH3") != null)
						{
							CASH3_NextDrawNumber = NEXTDRAWs.Where(x => x.LotteryGame == "CASH3")
								.Select(x => x.NextDrawNumber.ToString()).FirstOrDefault();
							CASH3_NextDrawDate = NEXTDRAWs.Where(x => x.LotteryGame == "CASH3")
								.Select(x => x.NextDrawDateTimeUTC).FirstOrDefault()!.Value;
							CASH3_PrizeAmount = NEXTDRAWs.Where(x => x.LotteryGame == "CASH3")
								.Select(x => x.PrizeAmount).FirstOrDefault();
						}
						else
						{
							CASH3_NextDrawNumber = "NIL";
							CASH3_NextDrawDate = DateTime.MinValue;
							CASH3_PrizeAmount = "NIL";
						}
						if(NEXTDRAWs.FirstOrDefault(x => x.LotteryGame == "LOTTOSTRIKE") != null)
						{
							LOTTOSTRIKE_NextDrawNumber = NEXTDRAWs.Where(x => x.LotteryGame == "LOTTOSTRIKE")
								.Select(x => x.NextDrawNumber.ToString()).FirstOrDefault();
							LOTTOSTRIKE_NextDrawDate = NEXTDRAWs.Where(x => x.LotteryGame == "LOTTOSTRIKE")
								.Select(x => x.NextDrawDateTimeUTC).FirstOrDefault()!.Value;
							LOTTOSTRIKE_PrizeAmount = NEXTDRAWs.Where(x => x.LotteryGame == "LOTTOSTRIKE")
								.Select(x => x.PrizeAmount).FirstOrDefault();
						}
						else
						{
							LOTTOSTRIKE_NextDrawNumber = "NIL";
							LOTTOSTRIKE_NextDrawDate = DateTime.MinValue;
							LOTTOSTRIKE_PrizeAmount = "NIL";
						}
					}
					else
					{
						// The warning is awaited inside the inner try, so a failure while showing
						// it is also reported by HandleError, and the lists below still fill.
						ResetAllCollections();
						await Page.DisplayAlert("Warning", "Unable to retrieve next draw", "Ok");
					}
				}
				catch (Exception ex)
				{
					await Util.HandleError(ex, "GetLatestResult");
				}

				// Each list is filled only when its flag is on and the response list is non-null
				// and non-empty. A flag that is off leaves its collection untouched, even if the
				// response holds draws for that game.
				if (OZLOTTO)
				{
					if (top_draw.OZLOTTO != null)
					{
						if (top_draw.OZLOTTO.Count > 0)
						{
							OZLOTTOs.AddRange(top_draw.OZLOTTO);
						}
					}
				}
				if (POWERBALL)
				{
					if (top_draw.POWERBALL != null)
					{
						if (top_draw.POWERBALL.Count > 0)
						{
							POWERBALLs.AddRange(top_draw.POWERBALL);
						}
					}
				}
				// Any of the four Saturday flags fills the one SATURDAYLOTTOs list, matching the
				// single key added to the query.
				if (SATURDAYLOTTO || SATURDAYXLOTTO ||
				    SATURDAYGOLDLOTTO || TATTSLOTTO)
				{
					if (top_draw.SATURDAYLOTTO != null)
					{
						if (top_draw.SATURDAYLOTTO.Count > 0)
						{
							SATURDAYLOTTOs.AddRange(top_draw.SATURDAYLOTTO);
						}
					}
				}
				if (MONDAYLOTTO)
				{
					if (top_draw.MONDAYLOTTO != null)
					{
						if (top_draw.MONDAYLOTTO.Count > 0)
						{
							MONDAYLOTTOs.AddRange(top_draw.MONDAYLOTTO);
						}
					}
				}
				if (WEDNESDAYLOTTO)
				{
					if (top_draw.WEDNESDAYLOTTO != null)
					{
						if (top_draw.WEDNESDAYLOTTO.Count > 0)
						{
							WEDNESDAYLOTTOs.AddRange(top_draw.WEDNESDAYLOTTO);
						}
					}
				}
				if (SETFORLIFE)
				{
					if (top_draw.SETFORLIFE != null)
					{
						if (top_draw.SETFORLIFE.Count > 0)
						{
							SETFORLIFEs. AddRange(top_draw.SETFORLIFE);
						}
					}
				}
				if (MILLIONAIREMEDLEY || WEEKDAYWINDFALL)
				{
					if (top_draw.MILLIONAIREMEDLEY != null)
					{
						if (top_draw.MILLIONAIREMEDLEY.Count > 0)
						{
							MILLIONAIREMEDLEYs.AddRange(top_draw.MILLIONAIREMEDLEY);
						}
					}
				}
				if (SUPER66)
				{
					if (top_draw.SUPER66 != null)
					{
						if (top_draw.SUPER66.Count > 0)
						{
							SUPER66s.AddRange(top_draw.SUPER66);
						}
					}
				}
				if (CASH3)
				{
					if (top_draw.CASH3 != null)
					{
						if (top_draw.CASH3.Count > 0)
						{
							CASH3s.AddRange(top_draw.CASH3);
						}
					}
				}
				if (LOTTOSTRIKE)
				{
					if(top_draw.LOTTOSTRIKE != null)
					{
						if (top_draw.LOTTOSTRIKE.Count > 0)
						{
							LOTTOSTRIKEs.AddRange(top_draw.LOTTOSTRIKE);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Reached when the fetch fails or a per-game list access throws. The user sees the
				// localized error alert before the error is passed on.
				await Page.DisplayAlert(AppResources.Error, AppResources.ErrorRetrieveResult, "Ok");
				await Util.HandleError(ex, nameof(ExecuteGetLatestResultCommand)).ConfigureAwait(false);
			}
		}
		catch (Exception ex)
		{
			// Catches failures outside the fetch block, such as while building the query. No alert
			// is shown on this path.
			await Util.HandleError(ex, null).ConfigureAwait(false);
		}
	}
}
