/*
 * Picks red or black for one prize entry from the bound value and a "gameType,count" parameter.
 * For "5d" the value's text is searched for an ordinal. Other game types cast the value to
 * LotteryWinningInformation and pick a rule from its Prize text. Top prizes are red outright, and
 * bonus prizes need equal entered and drawn golden numbers. Partial prizes compare a prefix or a
 * later slice of Number with WinningNumber, then gate on count: a prefix of n characters is red
 * for count below n+1, and a slice starting at index s is red for count above s. Unresolved cases,
 * "supreme" and exceptions yield null.
 */
using System.Globalization;
using AULottery.NET8.Common.Models;
using Colors = Microsoft.Maui.Graphics.Colors;

namespace AuLottery.Maui.Converter
{
    public class PrizeNumberColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            // Every failure inside ends in the catch and yields null. That includes a missing or
            // non-numeric count, a null parameter, a value of another type, a null Prize, and a
            // Number or WinningNumber too short for a Substring.
            try
            {
                // tmpReturn is the raw bound value; each branch reads it either as text or as
                // LotteryWinningInformation.
                var tmpReturn = value;
                // The parameter needs at least two comma-separated parts. "6d,3" gives game type
                // "6d" and count 3, and any parts after the second are ignored.
                var tmpSplit = parameter.ToString().Split(',');
                var tmpGameType = tmpSplit[0];
                // count feeds the threshold of every gated rule below. int.Parse accepts
                // surrounding spaces, so "6d, 3" still works, but it throws on blank or
                // non-numeric text.
                var tmpInputCount = int.Parse(tmpSplit[1]);
                

                // Game-type matching is exact and case-sensitive, so "5D" falls through every
                // branch to the final null.
                if (tmpGameType == "5d")
                {
                    // The 5d rules read the value only through ToString, so it may be a plain
                    // string. Matching is case-insensitive and the first hit wins, so any text
                    // containing "1st", "2nd" or "3rd" is red whatever the count.
                    if (tmpReturn.ToString().ToLower().Contains("1st"))
                    {
                        return Colors.Red;
                    }
                    if (tmpReturn.ToString().ToLower().Contains("2nd"))
                    {
                        return Colors.Red;
                    }
                    if (tmpReturn.ToString().ToLower().Contains("3rd"))
                    {
                        return Colors.Red;
                    }
                    // Lower ordinals are gated by count: "4th" needs count above 1, "5th" above 2
                    // and "6th" above 3. When a gate fails, the later Contains checks still run
                    // before the Black default, so "5th" with count 2 gives Black.
                    if (tmpReturn.ToString().ToLower().Contains("4th"))
                    {
                        if (tmpInputCount > 1)
                            return Colors.Red;
                    }
                    if (tmpReturn.ToString().ToLower().Contains("5th"))
                    {
                        if (tmpInputCount > 2)
                            return Colors.Red;
                    }
                    if (tmpReturn.ToString().ToLower().Contains("6th"))
                    {
                        if (tmpInputCount > 3)
                            return Colors.Red;
                    }
                    // Unlike the other game types, 5d never yields null for unmatched text;
                    // whatever is left is black.
                    return Colors.Black;
                }
                else if (tmpGameType == "6d")
                {
                    // The cast throws InvalidCastException if the value is not a
                    // LotteryWinningInformation, and the catch turns that into null.
                    var tmpLotteryWinningInformation = new LotteryWinningInformation();
                    tmpLotteryWinningInformation = (LotteryWinningInformation)tmpReturn;
                    // Prize is matched by Contains on its lowercased text, so a label such as "1st
                    // Prize" qualifies. Number and WinningNumber are only sliced, never parsed.
                    if (tmpLotteryWinningInformation.Prize.ToLower().Contains("1st"))
                    { return Colors.Red; }
                    // From here 2nd, 3rd, 4th and 5th form an else-if chain, so only the first
                    // ordinal found in Prize is tried; a 1st has already returned.
                    if (tmpLotteryWinningInformation.Prize.ToLower().Contains("2nd"))
                    {
                        // The prefix test comes first and returns either way: if the first five
                        // characters match but count is 6 or more, the result is Black and the
                        // slice test is not tried. For example, "123456" against "123450" with
                        // count 4 gives Red.
                        if (tmpLotteryWinningInformation.Number.Substring(0, 5) == tmpLotteryWinningInformation.WinningNumber.Substring(0, 5))
                        {
                            if (tmpInputCount < 6)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                        // Reached only when the prefixes differ. Substring(1, 5) compares
                        // characters 1 to 5, and red needs count above 1, so "023456" against
                        // "123456" with count 1 gives Black.
                        if (tmpLotteryWinningInformation.Number.Substring(1, 5) == tmpLotteryWinningInformation.WinningNumber.Substring(1, 5))
                        {
                            if (tmpInputCount > 1)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                    }
                    else if (tmpLotteryWinningInformation.Prize.ToLower().Contains("3rd"))
                    {
                        // 3rd uses four characters: the first four with count below 5, else
                        // characters 2 to 5 with count above 2. As with 2nd, when neither slice
                        // matches the chain ends and the method returns null, not Black.
                        if (tmpLotteryWinningInformation.Number.Substring(0, 4) == tmpLotteryWinningInformation.WinningNumber.Substring(0, 4))
                        {
                            if (tmpInputCount < 5)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                        if (tmpLotteryWinningInformation.Number.Substring(2, 4) == tmpLotteryWinningInformation.WinningNumber.Substring(2, 4))
                        {
                            if (tmpInputCount > 2)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                    }
                    else if (tmpLotteryWinningInformation.Prize.ToLower().Contains("4th"))
                    {
                        // 4th uses three characters: the first three with count below 4, else
                        // characters 3 to 5 with count above 3. For example, "123999" against
                        // "123000" gives Red with count 2 and Black with count 5.
                        if (tmpLotteryWinningInformation.Number.Substring(0, 3) == tmpLotteryWinningInformation.WinningNumber.Substring(0, 3))
                        {
                            if (tmpInputCount < 4)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                        if (tmpLotteryWinningInformation.Number.Substring(3, 3) == tmpLotteryWinningInformation.WinningNumber.Substring(3, 3))
                        {
                            if (tmpInputCount > 3)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                    }
                    else if (tmpLotteryWinningInformation.Prize.ToLower().Contains("5th"))
                    {
                        // 5th uses two characters: the first two with count below 3, else
                        // characters 4 and 5 with count above 4.
                        if (tmpLotteryWinningInformation.Number.Substring(0, 2) == tmpLotteryWinningInformation.WinningNumber.Substring(0, 2))
                        {
                            if (tmpInputCount < 3)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                        if (tmpLotteryWinningInformation.Number.Substring(4, 2) == tmpLotteryWinningInformation.WinningNumber.Substring(4, 2))
                        {
                            if (tmpInputCount > 4)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                    }
                }
                else if (tmpGameType == "supreme")
                {
                    // The supreme type gets no color from this converter.
                    return null;
                }
                else if (tmpGameType == "magnum_gold")
                {
                    // Same cast as the 6d branch; a value of another type ends in null through the
                    // catch.
                    var tmpLotteryWinningInformation = new LotteryWinningInformation();
                    tmpLotteryWinningInformation = (LotteryWinningInformation)tmpReturn;
                    // Each rule accepts either a digit or a localized AppResources label in Prize,
                    // checked from 1 up to 7. The first Contains hit wins, so a Prize containing
                    // "1" is red even if it also holds a higher digit.
                    if (tmpLotteryWinningInformation.Prize.ToLower().Contains("1") || tmpLotteryWinningInformation.Prize.ToLower().Contains(Resources.Languages.AppResources.Prize_Jackpot_1st))
                        return Colors.Red;
                    // Prize 2 uses the same five-character prefix and index-1 slice as the 6d 2nd
                    // prize, with the same count gates.
                    if (tmpLotteryWinningInformation.Prize.ToLower().Contains("2") || tmpLotteryWinningInformation.Prize.ToLower().Contains(Resources.Languages.AppResources.Prize_Jackpot_2nd))
                    {
                        if (tmpLotteryWinningInformation.Number.Substring(0, 5) == tmpLotteryWinningInformation.WinningNumber.Substring(0, 5))
                        {
                            if (tmpInputCount < 6)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                        if (tmpLotteryWinningInformation.Number.Substring(1, 5) == tmpLotteryWinningInformation.WinningNumber.Substring(1, 5))
                        {
                            if (tmpInputCount > 1)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                    }
                    else if (tmpLotteryWinningInformation.Prize.ToLower().Contains("3") || tmpLotteryWinningInformation.Prize.ToLower().Contains(Resources.Languages.AppResources.Group3))
                        return Colors.Red;
                    else if (tmpLotteryWinningInformation.Prize.ToLower().Contains("4") || tmpLotteryWinningInformation.Prize.ToLower().Contains(Resources.Languages.AppResources.Group4))
                    {
                        // Prize 3 (the digit or the Group3 label) is red with no number check.
                        // Prize 4, handled here, repeats the prize 2 rule on five characters.
                        if (tmpLotteryWinningInformation.Number.Substring(0, 5) == tmpLotteryWinningInformation.WinningNumber.Substring(0, 5))
                        {
                            if (tmpInputCount < 6)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                        if (tmpLotteryWinningInformation.Number.Substring(1, 5) == tmpLotteryWinningInformation.WinningNumber.Substring(1, 5))
                        {
                            if (tmpInputCount > 1)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                    }
                    else if (tmpLotteryWinningInformation.Prize.ToLower().Contains("5") || tmpLotteryWinningInformation.Prize.ToLower().Contains(Resources.Languages.AppResources.Group5))
                    {
                        // Prize 5 uses four characters: the first four with count below 5, else
                        // characters 2 to 5 with count above 2.
                        if (tmpLotteryWinningInformation.Number.Substring(0, 4) == tmpLotteryWinningInformation.WinningNumber.Substring(0, 4))
                        {
                            if (tmpInputCount < 5)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                        if (tmpLotteryWinningInformation.Number.Substring(2, 4) == tmpLotteryWinningInformation.WinningNumber.Substring(2, 4))
                        {
                            if (tmpInputCount > 2)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                    }
                    else if (tmpLotteryWinningInformation.Prize.ToLower().Contains("6") || tmpLotteryWinningInformation.Prize.ToLower().Contains(Resources.Languages.AppResources.Group6))
                    {
                        // Prize 6 uses three characters: the first three with count below 4, else
                        // characters 3 to 5 with count above 3.
                        if (tmpLotteryWinningInformation.Number.Substring(0, 3) == tmpLotteryWinningInformation.WinningNumber.Substring(0, 3))
                        {
                            if (tmpInputCount < 4)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                        if (tmpLotteryWinningInformation.Number.Substring(3, 3) == tmpLotteryWinningInformation.WinningNumber.Substring(3, 3))
                        {
                            if (tmpInputCount > 3)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                    }
                    else if (tmpLotteryWinningInformation.Prize.ToLower().Contains("7") || tmpLotteryWinningInformation.Prize.ToLower().Contains(Resources.Languages.AppResources.Group7))
                    {
                        // Prize 7 tries three two-character slices in order: the first two, then
                        // characters 2 and 3, then characters 4 and 5. The first equal slice
                        // decides the color.
                        if (tmpLotteryWinningInformation.Number.Substring(0, 2) == tmpLotteryWinningInformation.WinningNumber.Substring(0, 2))
                        {
                            if (tmpInputCount < 3)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                        if (tmpLotteryWinningInformation.Number.Substring(2, 2) == tmpLotteryWinningInformation.WinningNumber.Substring(2, 2))
                        {
                            // This middle slice is the one gate with both bounds: it is red only
                            // for count 3 or 4, so count 5 reaching here gives Black.
                            if (tmpInputCount > 2 && tmpInputCount < 5)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                        // Reached only when neither earlier pair matches; red needs count above 4.
                        if (tmpLotteryWinningInformation.Number.Substring(4, 2) == tmpLotteryWinningInformation.WinningNumber.Substring(4, 2))
                        {
                            if (tmpInputCount > 4)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                    }
                }
                else if (tmpGameType == "magnum_gold_golden_number")
                {
                    var tmpLotteryWinningInformation = new LotteryWinningInformation();
                    tmpLotteryWinningInformation = (LotteryWinningInformation)tmpReturn;
                    // Any Prize text containing "1" or "2" is red and everything else is black,
                    // with no number comparison and no count gate.
                    if (tmpLotteryWinningInformation.Prize.ToLower().Contains("1") || tmpLotteryWinningInformation.Prize.ToLower().Contains("2"))
                        return Colors.Red;
                    else
                        return Colors.Black;
                }

                else if (tmpGameType == "sabah88_lotto6")
                {
                    // The Sabah rules compare the whole lowercased Prize with lowercased localized
                    // labels, so a match depends on the current resource language and on exact
                    // equality, not on a substring.
                    var tmpLotteryWinningInformation = new LotteryWinningInformation();
                    tmpLotteryWinningInformation = (LotteryWinningInformation)tmpReturn;
                    // Prizes First through Tenth are red outright, with no number check.
                    if (tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.FirstPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.SecondPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.ThirdPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.ForthPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.FifthPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.SixthPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.SeventhPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.EightPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.NinthPrize.ToLower()

                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.TenthPrize.ToLower()
                        )
                    {
                        return Colors.Red;
                    }

                    else if (tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.ElevenPrize.ToLower())
                    {
                        // The eleventh prize compares four characters: the first four with count
                        // below 5, else characters 1 to 4 with count above 1.
                        if (tmpLotteryWinningInformation.Number.Substring(0, 4) == tmpLotteryWinningInformation.WinningNumber.Substring(0, 4))
                        {
                            if (tmpInputCount < 5)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                        if (tmpLotteryWinningInformation.Number.Substring(1, 4) == tmpLotteryWinningInformation.WinningNumber.Substring(1, 4))
                        {
                            if (tmpInputCount > 1)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                    }
                    else if (tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.TwelvePrize.ToLower())
                    {
                        // Twelfth: the first three characters with count below 4, else characters
                        // 2 to 4 with count above 2.
                        if (tmpLotteryWinningInformation.Number.Substring(0, 3) == tmpLotteryWinningInformation.WinningNumber.Substring(0, 3))
                        {
                            if (tmpInputCount < 4)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                        if (tmpLotteryWinningInformation.Number.Substring(2, 3) == tmpLotteryWinningInformation.WinningNumber.Substring(2, 3))
                        {
                            if (tmpInputCount > 2)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                    }
                    else if (tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.ThirteenPrize.ToLower())
                    {
                        // Thirteenth: the first two characters with count below 3, else characters
                        // 3 and 4 with count above 3. Other labels and unmatched slices fall to
                        // the final null.
                        if (tmpLotteryWinningInformation.Number.Substring(0, 2) == tmpLotteryWinningInformation.WinningNumber.Substring(0, 2))
                        {
                            if (tmpInputCount < 3)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                        if (tmpLotteryWinningInformation.Number.Substring(3, 2) == tmpLotteryWinningInformation.WinningNumber.Substring(3, 2))
                        {
                            if (tmpInputCount > 3)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                    }
                }
                else if (tmpGameType == "sabah88_lotto6_bonus")
                {
                    // Bonus rows for lotto6 check only the odd-numbered labels First, Third,
                    // Fifth, Seventh and Ninth; every other Prize is black.
                    var tmpLotteryWinningInformation = new LotteryWinningInformation();
                    tmpLotteryWinningInformation = (LotteryWinningInformation)tmpReturn;
                    if (tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.FirstPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.ThirdPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.FifthPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.SeventhPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.NinthPrize.ToLower()
                        )
                    {
                        // No slicing or count here: the row is red exactly when the entered golden
                        // number equals the drawn one by ==.
                        if (tmpLotteryWinningInformation.Input_Golden_Number == tmpLotteryWinningInformation.GoldenNumber)
                            return Colors.Red;
                        else
                            return Colors.Black;
                    }
                    else
                        return Colors.Black;
                }
                else if (tmpGameType == "sabah88_lotto5")
                {
                    // Same whole-label matching as lotto6, with more outright prizes: First
                    // through Sixteenth are red.
                    var tmpLotteryWinningInformation = new LotteryWinningInformation();
                    tmpLotteryWinningInformation = (LotteryWinningInformation)tmpReturn;
                    if (tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.FirstPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.SecondPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.ThirdPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.ForthPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.FifthPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.SixthPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.SeventhPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.EightPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.NinthPrize.ToLower()

                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.TenthPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.ElevenPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.TwelvePrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.ThirteenPrize.ToLower()

                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.FourteenthPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.FifteenthPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.SixteenthPrize.ToLower()
                        )
                    {
                        return Colors.Red;
                    }
                    else if (tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.SeventeenthPrize.ToLower())
                    {
                        // Seventeenth compares three characters: the first three with count below
                        // 4, else characters 1 to 3 with count above 1.
                        if (tmpLotteryWinningInformation.Number.Substring(0, 3) == tmpLotteryWinningInformation.WinningNumber.Substring(0, 3))
                        {
                            if (tmpInputCount < 4)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                        if (tmpLotteryWinningInformation.Number.Substring(1, 3) == tmpLotteryWinningInformation.WinningNumber.Substring(1, 3))
                        {
                            if (tmpInputCount > 1)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                    }
                    else if (tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.EighteenthPrize.ToLower())
                    {
                        // Eighteenth: the first two characters with count below 3, else characters
                        // 2 and 3 with count above 2. An unmatched pair falls to the final null.
                        if (tmpLotteryWinningInformation.Number.Substring(0, 2) == tmpLotteryWinningInformation.WinningNumber.Substring(0, 2))
                        {
                            if (tmpInputCount < 3)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                        if (tmpLotteryWinningInformation.Number.Substring(2, 2) == tmpLotteryWinningInformation.WinningNumber.Substring(2, 2))
                        {
                            if (tmpInputCount > 2)
                            {
                                return Colors.Red;
                            }
                            else
                                return Colors.Black;
                        }
                    }
                }
                else if (tmpGameType == "sabah88_lotto5_bonus")
                {
                    // The lotto5 bonus adds Eleventh, Thirteenth and Fifteenth to the odd labels
                    // of the lotto6 bonus. The golden-number rule is the same, and other labels
                    // are black.
                    var tmpLotteryWinningInformation = new LotteryWinningInformation();
                    tmpLotteryWinningInformation = (LotteryWinningInformation)tmpReturn;
                    if (tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.FirstPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.ThirdPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.FifthPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.SeventhPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.NinthPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.ElevenPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.ThirteenPrize.ToLower()
                        || tmpLotteryWinningInformation.Prize.ToLower() == Resources.Languages.AppResources.FifteenthPrize.ToLower()

                        )
                    {
                        if (tmpLotteryWinningInformation.Input_Golden_Number == tmpLotteryWinningInformation.GoldenNumber)
                            return Colors.Red;
                        else
                            return Colors.Black;
                    }
                    else
                        return Colors.Black;
                }
                // Reached for an unknown game type and for any gated prize whose slices both
                // differ, so callers get null rather than Black in those cases.
                return null;
            }
            catch (Exception)
            {
                // Unlike NextDrawConverter, this catch does not log the exception.
                return null;
            }
        }
        /// <summary>
        /// ConvertBack returns null without converting.
        /// </summary>
        public object ConvertBack(object value,
            Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

    }
}
