/*
 * Each call builds an ApiEndpoints address with a query string and hands it to
 * ExtendedHttpClient's GetAsync, PostAsync or DownLoadFileAsync. In most methods the result goes
 * back to the caller unchanged. Member numbers are read from IAppStateService at the moment of
 * each call, so the right member or profile must already be selected. Values passed in by the
 * caller go through Escape, and bools go through ToQuery. A few methods do more than relay the
 * call: the find-doctor lookup unwraps a URL, the two document methods wrap the bytes in a
 * FileModel, and saving the health-record authorization writes the result into app state and then
 * broadcasts a message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using DORVIBEX.Web.Mobile.TORVEREL.Core;
using DORVIBEX.Web.Mobile.TORVEREL.Models;

using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    /// <summary>
    /// The member API (ApiEndpoints) over ExtendedHttpClient. Member-scoped calls use the selected
    /// member's number (the selected profile's for the health-record authorization); the user
    /// comes from the bearer token.
    /// </summary>
    public class FacetsDataService : IFacetsDataService
    {
        /// <summary>
        /// Shared by every call; headers, the base address and error handling are whatever this
        /// client applies.
        /// </summary>
        private readonly ExtendedHttpClient _httpService;
        /// <summary>
        /// Read on each call, never cached, so switching the selected member takes effect on the
        /// next request.
        /// </summary>
        private readonly IAppStateService _appStateService;
        private readonly IAppSettingsService _appSettingsService;

        public FacetsDataService(ExtendedHttpClient httpService, IAppStateService appStateService, IAppSettingsService appSettingsService)
        {
            _httpService = httpService;
            _appStateService = appStateService;
            _appSettingsService = appSettingsService;
        }

        /// <summary>
        /// Null when no member is selected; interpolating null gives an empty string, so the
        /// request is sent as "memberNumber=" with no value.
        /// </summary>
        private string SelectedMemberNumber => _appStateService.SelectedMember?.MemberNumber;

        /// <summary>
        /// Anonymous. A member number typed with the hyphen mask is sent without hyphens.
        /// </summary>
        public async Task<MemberVerificationAction> GetSynevanIdAction(string memberNumber, string dateOfBirth, bool isMedicaid = false)
        {
            // "100000001-01" is sent as "10000000101", and a null number is sent as an empty
            // value; isMedicaid is sent as "true" or "false".
            return await _httpService.GetAsync<MemberVerificationAction>(
                $"{ApiEndpoints.SynevanIdAction}?memberNumber={Escape(memberNumber?.Replace("-", ""))}&dateOfBirth={Escape(dateOfBirth)}&isMedicaid={ToQuery(isMedicaid)}");
        }

        public async Task<UserInfo> GetUserInfoAsync()
        {
            return await _httpService.GetAsync<UserInfo>(ApiEndpoints.UserInfo);
        }

        public async Task<List<MemberClaim>> GetMemberClaimsAsync()
        {
            // SelectedMemberNumber is placed in the query as it stands, without going through
            // Escape.
            return await _httpService.GetAsync<List<MemberClaim>>($"{ApiEndpoints.MemberClaims}?memberNumber={SelectedMemberNumber}");
        }

        public async Task<List<Copay>> GetMedicalCopaysAsync(string productId)
        {
            // A null productId is sent as "productId=" with an empty value, because Escape turns
            // null into an empty string.
            return await _httpService.GetAsync<List<Copay>>($"{ApiEndpoints.MedicalCopay}?productId={Escape(productId)}");
        }

        public async Task<List<PriorAuth>> GetMemberPriorAuthsAsync()
        {
            return await _httpService.GetAsync<List<PriorAuth>>($"{ApiEndpoints.MemberPriorAuths}?memberNumber={SelectedMemberNumber}");
        }

        public async Task<MemberClaimDetail> GetMemberClaimDetailsAsync(string claimId, bool isBho)
        {
            // isBho goes through ToQuery, so the query gets lowercase "true" or "false".
            return await _httpService.GetAsync<MemberClaimDetail>($"{ApiEndpoints.MemberClaimDetails}?claimId={Escape(claimId)}&isBho={ToQuery(isBho)}");
        }

        public async Task<MemberAddressInfo> GetMemberAddressAsync()
        {
            return await _httpService.GetAsync<MemberAddressInfo>($"{ApiEndpoints.MemberAddress}?memberNumber={SelectedMemberNumber}");
        }

        public async Task SaveMemberAddressAsync(MemberAddressInfo info)
        {
            // The response body is read as object and then discarded; the caller only learns
            // whether the post completed or threw.
            await _httpService.PostAsync<object>(ApiEndpoints.MemberAddressSave, info);
        }

        public async Task<List<PharmacyCopay>> GetPharmacyCopaysAsync(string productId)
        {
            return await _httpService.GetAsync<List<PharmacyCopay>>($"{ApiEndpoints.PharmacyCopays}?productId={Escape(productId)}");
        }

        public async Task<MemberSummary> GetMemberSummaryAsync()
        {
            return await _httpService.GetAsync<MemberSummary>($"{ApiEndpoints.MemberSummary}?memberNumber={SelectedMemberNumber}");
        }

        public async Task<List<CopayItem>> GetDentalCopaysAsync(string productId)
        {
            return await _httpService.GetAsync<List<CopayItem>>($"{ApiEndpoints.DentalCopay}?productId={Escape(productId)}");
        }

        public async Task<string> GetFindDoctorUrl(int memeCk)
        {
            // memeCk is an int, so it needs no escaping.
            var findDoctorUrl = await _httpService.GetAsync<FindDoctorUrl>($"{ApiEndpoints.FindDoctor}?memeCk={memeCk}");
            // A null response gives a null URL rather than throwing.
            return findDoctorUrl?.Url;
        }

        public async Task<IEnumerable<Invoice>> GetInvoicesAsync(InvoiceCriteria criteria)
        {
            // The criteria travel in the POST body even though this call only reads invoices.
            return await _httpService.PostAsync<List<Invoice>>(ApiEndpoints.Invoices, criteria);
        }

        public async Task<List<UserPreference>> GetUserCommunicationPreferencesAsync()
        {
            return await _httpService.GetAsync<List<UserPreference>>($"{ApiEndpoints.UserCommunicationPreferences}?memberNumber={SelectedMemberNumber}");
        }

        public async Task SaveUserCommunicationPreferencesAsync(UserPreferencesPost preferences)
        {
            // The same endpoint serves both directions: GET with memberNumber in the query to
            // read, POST with the preferences in the body to save.
            await _httpService.PostAsync<object>(ApiEndpoints.UserCommunicationPreferences, preferences);
        }

        public async Task<UserProfileSettings> GetUserProfileSettings()
        {
            return await _httpService.GetAsync<UserProfileSettings>(ApiEndpoints.UserProfileSettings);
        }

        public async Task SaveUserProfileSettings(UserProfileSettings userProfileSettings)
        {
            await _httpService.PostAsync<object>(ApiEndpoints.UserProfileSettingsSave, userProfileSettings);
        }

        public async Task<byte[]> GetInvoicePdf(string invoiceNumber)
        {
            // Returns the raw PDF bytes; naming and saving the file are left to the caller.
            return await _httpService.DownLoadFileAsync($"{ApiEndpoints.InvoicePdf}?invoiceNumber={Escape(invoiceNumber)}");
        }

        public async Task<AccountVerificationResult> CreateFacetsMemberAccount(AccountVerificationInfo registrationInfo)
        {
            return await _httpService.PostAsync<AccountVerificationResult>(ApiEndpoints.CreateFacetsMember, registrationInfo);
        }

        public async Task AssociateSynevanIdToUser(AssociateSynevanIdCriteria criteria)
        {
            await _httpService.PostAsync<object>(ApiEndpoints.AssociateSynevanIdToUser, criteria);
        }

        public async Task<List<State>> GetStates()
        {
            return await _httpService.GetAsync<List<State>>(ApiEndpoints.States);
        }

        public async Task<HealthRecordAuthorization> GetHealthRecordAuthorizationAsync()
        {
            // The profile's number is used here, not the selected member's; with no profile
            // selected the value is empty.
            return await _httpService.GetAsync<HealthRecordAuthorization>($"{ApiEndpoints.HealthRecordsAuthorization}?memberNumber={_appStateService.SelectedProfile?.MemberNumber}");
        }

        /// <summary>
        /// Sets the saved choice on the profile's members, then tells the main menu (message
        /// "HealthAuthorizationChanged"), which is rebuilt from the selected member's ShowHealthRecords.
        /// </summary>
        public async Task<HealthRecordAuthorization> SaveHealthRecordAuthorizationAsync(HealthRecordAuthorization authorization)
        {
            // When the server returns no body, the authorization that was sent is used, so the
            // loop still applies the requested OptIn.
            var saved = await _httpService.PostAsync<HealthRecordAuthorization>(ApiEndpoints.HealthRecordsAuthorization, authorization) ?? authorization;
            // With no profile, or no member details, the loop does nothing, but the message below
            // is still sent.
            foreach (var member in _appStateService.SelectedProfile?.MemberDetails ?? new List<MemberDetails>())
            {
                member.ShowHealthRecords = saved.OptIn;
            }
            // Sent only after every member has been updated, so listeners that read
            // ShowHealthRecords see the new value.
            MessagingCenter.Send<IFacetsDataService>(this, "HealthAuthorizationChanged");
            return saved;
        }

        /// <summary>
        /// Anonymous download from the absolute address in setting "LanguageAssistanceDocumentUrl".
        /// </summary>
        public async Task<FileModel> GetLanguageSupportDocument()
        {
            var url = await _appSettingsService.GetSettingAsync("LanguageAssistanceDocumentUrl", ApiEndpoints.LanguageAssistanceDocument);
            // The file name is fixed no matter what the downloaded address is.
            return new FileModel
            {
                FileContent = await _httpService.DownLoadFileAsync(url),
                FileName = "Language Assistance.pdf"
            };
        }

        /// <summary>
        /// The API names the guide's absolute address, which is then downloaded.
        /// </summary>
        public async Task<FileModel> GetMemberGuideDocument()
        {
            var guide = await _httpService.GetAsync<MemberGuideUrl>(ApiEndpoints.MemberGuide);
            // A missing or blank URL returns an empty FileModel, with null content and a null
            // name, and nothing is downloaded; callers have to check FileContent.
            if (string.IsNullOrWhiteSpace(guide?.Url))
                return new FileModel();
            return new FileModel
            {
                FileContent = await _httpService.DownLoadFileAsync(guide.Url),
                FileName = "Member Guide.pdf"
            };
        }

        public async Task<SynevanAccount> GetSynevanAccountByMemberNumber(string memberNumber)
        {
            // Strips hyphens the same way GetSynevanIdAction does before escaping.
            return await _httpService.GetAsync<SynevanAccount>($"{ApiEndpoints.SynevanAccount}?memberNumber={Escape(memberNumber?.Replace("-", ""))}");
        }

        public async Task<SurveyDetails> GetContactUsSurveyChoices()
        {
            return await _httpService.GetAsync<SurveyDetails>(ApiEndpoints.ContactUsSurveyChoices);
        }

        public async Task SubmitContactUs(ContactUs contactUs)
        {
            await _httpService.PostAsync<object>(ApiEndpoints.ContactUs, contactUs);
        }

        public async Task<int> ChangePcpAsync(PcpChangeCriteria pcpChangeCriteria)
        {
            // The int is whatever the server's response body holds.
            return await _httpService.PostAsync<int>(ApiEndpoints.PcpChange, pcpChangeCriteria);
        }

        public async Task<List<PcpModel>> GetPcpAsync(string bookcode)
        {
            return await _httpService.GetAsync<List<PcpModel>>($"{ApiEndpoints.Pcp}?bookCode={Escape(bookcode)}");
        }

        public async Task<List<PcpModel>> PcpSearchAsync(string pcpName)
        {
            return await _httpService.GetAsync<List<PcpModel>>($"{ApiEndpoints.PcpSearch}?name={Escape(pcpName)}");
        }

        /// <summary>
        /// Null becomes an empty value, and reserved characters are percent-encoded, for example "a
        /// b&amp;c" becomes "a%20b%26c".
        /// </summary>
        private static string Escape(string value) => Uri.EscapeDataString(value ?? string.Empty);

        /// <summary>
        /// bool.ToString would give "True" or "False"; this gives the lowercase form.
        /// </summary>
        private static string ToQuery(bool value) => value ? "true" : "false";
    }
}
