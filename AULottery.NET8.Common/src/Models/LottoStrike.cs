/*
 * Stores one Lotto Strike result. Each of the four number setters compares the incoming string
 * with its backing field. If they differ, it stores the value and passes its own property name to
 * the inherited OnPropertyChanged. The division fields have no such check.
 */
namespace AULottery.NET8.Common.Models
{
    /// <summary>
    /// Lotto Strike draw result: four winning numbers, no supplementary numbers and four prize
    /// divisions.
    /// </summary>
    public class LottoStrike : LottoBase
    {
        /// <summary>
        /// The comparison is by string value, so changing "3" to "03" raises a notification, while
        /// setting "3" again raises none.
        /// </summary>
        private string winningNumber1;
        private string winningNumber2;
        private string winningNumber3;
        private string winningNumber4;
        public string WinningNumber1 { get => winningNumber1; set { if (winningNumber1 != value) { winningNumber1 = value; OnPropertyChanged("WinningNumber1"); } } }
        public string WinningNumber2 { get => winningNumber2; set { if (winningNumber2 != value) { winningNumber2 = value; OnPropertyChanged("WinningNumber2"); } } }
        public string WinningNumber3 { get => winningNumber3; set { if (winningNumber3 != value) { winningNumber3 = value; OnPropertyChanged("WinningNumber3"); } } }
        public string WinningNumber4 { get => winningNumber4; set { if (winningNumber4 != value) { winningNumber4 = value; OnPropertyChanged("WinningNumber4"); } } }

        /// <summary>
        /// Assigning these nullable counts and prizes never calls OnPropertyChanged.
        /// </summary>
        public int? Division_1_Winners { get; set; }
        public decimal? Division_1_PrizeAmount { get; set; }
        public int? Division_2_Winners { get; set; }
        public decimal? Division_2_PrizeAmount { get; set; }
        public int? Division_3_Winners { get; set; }
        public decimal? Division_3_PrizeAmount { get; set; }
        public int? Division_4_Winners { get; set; }
        public decimal? Division_4_PrizeAmount { get; set; }
    }
}
