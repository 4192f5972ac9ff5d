using System.Collections.Generic;

namespace AULottery.NET8.Common.Models
{
    /// <summary>
    /// Asks for the newest top_draw_count draws of each game named in Lottery_Companies, in lower
    /// case (e.g. "ozlotto").
    /// </summary>
    public class AU_Search_Query
    {
        public List<string> Lottery_Companies { get; set; }
        public int top_draw_count { get; set; }
    }
}
