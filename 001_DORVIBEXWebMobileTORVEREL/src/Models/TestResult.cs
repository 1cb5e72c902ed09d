/*
 * One entry in a test result list. DttmDisplayField drops the time and shows only the short date
 * in the current culture.
 */
using System;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class TestResult
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public bool IsScannedReuslt { get; set; }
        public string AccessionNumber { get; set; }
        public DateTime Dttm { get; set; }
        public string VerificationStatus { get; set; }

        public string DttmDisplayField => Dttm.ToShortDateString();
    }
}
