/*
 * Aggregates draw records for every game into one object, with one typed list per game plus a list
 * of upcoming draws. Each list starts empty rather than null, and the class offers change
 * notification for data binding.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace AULottery.NET8.Common.Models
{
    public class ALL_LOTTERIES : INotifyPropertyChanged
    {
        #region "INotifyPropertyChanged Members"

        /// <summary>
        /// Raised only through OnPropertyChanged, and the auto-property setters below never call
        /// it, so replacing a whole list sends no notification.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string? name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #endregion "INotifyPropertyChanged Members"

        #region "Properties"

        /// <summary>
        /// The initializers let a fresh instance be iterated or appended to without null checks,
        /// but a setter can still assign null later.
        /// </summary>
        public List<OzLotto> OZLOTTO { get; set; } = new List<OzLotto>();
        public List<PowerBall> POWERBALL { get; set; } = new List<PowerBall>();
        public List<SaturdayLotto> SATURDAYLOTTO { get; set; } = new List<SaturdayLotto>();
        public List<MondayLotto> MONDAYLOTTO { get; set; } = new List<MondayLotto>();
        public List<WednesdayLotto> WEDNESDAYLOTTO { get; set; } = new List<WednesdayLotto>();
        public List<SetForLife> SETFORLIFE { get; set; } = new List<SetForLife>();
        public List<Cash3> CASH3 { get; set; } = new List<Cash3>();
        public List<LottoStrike> LOTTOSTRIKE { get; set; } = new List<LottoStrike>();
        public List<Super66> SUPER66 { get; set; } = new List<Super66>();
        public List<MillionaireMedley> MILLIONAIREMEDLEY { get; set; } = new List<MillionaireMedley>();
        public List<NextDraw> NEXTDRAW { get; set; } = new List<NextDraw>();

        #endregion "Properties"
    }
}
