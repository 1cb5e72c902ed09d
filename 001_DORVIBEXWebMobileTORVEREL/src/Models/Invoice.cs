/*
 * Invoice with dates and billed and received totals, plus display strings and a status color.
 * Dates use the current culture's short date pattern, and amounts use its currency format.
 */
using System;
using System.Drawing;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class Invoice
    {
        public string InvoiceNumber { get; set; }
        public DateTime DueDate { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime CreateDate { get; set; }
        public decimal TotalBilledAmount { get; set; }
        public decimal TotalReceivedAmount { get; set; }
        public decimal BillingEntityKey { get; set; }
        public string BillingLevel { get; set; }
        public string DueDateDisplayField => DueDate.ToShortDateString();
        public string CreateDateDisplayField => CreateDate.ToShortDateString();
        public string TotalReceivedAmountDisplayField => string.Format("{0:c}", TotalReceivedAmount);
        public string TotalBilledAmountDisplayField => string.Format("{0:c}", TotalBilledAmount);
        /// <summary>
        /// Red while billed exceeds received; billed 100 and received 60 leaves 40, so red. An
        /// exact payment or overpayment gives zero or less, so green.
        /// </summary>
        public Color AmountColor
        {
            get
            {
                if (TotalBilledAmount - TotalReceivedAmount > 0)
                {
                    return Color.Red;
                }
                else
                {
                    return Color.Green;
                }
            }
        }
    }
}
