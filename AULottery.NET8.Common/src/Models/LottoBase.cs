/*
 * Describes a draw record with persisted identity, draw number, date, status, approval and audit
 * timestamps. It also has unmapped scratch strings for up to seven winning and three supplementary
 * numbers. Change notification has to be raised by hand with an explicit property name.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;

namespace AULottery.NET8.Common.Models
{
    public class LottoBase : INotifyPropertyChanged
    {
        /// <summary>
        /// These non-nullable ints default to 0 when unset, so a record that was never filled in
        /// reads as ID 0 and draw 0.
        /// </summary>
        public int ID { get; set; }
        public int DrawNumber { get; set; }
        public DateOnly? DrawDate { get; set; }
        public string? Status { get; set; }
        public bool? Approve { get; set; }
        public DateTime? InsertDateTime { get; set; }
        public DateTime? UpdateDateTime { get; set; }

        /// <summary>
        /// NotMapped keeps this and every Temp_ property out of the database mapping, so their
        /// values are not stored and do not survive a save and reload.
        /// </summary>
        [NotMapped]
        public bool Sorted { get; set; }

        [NotMapped]
        public string? Temp_WinningNumber1 { get; set; }
        [NotMapped]
        public string? Temp_WinningNumber2 { get; set; }
        [NotMapped]
        public string? Temp_WinningNumber3 { get; set; }
        [NotMapped]
        public string? Temp_WinningNumber4 { get; set; }
        [NotMapped]
        public string? Temp_WinningNumber5 { get; set; }
        [NotMapped]
        public string? Temp_WinningNumber6 { get; set; }

        [NotMapped]
        public string? Temp_WinningNumber7 { get; set; }

        [NotMapped]
        public string? Temp_SupplementaryNumber1 { get; set; }

        [NotMapped]
        public string? Temp_SupplementaryNumber2 { get; set; }

        [NotMapped]
        public string? Temp_SupplementaryNumber3 { get; set; }

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// There is no CallerMemberName here, so each caller must pass the name; passing null
        /// signals by convention that all properties changed.
        /// </summary>
        protected void OnPropertyChanged(string? propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
