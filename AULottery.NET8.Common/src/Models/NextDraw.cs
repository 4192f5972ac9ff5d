using System;

namespace AULottery.NET8.Common.Models
{
    /// <summary>
    /// The coming draw of one game. LotteryGame is the upper-case game id (e.g. "OZLOTTO"), the
    /// draw time is in UTC and PrizeAmount is display text such as "$15 Million".
    /// </summary>
    public class NextDraw
    {
        public string LotteryGame { get; set; }
        public int? NextDrawNumber { get; set; }
        public DateTime? NextDrawDateTimeUTC { get; set; }
        public string PrizeAmount { get; set; }
    }
}
