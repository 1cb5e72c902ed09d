/*
 * Subscriber, group and subgroup ids with a from and to date for looking up invoices.
 */
using System;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class InvoiceCriteria
    {
        public string SubscriberId { get; set; }
        public string GroupId { get; set; }
        public string SubgroupId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }
}
