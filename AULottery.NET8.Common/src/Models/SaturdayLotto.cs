/*
 * Keeps one Saturday Lotto result. The winning and supplementary numbers are strings whose setters
 * compare with the stored value. When the values differ, the setter stores the new one and calls
 * the inherited OnPropertyChanged with the property name. The twelve division properties are
 * nullable auto-properties that store values without that call.
 */
namespace AULottery.NET8.Common.Models
{
    /// <summary>
    /// Saturday Lotto draw result: six winning numbers, two supplementary numbers and six prize
    /// divisions.
    /// </summary>
    public class SaturdayLotto : LottoBase
    {
        /// <summary>
        /// The six winning fields are null until set, and assigning null to a field that is still
        /// null makes no call.
        /// </summary>
        private string winningNumber1;
        private string winningNumber2;
        private string winningNumber3;
        private string winningNumber4;
        private string winningNumber5;
        private string winningNumber6;
        /// <summary>
        /// The supplementary fields follow the same rule under their own property names.
        /// </summary>
        private string supplementaryNumber1;
        private string supplementaryNumber2;
        /// <summary>
        /// Values stay as the text given, so " 9" and "9" are different, and switching between them
        /// notifies.
        /// </summary>
        public string WinningNumber1 { get => winningNumber1; set { if (winningNumber1 != value) { winningNumber1 = value; OnPropertyChanged("WinningNumber1"); } } }
        public string WinningNumber2 { get => winningNumber2; set { if (winningNumber2 != value) { winningNumber2 = value; OnPropertyChanged("WinningNumber2"); } } }
        public string WinningNumber3 { get => winningNumber3; set { if (winningNumber3 != value) { winningNumber3 = value; OnPropertyChanged("WinningNumber3"); } } }
        public string WinningNumber4 { get => winningNumber4; set { if (winningNumber4 != value) { winningNumber4 = value; OnPropertyChanged("WinningNumber4"); } } }
        public string WinningNumber5 { get => winningNumber5; set { if (winningNumber5 != value) { winningNumber5 = value; OnPropertyChanged("WinningNumber5"); } } }
        public string WinningNumber6 { get => winningNumber6; set { if (winningNumber6 != value) { winningNumber6 = value; OnPropertyChanged("WinningNumber6"); } } }
        public string SupplementaryNumber1 { get => supplementaryNumber1; set { if (supplementaryNumber1 != value) { supplementaryNumber1 = value; OnPropertyChanged("SupplementaryNumber1"); } } }
        public string SupplementaryNumber2 { get => supplementaryNumber2; set { if (supplementaryNumber2 != value) { supplementaryNumber2 = value; OnPropertyChanged("SupplementaryNumber2"); } } }

        /// <summary>
        /// Each division index n has a Division_n_Winners count and a Division_n_PrizeAmount, and
        /// both can be null when the figure was not set.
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
        public int? Division_6_Winners { get; set; }
        public decimal? Division_6_PrizeAmount { get; set; }
    }
}
