namespace AuLottery.Maui.Helper.LotteryMappingHelper
{
    /// <summary>
    /// The games of each region of the first-launch picker, in the order the main page shows
    /// their tabs. Oz Lotto, Powerball and Set for Life are played in every region; the Saturday
    /// draw and the weekday draws go by a different name in each.
    /// </summary>
    public static class LotteryInitializer
    {
        private static readonly Dictionary<string, string[]> RegionLotteries = new()
        {
            { "New South Wales & ACT", new[] { "OZLOTTO", "POWERBALL", "SETFORLIFE", "SATURDAYLOTTO", "WEEKDAYWINDFALL", "LOTTOSTRIKE", "MONDAYLOTTO", "WEDNESDAYLOTTO" } },
            { "Northern Territory", new[] { "OZLOTTO", "POWERBALL", "SETFORLIFE", "TATTSLOTTO", "WEEKDAYWINDFALL", "SUPER66", "CASH3", "MONDAYLOTTO", "WEDNESDAYLOTTO" } },
            { "Queensland", new[] { "OZLOTTO", "POWERBALL", "SETFORLIFE", "SATURDAYGOLDLOTTO", "MILLIONAIREMEDLEY", "SUPER66", "MONDAYLOTTO", "WEDNESDAYLOTTO" } },
            { "South Australia", new[] { "OZLOTTO", "POWERBALL", "SETFORLIFE", "SATURDAYXLOTTO", "WEEKDAYWINDFALL", "SUPER66", "MONDAYLOTTO", "WEDNESDAYLOTTO" } },
            { "Tasmania", new[] { "OZLOTTO", "POWERBALL", "SETFORLIFE", "TATTSLOTTO", "WEEKDAYWINDFALL", "SUPER66", "CASH3", "MONDAYLOTTO", "WEDNESDAYLOTTO" } },
            { "Victoria", new[] { "OZLOTTO", "POWERBALL", "SETFORLIFE", "TATTSLOTTO", "WEEKDAYWINDFALL", "SUPER66", "CASH3", "MONDAYLOTTO", "WEDNESDAYLOTTO" } },
            { "Western Australia", new[] { "OZLOTTO", "POWERBALL", "SETFORLIFE", "SATURDAYLOTTO", "WEEKDAYWINDFALL", "SUPER66", "MONDAYLOTTO", "WEDNESDAYLOTTO" } },
        };

        /// <summary>
        /// A new list on every call, empty for a region that is not known.
        /// </summary>
        public static List<RegionLottery> GetLotteriesByRegion(string region)
        {
            if (region == null || !RegionLotteries.TryGetValue(region, out var ids))
            {
                return new List<RegionLottery>();
            }
            return ids.Select(id => new RegionLottery { Id = id }).ToList();
        }

        /// <summary>
        /// The game name is matched without regard to case, so "SaturdayXLotto" finds
        /// "SATURDAYXLOTTO".
        /// </summary>
        public static bool LotteryExistInTheRegion(string region, string lotteryGame)
        {
            return GetLotteriesByRegion(region).Any(x => string.Equals(x.Id, lotteryGame, StringComparison.OrdinalIgnoreCase));
        }
    }
}
