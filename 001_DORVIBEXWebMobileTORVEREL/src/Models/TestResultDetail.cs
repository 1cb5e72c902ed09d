/*
 * A performed test panel with patient identifiers and its result items. Items is typed as
 * IEnumerable and is not initialised here, so it stays null until assigned.
 */
using System;
using System.Collections.Generic;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class TestResultDetail
    {
        public long ActivityHeaderId { get; set; }
        public string PanelName { get; set; }
        public DateTime DatePerformed { get; set; }
        public string OrderNumber { get; set; }
        public string Mrn { get; set; }
        public int PatientId { get; set; }
        public string PatientName { get; set; }
        public IEnumerable<TestResultItem> Items { get; set; }
    }
}
