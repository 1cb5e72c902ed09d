/*
 * Holds one claim line for display: identifiers, service dates, procedure and tooth codes, three
 * explanation codes, and decimal amounts that break down what was charged, allowed and paid. Only
 * ShowBorder raises PropertyChanged, so a bound view reacts live to that flag alone and to no
 * other property.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class ClaimDetail : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts true, so every line shows a border until a caller turns it off.
        /// </summary>
        private bool _showBorder = true;
        public bool ShowBorder
        {
            get { return _showBorder; }
            // Raises PropertyChanged on every assignment, even an unchanged one, because old and
            // new values are not compared.
            set
            {
                _showBorder = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ShowBorder)));
            }
        }
        public string ClaimId { get; set; }
        public int MemberCheck { get; set; }
        public string DateRange { get; set; }
        public int SequenceNumber { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string LineOfBusinessId { get; set; }
        public string ProcedureCode { get; set; }
        public string ProceducreDescription { get; set; }
        public string ServiceRuleId { get; set; }
        public string LineOfBusinessIndicator { get; set; }
        public string DentalToothNumber { get; set; }
        public string BeginningToothNumber { get; set; }
        public string EndingToothNumber { get; set; }
        /// <summary>
        /// Amounts are decimal, so sums and differences over them keep exact cents.
        /// </summary>
        public decimal TotalAllowed { get; set; }
        public decimal ConsideredCharge { get; set; }
        public decimal CoinsuranceAmount { get; set; }
        public decimal CopayAmount { get; set; }
        public decimal DeductibleAmount { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal BenefitPayableAmount { get; set; }
        public decimal RiskWithholdAmount { get; set; }
        public decimal ContractSavingAmount { get; set; }
        public decimal DisallowAmount { get; set; }
        public decimal CobAmount { get; set; }
        public decimal PrepaidAmount { get; set; }
        public string ExplCode1 { get; set; }
        public string ExplCode2 { get; set; }
        public string ExplCode3 { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
