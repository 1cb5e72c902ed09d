/*
 * Declares the member data operations the app awaits. These cover verification and account
 * creation, claims, copays, prior authorizations, address, invoices, preferences, profile
 * settings, health record authorization, documents, contact-us and PCP lookup or change. Most
 * getters take no member identifier, so the implementation decides which member they address.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Models;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface IFacetsDataService
    {
        /// <summary>
        /// isMedicaid is optional and is false unless the caller passes true.
        /// </summary>
        Task<MemberVerificationAction> GetSynevanIdAction(string memberNumber, string dateOfBirth, bool isMedicaid = false);

        Task<UserInfo> GetUserInfoAsync();

        Task<List<MemberClaim>> GetMemberClaimsAsync();

        Task<List<Copay>> GetMedicalCopaysAsync(string productId);

        Task<List<PriorAuth>> GetMemberPriorAuthsAsync();

        Task<MemberClaimDetail> GetMemberClaimDetailsAsync(string claimId, bool isBho);

        Task<MemberAddressInfo> GetMemberAddressAsync();

        Task SaveMemberAddressAsync(MemberAddressInfo info);

        Task<List<PharmacyCopay>> GetPharmacyCopaysAsync(string productId);

        Task<MemberSummary> GetMemberSummaryAsync();

        Task<List<CopayItem>> GetDentalCopaysAsync(string productId);

        /// <summary>
        /// Takes the int memeCk, unlike the string member numbers used elsewhere here.
        /// </summary>
        Task<string> GetFindDoctorUrl(int memeCk);

        Task<IEnumerable<Invoice>> GetInvoicesAsync(InvoiceCriteria criteria);

        Task<List<UserPreference>> GetUserCommunicationPreferencesAsync();

        Task SaveUserCommunicationPreferencesAsync(UserPreferencesPost preferences);

        Task<UserProfileSettings> GetUserProfileSettings();

        Task SaveUserProfileSettings(UserProfileSettings userProfileSettings);

        Task<byte[]> GetInvoicePdf(string invoiceNumber);

        /// <summary>
        /// Several members, this one included, lack the Async suffix but still return Task and must
        /// be awaited.
        /// </summary>
        Task<AccountVerificationResult> CreateFacetsMemberAccount(AccountVerificationInfo registrationInfo);

        Task AssociateSynevanIdToUser(AssociateSynevanIdCriteria criteria);

        Task<List<State>> GetStates();

        Task<HealthRecordAuthorization> GetHealthRecordAuthorizationAsync();

        Task<HealthRecordAuthorization> SaveHealthRecordAuthorizationAsync(HealthRecordAuthorization authorization);

        Task<FileModel> GetLanguageSupportDocument();

        Task<FileModel> GetMemberGuideDocument();

        Task<SynevanAccount> GetSynevanAccountByMemberNumber(string memberNumber);

        Task<SurveyDetails> GetContactUsSurveyChoices();

        Task SubmitContactUs(ContactUs contactUs);

        /// <summary>
        /// Returns an int rather than the changed PCP record. The implementation decides what that
        /// int means.
        /// </summary>
        Task<int> ChangePcpAsync(PcpChangeCriteria pcpChangeCriteria);

        Task<List<PcpModel>> GetPcpAsync(string bookcode);

        Task<List<PcpModel>> PcpSearchAsync(string pcpName);
    }
}
