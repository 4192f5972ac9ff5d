/*
 * Toggles one draw result between its original number order and ascending numeric order.
 * SortWinningNumbers receives the bound draw object and flips its Sorted flag. When the flag turns
 * on, it saves the current strings into the Temp_ fields and writes the sorted values back; when
 * it turns off, it copies the saved Temp_ values back. It shares the IsBusy flag with Info and the
 * rating timer, so those skip their work while a sort runs. The whole change is wrapped in the
 * loading popup.
 */
using AULottery.NET8.Common.Models;
using AuLottery.Maui.Services;
using CommunityToolkit.Mvvm.Input;
using Plugin.StoreReview;
using AULottery.NET8.Common;
using AuLottery.Maui.Views;
using MetroLog.Maui;
using Plugin.Maui.AppRating;
using System.Text.Json;

namespace AuLottery.Maui.ViewModels;

public partial class MainPageViewModel : BaseVM
{
    /// <summary>
    /// Works on the draw object itself, so the change shows in whatever list holds it. Every game
    /// block keeps the same order: parse before changing any number, copy to Temp_ before writing
    /// the sorted values, and restore from Temp_ when the flag turns off. Numbers are compared as
    /// integers, so "10" lands after "9" rather than before "2" as a text sort would place it.
    /// </summary>
    [RelayCommand]
    private async Task SortWinningNumbers(object lotteryGameData)
    {
        // A second tap while busy is ignored, so two toggles cannot run on top of each other.
        if (IsBusy)
            return;

        // Set before the try so that the finally block, which clears it, runs on every path that
        // set it.
        IsBusy = true;

        try
        {
            // The popup is opened inside the try, so a failure to open it goes to HandleError and
            // still reaches the finally block.
            await Util.OpenLoadingPopup().ConfigureAwait(false);

            // The runtime type picks the block. An object of any other type, or null, matches no
            // block, so only the popup opens and closes.
            if (lotteryGameData is OzLotto ozLotto)
            {
                // The flag is flipped first, so it now names the order about to be shown: true
                // sorts, false restores.
                ozLotto.Sorted = !ozLotto.Sorted;

                if (ozLotto.Sorted)
                {
                    // All seven main numbers are parsed before any number field changes. int.Parse
                    // throws FormatException on non-numeric text, and that exception goes to the
                    // catch block.
                    List<int> results =
                        [
                            int.Parse(ozLotto.WinningNumber1),
                            int.Parse(ozLotto.WinningNumber2),
                            int.Parse(ozLotto.WinningNumber3),
                            int.Parse(ozLotto.WinningNumber4),
                            int.Parse(ozLotto.WinningNumber5),
                            int.Parse(ozLotto.WinningNumber6),
                            int.Parse(ozLotto.WinningNumber7)
                        ];

                    // The originals are saved before the write-back below. The list holds only
                    // ints, so these Temp_ fields are the only place the original text and order
                    // survive for the restore branch.
                    ozLotto.Temp_WinningNumber1 = ozLotto.WinningNumber1;
                    ozLotto.Temp_WinningNumber2 = ozLotto.WinningNumber2;
                    ozLotto.Temp_WinningNumber3 = ozLotto.WinningNumber3;
                    ozLotto.Temp_WinningNumber4 = ozLotto.WinningNumber4;
                    ozLotto.Temp_WinningNumber5 = ozLotto.WinningNumber5;
                    ozLotto.Temp_WinningNumber6 = ozLotto.WinningNumber6;
                    ozLotto.Temp_WinningNumber7 = ozLotto.WinningNumber7;

                    // Example: 23, 5, 41, 12, 7, 30, 18 sorts to 5, 7, 12, 18, 23, 30, 41, written
                    // back to slots 1 to 7 in that order.
                    results.Sort();

                    // ToString writes the plain integer, so text such as "05" shows as "5" while
                    // sorted; the restore branch brings back the saved text.
                    ozLotto.WinningNumber1 = results[0].ToString();
                    ozLotto.WinningNumber2 = results[1].ToString();
                    ozLotto.WinningNumber3 = results[2].ToString();
                    ozLotto.WinningNumber4 = results[3].ToString();
                    ozLotto.WinningNumber5 = results[4].ToString();
                    ozLotto.WinningNumber6 = results[5].ToString();
                    ozLotto.WinningNumber7 = results[6].ToString();

                    // The three supplementary numbers are sorted on their own, so they never mix
                    // with the main numbers.
                    List<int> results1 =
                        [
                            int.Parse(ozLotto.SupplementaryNumber1),
                            int.Parse(ozLotto.SupplementaryNumber2),
                            int.Parse(ozLotto.SupplementaryNumber3)
                        ];

                    // Saved before the sort for the same reason as the main numbers.
                    ozLotto.Temp_SupplementaryNumber1 = ozLotto.SupplementaryNumber1;
                    ozLotto.Temp_SupplementaryNumber2 = ozLotto.SupplementaryNumber2;
                    ozLotto.Temp_SupplementaryNumber3 = ozLotto.SupplementaryNumber3;

                    results1.Sort();

                    // Example: supplementaries 40, 3, 19 become 3, 19, 40.
                    ozLotto.SupplementaryNumber1 = results1[0].ToString();
                    ozLotto.SupplementaryNumber2 = results1[1].ToString();
                    ozLotto.SupplementaryNumber3 = results1[2].ToString();
                }
                else
                {
                    // Restores the saved text. This relies on an earlier sort of this same object
                    // having filled the Temp_ fields.
                    ozLotto.WinningNumber1 = ozLotto.Temp_WinningNumber1;
                    ozLotto.WinningNumber2 = ozLotto.Temp_WinningNumber2;
                    ozLotto.WinningNumber3 = ozLotto.Temp_WinningNumber3;
                    ozLotto.WinningNumber4 = ozLotto.Temp_WinningNumber4;
                    ozLotto.WinningNumber5 = ozLotto.Temp_WinningNumber5;
                    ozLotto.WinningNumber6 = ozLotto.Temp_WinningNumber6;
                    ozLotto.WinningNumber7 = ozLotto.Temp_WinningNumber7;

                    ozLotto.SupplementaryNumber1 = ozLotto.Temp_SupplementaryNumber1;
                    ozLotto.SupplementaryNumber2 = ozLotto.Temp_SupplementaryNumber2;
                    ozLotto.SupplementaryNumber3 = ozLotto.Temp_SupplementaryNumber3;
                }

                // Raises PropertyChanged on this view model under the name "OzLotto"; the number
                // fields themselves were set directly on the draw object.
                OnPropertyChanged(nameof(OzLotto));
            }

            // PowerBall block: only the seven main numbers are sorted and saved; no other number
            // of this type is touched here.
            if (lotteryGameData is PowerBall powerBall)
            {
                powerBall.Sorted = !powerBall.Sorted;

                if (powerBall.Sorted)
                {
                    // Same order of steps as the OzLotto block: parse all seven first, then save,
                    // then sort.
                    List<int> results =
                        [
                            int.Parse(powerBall.WinningNumber1),
                            int.Parse(powerBall.WinningNumber2),
                            int.Parse(powerBall.WinningNumber3),
                            int.Parse(powerBall.WinningNumber4),
                            int.Parse(powerBall.WinningNumber5),
                            int.Parse(powerBall.WinningNumber6),
                            int.Parse(powerBall.WinningNumber7)
                        ];

                    powerBall.Temp_WinningNumber1 = powerBall.WinningNumber1;
                    powerBall.Temp_WinningNumber2 = powerBall.WinningNumber2;
                    powerBall.Temp_WinningNumber3 = powerBall.WinningNumber3;
                    powerBall.Temp_WinningNumber4 = powerBall.WinningNumber4;
                    powerBall.Temp_WinningNumber5 = powerBall.WinningNumber5;
                    powerBall.Temp_WinningNumber6 = powerBall.WinningNumber6;
                    powerBall.Temp_WinningNumber7 = powerBall.WinningNumber7;

                    // Example: 33, 2, 19, 7, 26, 14, 5 becomes 2, 5, 7, 14, 19, 26, 33.
                    results.Sort();

                    powerBall.WinningNumber1 = results[0].ToString();
                    powerBall.WinningNumber2 = results[1].ToString();
                    powerBall.WinningNumber3 = results[2].ToString();
                    powerBall.WinningNumber4 = results[3].ToString();
                    powerBall.WinningNumber5 = results[4].ToString();
                    powerBall.WinningNumber6 = results[5].ToString();
                    powerBall.WinningNumber7 = results[6].ToString();

                }
                else
                {
                    // Restores only the seven main numbers, matching what the sorted branch saved.
                    powerBall.WinningNumber1 = powerBall.Temp_WinningNumber1;
                    powerBall.WinningNumber2 = powerBall.Temp_WinningNumber2;
                    powerBall.WinningNumber3 = powerBall.Temp_WinningNumber3;
                    powerBall.WinningNumber4 = powerBall.Temp_WinningNumber4;
                    powerBall.WinningNumber5 = powerBall.Temp_WinningNumber5;
                    powerBall.WinningNumber6 = powerBall.Temp_WinningNumber6;
                    powerBall.WinningNumber7 = powerBall.Temp_WinningNumber7;
                }

                // Change notification under the name "PowerBall", the same pattern as the other
                // blocks.
                OnPropertyChanged(nameof(PowerBall));
            }

            // SaturdayLotto block: six main numbers and two supplementary numbers, each group
            // sorted on its own.
            if (lotteryGameData is SaturdayLotto saturdayLotto)
            {
                saturdayLotto.Sorted = !saturdayLotto.Sorted;

                if (saturdayLotto.Sorted)
                {
                    // Parsing all six first means a bad value stops the block before any number
                    // field changes.
                    List<int> results =
                        [
                            int.Parse(saturdayLotto.WinningNumber1),
                            int.Parse(saturdayLotto.WinningNumber2),
                            int.Parse(saturdayLotto.WinningNumber3),
                            int.Parse(saturdayLotto.WinningNumber4),
                            int.Parse(saturdayLotto.WinningNumber5),
                            int.Parse(saturdayLotto.WinningNumber6)
                        ];

                    saturdayLotto.Temp_WinningNumber1 = saturdayLotto.WinningNumber1;
                    saturdayLotto.Temp_WinningNumber2 = saturdayLotto.WinningNumber2;
                    saturdayLotto.Temp_WinningNumber3 = saturdayLotto.WinningNumber3;
                    saturdayLotto.Temp_WinningNumber4 = saturdayLotto.WinningNumber4;
                    saturdayLotto.Temp_WinningNumber5 = saturdayLotto.WinningNumber5;
                    saturdayLotto.Temp_WinningNumber6 = saturdayLotto.WinningNumber6;

                    // Example: 38, 4, 17, 29, 2, 11 becomes 2, 4, 11, 17, 29, 38.
                    results.Sort();

                    saturdayLotto.WinningNumber1 = results[0].ToString();
                    saturdayLotto.WinningNumber2 = results[1].ToString();
                    saturdayLotto.WinningNumber3 = results[2].ToString();
                    saturdayLotto.WinningNumber4 = results[3].ToString();
                    saturdayLotto.WinningNumber5 = results[4].ToString();
                    saturdayLotto.WinningNumber6 = results[5].ToString();

                    // Two supplementaries such as 31 and 9 become 9 and 31; a pair already in
                    // order stays as it is.
                    List<int> results1 =
                        [
                            int.Parse(saturdayLotto.SupplementaryNumber1),
                            int.Parse(saturdayLotto.SupplementaryNumber2)
                        ];

                    saturdayLotto.Temp_SupplementaryNumber1 = saturdayLotto.SupplementaryNumber1;
                    saturdayLotto.Temp_SupplementaryNumber2 = saturdayLotto.SupplementaryNumber2;

                    results1.Sort();

                    saturdayLotto.SupplementaryNumber1 = results1[0].ToString();
                    saturdayLotto.SupplementaryNumber2 = results1[1].ToString();
                }
                else
                {
                    // Restore branch for both groups, using the Temp_ values saved by the last
                    // sort.
                    saturdayLotto.WinningNumber1 = saturdayLotto.Temp_WinningNumber1;
                    saturdayLotto.WinningNumber2 = saturdayLotto.Temp_WinningNumber2;
                    saturdayLotto.WinningNumber3 = saturdayLotto.Temp_WinningNumber3;
                    saturdayLotto.WinningNumber4 = saturdayLotto.Temp_WinningNumber4;
                    saturdayLotto.WinningNumber5 = saturdayLotto.Temp_WinningNumber5;
                    saturdayLotto.WinningNumber6 = saturdayLotto.Temp_WinningNumber6;

                    saturdayLotto.SupplementaryNumber1 = saturdayLotto.Temp_SupplementaryNumber1;
                    saturdayLotto.SupplementaryNumber2 = saturdayLotto.Temp_SupplementaryNumber2;
                }

                // Change notification under the name "SaturdayLotto".
                OnPropertyChanged(nameof(SaturdayLotto));
            }

            // MondayLotto block: the same shape as SaturdayLotto, with six main and two
            // supplementary numbers.
            if (lotteryGameData is MondayLotto mondayLotto)
            {
                mondayLotto.Sorted = !mondayLotto.Sorted;

                if (mondayLotto.Sorted)
                {
                    List<int> results =
                     [
                         int.Parse(mondayLotto.WinningNumber1),
                         int.Parse(mondayLotto.WinningNumber2),
                         int.Parse(mondayLotto.WinningNumber3),
                         int.Parse(mondayLotto.WinningNumber4),
                         int.Parse(mondayLotto.WinningNumber5),
                         int.Parse(mondayLotto.WinningNumber6)
                     ];

                    mondayLotto.Temp_WinningNumber1 = mondayLotto.WinningNumber1;
                    mondayLotto.Temp_WinningNumber2 = mondayLotto.WinningNumber2;
                    mondayLotto.Temp_WinningNumber3 = mondayLotto.WinningNumber3;
                    mondayLotto.Temp_WinningNumber4 = mondayLotto.WinningNumber4;
                    mondayLotto.Temp_WinningNumber5 = mondayLotto.WinningNumber5;
                    mondayLotto.Temp_WinningNumber6 = mondayLotto.WinningNumber6;

                    // The list is sorted, not the fields, so the Temp_ copies above still hold the
                    // draw order until the write-back.
                    results.Sort();

                    mondayLotto.WinningNumber1 = results[0].ToString();
                    mondayLotto.WinningNumber2 = results[1].ToString();
                    mondayLotto.WinningNumber3 = results[2].ToString();
                    mondayLotto.WinningNumber4 = results[3].ToString();
                    mondayLotto.WinningNumber5 = results[4].ToString();
                    mondayLotto.WinningNumber6 = results[5].ToString();

                    List<int> results1 =
                            [
                                int.Parse(mondayLotto.SupplementaryNumber1),
                                int.Parse(mondayLotto.SupplementaryNumber2)
                            ];

                    // Supplementaries are saved before their own sort, just as the main numbers
                    // are.
                    mondayLotto.Temp_SupplementaryNumber1 = mondayLotto.SupplementaryNumber1;
                    mondayLotto.Temp_SupplementaryNumber2 = mondayLotto.SupplementaryNumber2;

                    results1.Sort();

                    mondayLotto.SupplementaryNumber1 = results1[0].ToString();
                    mondayLotto.SupplementaryNumber2 = results1[1].ToString();
                }
                else
                {
                    // Restores the draw order saved by the previous sort of this object.
                    mondayLotto.WinningNumber1 = mondayLotto.Temp_WinningNumber1;
                    mondayLotto.WinningNumber2 = mondayLotto.Temp_WinningNumber2;
                    mondayLotto.WinningNumber3 = mondayLotto.Temp_WinningNumber3;
                    mondayLotto.WinningNumber4 = mondayLotto.Temp_WinningNumber4;
                    mondayLotto.WinningNumber5 = mondayLotto.Temp_WinningNumber5;
                    mondayLotto.WinningNumber6 = mondayLotto.Temp_WinningNumber6;

                    mondayLotto.SupplementaryNumber1 = mondayLotto.Temp_SupplementaryNumber1;
                    mondayLotto.SupplementaryNumber2 = mondayLotto.Temp_SupplementaryNumber2;
                }

                OnPropertyChanged(nameof(MondayLotto));
            }

            // WednesdayLotto block: six main and two supplementary numbers, handled in the same
            // steps as MondayLotto.
            if (lotteryGameData is WednesdayLotto wednesdayLotto)
            {
                wednesdayLotto.Sorted = !wednesdayLotto.Sorted;

                if (wednesdayLotto.Sorted)
                {
                    List<int> results =
                        [
                            int.Parse(wednesdayLotto.WinningNumber1),
                            int.Parse(wednesdayLotto.WinningNumber2),
                            int.Parse(wednesdayLotto.WinningNumber3),
                            int.Parse(wednesdayLotto.WinningNumber4),
                            int.Parse(wednesdayLotto.WinningNumber5),
                            int.Parse(wednesdayLotto.WinningNumber6)
                        ];

                    wednesdayLotto.Temp_WinningNumber1 = wednesdayLotto.WinningNumber1;
                    wednesdayLotto.Temp_WinningNumber2 = wednesdayLotto.WinningNumber2;
                    wednesdayLotto.Temp_WinningNumber3 = wednesdayLotto.WinningNumber3;
                    wednesdayLotto.Temp_WinningNumber4 = wednesdayLotto.WinningNumber4;
                    wednesdayLotto.Temp_WinningNumber5 = wednesdayLotto.WinningNumber5;
                    wednesdayLotto.Temp_WinningNumber6 = wednesdayLotto.WinningNumber6;

                    // Compared as numbers: 9 sorts before 10 here, whereas sorting the strings
                    // would put "10" first.
                    results.Sort();

                    wednesdayLotto.WinningNumber1 = results[0].ToString();
                    wednesdayLotto.WinningNumber2 = results[1].ToString();
                    wednesdayLotto.WinningNumber3 = results[2].ToString();
                    wednesdayLotto.WinningNumber4 = results[3].ToString();
                    wednesdayLotto.WinningNumber5 = results[4].ToString();
                    wednesdayLotto.WinningNumber6 = results[5].ToString();

                    List<int> results1 =
                        [
                            int.Parse(wednesdayLotto.SupplementaryNumber1),
                            int.Parse(wednesdayLotto.SupplementaryNumber2)
                        ];

                    wednesdayLotto.Temp_SupplementaryNumber1 = wednesdayLotto.SupplementaryNumber1;
                    wednesdayLotto.Temp_SupplementaryNumber2 = wednesdayLotto.SupplementaryNumber2;

                    // The two supplementaries sort separately from the six main numbers.
                    results1.Sort();

                    wednesdayLotto.SupplementaryNumber1 = results1[0].ToString();
                    wednesdayLotto.SupplementaryNumber2 = results1[1].ToString();
                }
                else
                {
                    // Restore branch; it needs the Temp_ values from an earlier sort of the same
                    // object.
                    wednesdayLotto.WinningNumber1 = wednesdayLotto.Temp_WinningNumber1;
                    wednesdayLotto.WinningNumber2 = wednesdayLotto.Temp_WinningNumber2;
                    wednesdayLotto.WinningNumber3 = wednesdayLotto.Temp_WinningNumber3;
                    wednesdayLotto.WinningNumber4 = wednesdayLotto.Temp_WinningNumber4;
                    wednesdayLotto.WinningNumber5 = wednesdayLotto.Temp_WinningNumber5;
                    wednesdayLotto.WinningNumber6 = wednesdayLotto.Temp_WinningNumber6;

                    wednesdayLotto.SupplementaryNumber1 = wednesdayLotto.Temp_SupplementaryNumber1;
                    wednesdayLotto.SupplementaryNumber2 = wednesdayLotto.Temp_SupplementaryNumber2;
                }

                OnPropertyChanged(nameof(WednesdayLotto));
            }

            // MillionaireMedley block: six main and two supplementary numbers, the same steps as
            // the two blocks above.
            if (lotteryGameData is MillionaireMedley millionaireMedley)
            {
                millionaireMedley.Sorted = !millionaireMedley.Sorted;

                if (millionaireMedley.Sorted)
                {
                    List<int> results =
                        [
                            int.Parse(millionaireMedley.WinningNumber1),
                            int.Parse(millionaireMedley.WinningNumber2),
                            int.Parse(millionaireMedley.WinningNumber3),
                            int.Parse(millionaireMedley.WinningNumber4),
                            int.Parse(millionaireMedley.WinningNumber5),
                            int.Parse(millionaireMedley.WinningNumber6)
                        ];

                    millionaireMedley.Temp_WinningNumber1 = millionaireMedley.WinningNumber1;
                    millionaireMedley.Temp_WinningNumber2 = millionaireMedley.WinningNumber2;
                    millionaireMedley.Temp_WinningNumber3 = millionaireMedley.WinningNumber3;
                    millionaireMedley.Temp_WinningNumber4 = millionaireMedley.WinningNumber4;
                    millionaireMedley.Temp_WinningNumber5 = millionaireMedley.WinningNumber5;
                    millionaireMedley.Temp_WinningNumber6 = millionaireMedley.WinningNumber6;

                    // Example: 45, 1, 22, 8, 36, 13 becomes 1, 8, 13, 22, 36, 45.
                    results.Sort();

                    millionaireMedley.WinningNumber1 = results[0].ToString();
                    millionaireMedley.WinningNumber2 = results[1].ToString();
                    millionaireMedley.WinningNumber3 = results[2].ToString();
                    millionaireMedley.WinningNumber4 = results[3].ToString();
                    millionaireMedley.WinningNumber5 = results[4].ToString();
                    millionaireMedley.WinningNumber6 = results[5].ToString();

                    List<int> results1 =
                        [
                            int.Parse(millionaireMedley.SupplementaryNumber1),
                            int.Parse(millionaireMedley.SupplementaryNumber2)
                        ];

                    // Supplementaries are saved before their sort so that the restore branch can
                    // put them back.
                    millionaireMedley.Temp_SupplementaryNumber1 = millionaireMedley.SupplementaryNumber1;
                    millionaireMedley.Temp_SupplementaryNumber2 = millionaireMedley.SupplementaryNumber2;

                    results1.Sort();

                    millionaireMedley.SupplementaryNumber1 = results1[0].ToString();
                    millionaireMedley.SupplementaryNumber2 = results1[1].ToString();
                }
                else
                {
                    // Copies the saved originals back for both groups.
                    millionaireMedley.WinningNumber1 = millionaireMedley.Temp_WinningNumber1;
                    millionaireMedley.WinningNumber2 = millionaireMedley.Temp_WinningNumber2;
                    millionaireMedley.WinningNumber3 = millionaireMedley.Temp_WinningNumber3;
                    millionaireMedley.WinningNumber4 = millionaireMedley.Temp_WinningNumber4;
                    millionaireMedley.WinningNumber5 = millionaireMedley.Temp_WinningNumber5;
                    millionaireMedley.WinningNumber6 = millionaireMedley.Temp_WinningNumber6;

                    millionaireMedley.SupplementaryNumber1 = millionaireMedley.Temp_SupplementaryNumber1;
                    millionaireMedley.SupplementaryNumber2 = millionaireMedley.Temp_SupplementaryNumber2;
                }

                OnPropertyChanged(nameof(MillionaireMedley));
            }

            // SetForLife block: seven main numbers and two supplementary numbers, each group
            // sorted separately.
            if (lotteryGameData is SetForLife setForLife)
            {
                setForLife.Sorted = !setForLife.Sorted;

                if (setForLife.Sorted)
                {
                    // All seven main values are parsed before any number field is written.
                    List<int> results =
                        [
                            int.Parse(setForLife.WinningNumber1),
                            int.Parse(setForLife.WinningNumber2),
                            int.Parse(setForLife.WinningNumber3),
                            int.Parse(setForLife.WinningNumber4),
                            int.Parse(setForLife.WinningNumber5),
                            int.Parse(setForLife.WinningNumber6),
                            int.Parse(setForLife.WinningNumber7)
                        ];

                    setForLife.Temp_WinningNumber1 = setForLife.WinningNumber1;
                    setForLife.Temp_WinningNumber2 = setForLife.WinningNumber2;
                    setForLife.Temp_WinningNumber3 = setForLife.WinningNumber3;
                    setForLife.Temp_WinningNumber4 = setForLife.WinningNumber4;
                    setForLife.Temp_WinningNumber5 = setForLife.WinningNumber5;
                    setForLife.Temp_WinningNumber6 = setForLife.WinningNumber6;
                    setForLife.Temp_WinningNumber7 = setForLife.WinningNumber7;

                    // Example: 1, 44, 20, 3, 15, 8, 27 becomes 1, 3, 8, 15, 20, 27, 44.
                    results.Sort();

                    setForLife.WinningNumber1 = results[0].ToString();
                    setForLife.WinningNumber2 = results[1].ToString();
                    setForLife.WinningNumber3 = results[2].ToString();
                    setForLife.WinningNumber4 = results[3].ToString();
                    setForLife.WinningNumber5 = results[4].ToString();
                    setForLife.WinningNumber6 = results[5].ToString();
                    setForLife.WinningNumber7 = results[6].ToString();

                    List<int> results1 =
                        [
                            int.Parse(setForLife.SupplementaryNumber1),
                            int.Parse(setForLife.SupplementaryNumber2)
                        ];

                    setForLife.Temp_SupplementaryNumber1 = setForLife.SupplementaryNumber1;
                    setForLife.Temp_SupplementaryNumber2 = setForLife.SupplementaryNumber2;

                    // The two supplementaries are ordered separately, for example 12 and 6 become
                    // 6 and 12.
                    results1.Sort();

                    setForLife.SupplementaryNumber1 = results1[0].ToString();
                    setForLife.SupplementaryNumber2 = results1[1].ToString();
                }
                else
                {
                    // Restores all nine numbers from the Temp_ fields filled by the previous sort.
                    setForLife.WinningNumber1 = setForLife.Temp_WinningNumber1;
                    setForLife.WinningNumber2 = setForLife.Temp_WinningNumber2;
                    setForLife.WinningNumber3 = setForLife.Temp_WinningNumber3;
                    setForLife.WinningNumber4 = setForLife.Temp_WinningNumber4;
                    setForLife.WinningNumber5 = setForLife.Temp_WinningNumber5;
                    setForLife.WinningNumber6 = setForLife.Temp_WinningNumber6;
                    setForLife.WinningNumber7 = setForLife.Temp_WinningNumber7;

                    setForLife.SupplementaryNumber1 = setForLife.Temp_SupplementaryNumber1;
                    setForLife.SupplementaryNumber2 = setForLife.Temp_SupplementaryNumber2;
                }

                // Change notification under the name "SetForLife".
                OnPropertyChanged(nameof(SetForLife));
            }
        }
        catch (Exception ex)
        {
            // Errors from parsing or from the popup are reported under this method's name rather
            // than escaping the command.
            await Util.HandleError(ex, nameof(SortWinningNumbers));
        }
        finally
        {
            // Closes the popup before clearing IsBusy, so no other busy-guarded command starts
            // while the popup is still closing.
            await Util.CloseLoadingPopup();
            IsBusy = false;
        }
    }
}
