/*
 * Holds one lottery result row: company, game type, draw, entered and winning numbers, golden
 * numbers and prize. A nested collection type groups such rows under shared draw header values.
 * The notification event exists, but no property setter raises it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace AULottery.NET8.Common.Models
{
    public class LotteryWinningInformation : INotifyPropertyChanged
    {
        /// <summary>
        /// Returns the instance itself, so a binding whose path names this property receives the
        /// whole object rather than a single field.
        /// </summary>
        public LotteryWinningInformation CurrentWinningInfo { get { return this; } }

        /// <summary>
        /// 获取或设置当前实例的唯一标识符。
        /// </summary>
        public Guid ID { get; set; }

        public string? Company { get; set; }
        public string? LotteryType { get; set; }
        /// <summary>
        /// This is DateOnly, while the group header's DrawDate is DateTime, so copying a date into
        /// a group needs a conversion such as ToDateTime.
        /// </summary>
        public DateOnly? DrawDate { get; set; }
        public string? DrawNo { get; set; }
        public string? Number { get; set; }
        public string? Input_Golden_Number { get; set; }
        public string? WinningNumber { get; set; }
        public string? GoldenNumber { get; set; }
        /// <summary>
        /// Neither Toto list has an initializer, so both stay null until assigned and readers must
        /// check before enumerating.
        /// </summary>
        public List<string>? Toto_Input_Number { get; set; }

        public List<string>? Toto_Winning_Number { get; set; }
        public string? Prize { get; set; }
        public event PropertyChangedEventHandler? PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string? name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// 表示按中奖信息分组的模型类，包含中奖信息的分组相关属性
        /// </summary>
        public class GroupedWinningInformationModel : ObservableCollection<LotteryWinningInformation>
        {

            /// <summary>
            /// 获取或设置彩票的长名称
            /// </summary>
            public string? LongName { get; set; }

            /// <summary>
            /// 获取或设置彩票的短名称
            /// </summary>
            public string? ShortName { get; set; }

            /// <summary>
            /// 获取或设置抽奖编号
            /// </summary>
            public string? DrawNo { get; set; }

            /// <summary>
            /// 获取或设置抽奖的日期和时间
            /// </summary>
            public DateTime? DrawDate { get; set; }
            /// <summary>
            /// Header values are plain auto-properties, so changing them raises nothing, while
            /// adding or removing items raises the collection's own change events.
            /// </summary>
            public string? Company { get; set; }
        }
    }
}
