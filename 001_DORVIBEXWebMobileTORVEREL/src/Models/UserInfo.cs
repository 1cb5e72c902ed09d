/*
 * Describes a user account as read from JSON. The user record holds member profiles, each profile
 * holds member details, and each detail lists products. Derived members only format dates or test
 * the product class code. A detail can point back to its owning profile, but that link is excluded
 * from JSON and is set only when code assigns it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    /// <summary>
    /// With Required.AllowNull, Newtonsoft.Json demands that every UserInfo property be present in
    /// the JSON, though its value may be null; a missing key makes deserialization throw. The
    /// setting applies to UserInfo only, not to the nested profile types.
    /// </summary>
    [JsonObject(ItemRequired = Required.AllowNull)]
   public class UserInfo
    {
        public int Id { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// Nullable, so an absent birth date stays null instead of becoming DateTime.MinValue.
        /// </summary>
        public DateTime? Dob { get; set; }

        public string EmailAddress { get; set; }

        public string AysUserName { get; set; }

        public string SynevanID { get; set; }

        public string SynevanUserID { get; set; }

        public string SynevanEmailAddress { get; set; }

        public DateTime? LastLoginDate { get; set; }

        public DateTime? CreateDate { get; set; }

        public bool Active { get; set; }

        public string Phone { get; set; }

        public string Fax { get; set; }

        public string AuditUser { get; set; }

        public DateTime? AuditDate { get; set; }
        public bool IsSSO { get; set; }
        public bool AcceptedRules { get; set; }

        /// <summary>
        /// Not initialised here; stays null until set.
        /// </summary>
        public IList<MemberProfile> MemberProfiles { get; set; }
    }

    /// <summary>
    /// One member number's profile, with eligibility flags and rights such as viewing billing, plus
    /// the member details under it.
    /// </summary>
    public class MemberProfile
    {
        public string MemberNumber { get; set; }
        public bool IsSSNRequired { get; set; }
        public IList<MemberDetails> MemberDetails { get; set; }
        public bool IsEdiMember { get; set; }
        public bool IsOffExchangeMember { get; set; }
        public bool IsNevadaExchangeOldMember { get; set; }
        public bool IsNevadaExchangeNewMember { get; set; }
        public bool IsEligibilityProcessed { get; set; }
        public bool CanViewBilling { get; set; }
        public DateTime EffectiveDate {get;set;}
        /// <summary>
        /// Uses the current culture's short date and drops the time of day.
        /// </summary>
        public string EffectiveDateDisplay => EffectiveDate.ToShortDateString();
        public string GroupName { get; set; }
        public int Id { get; set; }
        public int TypeId { get; set; }
        public string Type { get; set; }
        public string FacetsIdentifier { get; set; }
        public string FacetsIdentifierName { get; set; }
        public DateTime? LastLogindate { get; set; }
        public string Title { get; set; }
        public bool Admin { get; set; }
        public bool Active { get; set; }
        public int UsId { get; set; }
        public string AuditUser { get; set; }
        public DateTime? AuditDate { get; set; }
    }

    /// <summary>
    /// Full record for one member under a profile: identity, coverage dates, group, address and
    /// contact data, and flags that repeat those on MemberProfile.
    /// </summary>
    public class MemberDetails
    {
        public IList<Product> Products { get; set; }
        public string Mrn { get; set; }
        public bool ShowMedicalInfo { get; set; }
        public bool ShowHealthRecords { get; set; }
        public bool IsSubscriber { get; set; }
        public string PcpName { get; set; }
        public string ObgynName { get; set; }
        public int MemberCk { get; set; }
        public string SubscriberId { get; set; }
        public int MemberSuffix { get; set; }
        public string MemberFirstName { get; set; }
        public string MemberLastName { get; set; }
        public string MemberNumber { get; set; }
        public string Name { get; set; }
        public string Gender { get; set; }
        public string Ssn { get; set; }
        public DateTime BirthDate { get; set; }
        public DateTime EffectiveDate { get; set; }
        /// <summary>
        /// TermDate is nullable, so it can be absent. BirthDate, EffectiveDate and AsOfDate are
        /// not, and they read as DateTime.MinValue when unset.
        /// </summary>
        public DateTime? TermDate { get; set; }
        public DateTime AsOfDate { get; set; }
        public string LineOfBusiness { get; set; }
        public string GroupId { get; set; }
        public string GroupName { get; set; }
        public string SubgroupId { get; set; }
        public string SubgroupName { get; set; }
        public string Department { get; set; }
        public string MedicaidId { get; set; }
        public string MedicareId { get; set; }
        /// <summary>
        /// Typed as object, unlike the string LineOfBusinessId on MemberInfo, so whatever JSON
        /// value arrives is kept as is.
        /// </summary>
        public object LineOfBusinessId { get; set; }
        public bool IsJALVETRA { get; set; }
        public bool IsPELTENIX { get; set; }
        public string ExternalNumber { get; set; }
        public string Status { get; set; }
        public int SubscriberCk { get; set; }
        public int GroupCk { get; set; }
        public string HomeAddressType { get; set; }
        public string MailAddressType { get; set; }
        public string ComprehensiveMemberRelCode { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string Phone { get; set; }
        public string PhoneExt { get; set; }
        public string Email { get; set; }
        public bool SsnNotRequired { get; set; }
        public bool IsEdiMember { get; set; }
        public bool IsOffExchangeMember { get; set; }
        public bool IsNevadaExchangeOldMember { get; set; }
        public bool IsNevadaExchangeNewMember { get; set; }
        public bool IsEligibilityProcessed { get; set; }
        public bool CanViewBilling { get; set; }
        /// <summary>
        /// Ignored by JSON in both directions, so this back reference never creates a serialization
        /// cycle and stays null after deserialization until code assigns it.
        /// </summary>
        [JsonIgnore]
        public MemberProfile ParentMemberProfile { get; set; }
    }

    /// <summary>
    /// A product enrolled under a member, with a start date and an optional term date.
    /// </summary>
    public class Product
    {
        public string ProductId { get; set; }
        public string ProductClass { get; set; }
        public DateTime EffDate { get; set; }
        public DateTime? TermDate { get; set; }
        /// <summary>
        /// Each flag is an exact, case-sensitive match on a one-letter class code; any other code
        /// makes all four flags false.
        /// </summary>
        public bool IsMedical => ProductClass == "M";
        public bool IsPharmacy => ProductClass == "P";
        public bool IsVision => ProductClass == "V";
        public bool IsDental => ProductClass == "D";
    }
}
