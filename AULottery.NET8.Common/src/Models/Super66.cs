/*
 * Holds one draw result for a game with six winning numbers and five prize divisions, built on
 * LottoBase, with no supplementary numbers. Each winning number is a string whose setter calls
 * OnPropertyChanged with its own property name, and only when the value actually changes.
 */
namespace AULottery.NET8.Common.Models
{
    public class Super66 : LottoBase
    {
        private string winningNumber1;
        private string winningNumber2;
        private string winningNumber3;
        private string winningNumber4;
        private string winningNumber5;
        private string winningNumber6;
        /// <summary>
        /// Property names are passed as literal strings, so renaming a property without updating
        /// its literal leaves listeners watching the old name.
        /// </summary>
        public string WinningNumber1 { get => winningNumber1; set { if (winningNumber1 != value) { winningNumber1 = value; OnPropertyChanged("WinningNumber1"); } } }
        public string WinningNumber2 { get => winningNumber2; set { if (winningNumber2 != value) { winningNumber2 = value; OnPropertyChanged("WinningNumber2"); } } }
        public string WinningNumber3 { get => winningNumber3; set { if (winningNumber3 != value) { winningNumber3 = value; OnPropertyChanged("WinningNumber3"); } } }
        public string WinningNumber4 { get => winningNumber4; set { if (winningNumber4 != value) { winningNumber4 = value; OnPropertyChanged("WinningNumber4"); } } }
        public string WinningNumber5 { get => winningNumber5; set { if (winningNumber5 != value) { winningNumber5 = value; OnPropertyChanged("WinningNumber5"); } } }
        public string WinningNumber6 { get => winningNumber6; set { if (winningNumber6 != value) { winningNumber6 = value; OnPropertyChanged("WinningNumber6"); } } }

        /// <summary>
        /// Division figures are plain nullable auto-properties, so null can mean no figure, and
        /// setting them raises no change notification.
        /// </summary>
        public int? Division_1_Winners { get; set; }
        public decimal? Division_1_PrizeAmount { get; set; }
        public int? Division_2_Winners { get; set; }
        public decimal? Division_2_PrizeAmount { get; set; }
        public int? Division_3_Winners { get; set; }
        public decimal? Division_3_PrizeAmount { get; set; }
        public int? Division_4_Winners { get; set; }
        public decimal? Division_4_PrizeAmount { get; set; }
        public int? Division_5_Winners { get; set; }
        public decimal? Division_5_PrizeAmount { get; set; }
    }
}
