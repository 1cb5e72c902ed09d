/*
 * Models a prior authorization and its detail lines for display. The header's display properties
 * fill placeholder text into missing diagnosis fields. Approval is derived from the details: the
 * header counts as approved when any detail line is approved. Detail lines format the procedure,
 * unit counts and service date range.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class PriorAuth
    {
        public string PriorAuthId { get; set; }
        public string MemberLastName { get; set; }
        public string MemberFirstName { get; set; }
        public string Pcp { get; set; }
        public string DiagnosisCode { get; set; }
        public DateTime ReceivedDate { get; set; }
        /// <summary>
        /// Maps the JSON key "lob" onto this property.
        /// </summary>
        [JsonProperty("lob")]
        public string LineOfBusiness { get; set; }
        public string DiagnosisDescription { get; set; }
        public string DiagnosisVersion { get; set; }
        public List<PriorAuthDetail> Details { get; set; }
        /// <summary>
        /// Last name first, separated by one space.
        /// </summary>
        public string FullName => MemberLastName + " " + MemberFirstName;

        /// <summary>
        /// Reading this writes placeholder text into a null code or description, so after the first
        /// read neither property is null. Both parts are trimmed before being joined with " - ".
        /// </summary>
        public string DiagnosisDisplayField
        {
            get
            {
                if(DiagnosisCode == null)
                {
                    DiagnosisCode = "Diagnosis Code Not Available";
                }

                if(DiagnosisDescription == null)
                {
                    DiagnosisDescription = "Diagnosis Description Not Available";
                }

                return DiagnosisCode.Trim() + " - " + DiagnosisDescription.Trim();
            }
        }

        /// <summary>
        /// Needs Details to be set. Returns true if at least one detail has a Status of exactly
        /// "Approved", compared case-sensitively.
        /// </summary>
        public bool IsApproved => Details.Any(x => x.Status == "Approved");
        
        public bool IsNotApproved => !IsApproved;

        public string ReceivedDateDisplayField => ReceivedDate.ToShortDateString();
    }

    public class PriorAuthDetail
    {
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public DateTime ReceivedDate { get; set; }
        public string Status { get; set; }
        public string ServicingProvider { get; set; }
        public string Direction { get; set; }
        public string RequestingProvider { get; set; }
        public string ProcedureCategory { get; set; }
        public string ProcedureCode { get; set; }
        public string ProcedureDescription { get; set; }
        public int UnitsRequest { get; set; }
        public int UnitsAuthorized { get; set; }
        public bool ShowBorder { get; set; } = true;
        
        /// <summary>
        /// Unlike the header version, this also replaces empty strings and does not trim. It
        /// likewise writes the placeholders back into the properties.
        /// </summary>
        public string ProcedureDisplayField
        {
            get
            {
                if(string.IsNullOrEmpty(ProcedureCode))
                {
                    ProcedureCode = "Procedure Code Not Available";
                }

                if(string.IsNullOrEmpty(ProcedureDescription))
                {
                    ProcedureDescription = "Procedure Description Not Available";
                }

                return ProcedureCode + " - " + ProcedureDescription;
            }
        }

        /// <summary>
        /// Requested count comes before authorized, so 5 requested and 3 authorized give "5/3".
        /// </summary>
        public string UnitsDisplayField => UnitsRequest.ToString() + "/" + UnitsAuthorized.ToString();

        public string ServiceDateRangeDisplayField => FromDate.ToShortDateString() + " - " + ToDate.ToShortDateString();
    }
}
