/*
 * Flat record of one member's enrollment: identifiers, demographic data, group and subgroup, line
 * of business, product, and address types.
 */
using System;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class MemberInfo
    {
        /// <summary>
        /// The numeric keys MemberCk, SubscriberCk and GroupCk are ints, kept separate from the
        /// string MemberNumber.
        /// </summary>
        public int MemberCk { get; set; }
        public string MemberNumber { get; set; }
        public string Name { get; set; }
        public string Gender { get; set; }
        public string Ssn { get; set; }
        public string CpTin { get; set; }
        /// <summary>
        /// The three dates are non-nullable, so an unset date reads as DateTime.MinValue rather
        /// than null.
        /// </summary>
        public DateTime BirthDate { get; set; }
        public DateTime EffectiveDate { get; set; }
        public DateTime TermDate { get; set; }
        public string LineOfBusiness { get; set; }
        public string GroupId { get; set; }
        public string GroupName { get; set; }
        public string SubgroupId { get; set; }
        public string SubgroupName { get; set; }
        public string Department { get; set; }
        public string ProductClass { get; set; }
        /// <summary>
        /// The Medicaid and Medicare IDs are plain strings with no format checks in this class.
        /// </summary>
        public string MedicaidId { get; set; }
        public string MMedicareId { get; set; }
        public string ProductId { get; set; }
        public string LineOfBusinessId { get; set; }
        public string ExternalNumber { get; set; }
        public string Status { get; set; }
        public int SubscriberCk { get; set; }
        public int GroupCk { get; set; }
        public string HomeAddressType { get; set; }
        public string MailAddressType { get; set; }
        public string ComprehensiveMemberRelCode { get; set; }
    }
}
