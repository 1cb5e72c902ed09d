/*
 * Holds the request paths the app sends to its backend services, grouped by the first path
 * segment, such as facets, oc, ar, crystalreport, touchworks, PdfUACompliance, TORVERELMobile and
 * omcmobile. Most are relative paths with no leading slash. LanguageAssistanceDocument and
 * Features are full absolute URLs, so no base address may be put in front of them.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Core
{
    /// <summary>
    /// API endpoints.
    /// </summary>
    public static class ApiEndpoints
    {
        /// <summary>
        /// Sits under the mobile/members segment, like MemberSummary, and not under the Users
        /// controller that SynevanAccount uses.
        /// </summary>
        public const string SynevanIdAction = "facets/api/v1/mobile/members/synevan-id-account-action";
        public const string UserInfo = "facets/api/v1/Users/GetMemberDetailsFromToken";
        public const string MemberCopays = "facets/api/v1/CoPay/GetMedicalCoPay";
        /// <summary>
        /// FlatMedicalCoPay and FlatDentalCopays are separate routes from MemberCopays, on the same
        /// CoPay controller.
        /// </summary>
        public const string FlatMedicalCoPay = "facets/api/v1/CoPay/GetFlatMedicalCoPay";

        /// <summary>
        /// These lowercase, resource-style routes are separate constants from the CoPay/Get…
        /// actions above and share no path with them.
        /// </summary>
        public const string MedicalCopay = "facets/api/v1/copay/medical";
        public const string DentalCopay = "facets/api/v1/copay/dental";

        public const string MemberPriorAuths = "facets/api/v1/PriorAuthorizations/GetMemberPriorAuths";
        public const string MemberClaims = "facets/api/v1/Claims/GetMemberClaimHistory";
        public const string MemberClaimDetails = "facets/api/v1/Claims/GetClaimDetails";

        public const string MemberAddress = "facets/api/v1/MemberAddressChange/GetMemberAddressDetails";
        /// <summary>
        /// The save route that pairs with MemberAddress, on the same MemberAddressChange
        /// controller.
        /// </summary>
        public const string MemberAddressSave = "facets/api/v1/MemberAddressChange/ChangeMemberAddress";


        public const string PharmacyCopays = "facets/api/v1/PharmacyBenefits/GetPharmacyBenefits";
        public const string MemberSummary = "facets/api/v1/Mobile/members/member-summary";
        public const string FlatDentalCopays = "facets/api/v1/CoPay/GetFlatDentalCoPay";
        public const string FindDoctor = "facets/api/v1/facilities/find-a-doctor";
        public const string Invoices = "facets/api/v1/Billing/GetMemberInvoices";
        public const string UserCommunicationPreferences = "facets/api/v1/communication-preferences";
        public const string UserProfileSettings = "facets/api/v1/Users/GetProfile";
        /// <summary>
        /// The save route that pairs with UserProfileSettings, on the same Users controller.
        /// </summary>
        public const string UserProfileSettingsSave = "facets/api/v1/Users/SaveProfile";
        public const string CreateFacetsMember = "facets/api/v1/Users/CreateMemberUser";
        public const string SynevanAccount = "facets/api/v1/Users/synevan-id-account";
        public const string States = "facets/api/v1/Translations/GetStates";
        public const string AssociateSynevanIdToUser = "facets/api/v1/Users/associate-synevan-id";
        public const string HealthRecordsAuthorization = "facets/api/v1/health-record/authorization";
        public const string MemberGuide = "facets/api/v1/helpfullinks/member-guide";

        /// <summary>
        /// The query string code=CU is part of this constant, so any further query parameter must
        /// be added with &amp; rather than ?.
        /// </summary>
        public const string ContactUsSurveyChoices = "oc/api/v1/ClientSurvey/GetSurveyDetails?code=CU";
        public const string ContactUs = "oc/api/v1/ClientSurvey/SaveSurveyDetails";

        public const string Pcp = "facets/api/v1/MemberPCPChange/GetPCPByBookCode";
        public const string PcpChange = "facets/api/v1/MemberPCPChange/MemberPCPInsert";

        /// <summary>
        /// The controller segment is spelled MemberPcpChange here but MemberPCPChange in Pcp and
        /// PcpChange. Each constant keeps its own casing.
        /// </summary>
        public const string PcpSearch = "facets/api/v1/MemberPcpChange/pcp";
        /// <summary>
        /// This is the only route here on API version v1.1. All the others use v1.
        /// </summary>
        public const string CareLocations = "omcmobile/api/v1.1/CareLocations/care-locations";
        public const string Referrals = "ar/api/v1/SearchReferral/MemberReferralsBySubscriberId";

        // Copy of PDF endpoints
        public const string MemberIdCard = "crystalreport/api/v1/ays/GetFiservMemberIdCardSidesAsBase64PngImages";
        /// <summary>
        /// Each crystalreport route from here to InvoicePdf names a StreamOut action. MemberIdCard
        /// above is the only one named for Base64 PNG output.
        /// </summary>
        public const string SummaryOfBenefitsAndCoverageDocument = "crystalreport/api/v1/sbc/StreamOutSbcReportByMember";
        public const string ExplantionOfBenefits = "crystalreport/api/v1/ays/StreamOutEOBByclaimId";
        public const string PlanDocument = "crystalreport/api/v1/memberkit/StreamOutMemberKit";
        public const string InvoicePdf = "crystalreport/api/v1/BillingDocuments/StreamOutMemberInvoice";

		// Touch Works
		public const string Medications = "touchworks/api/v1/Medications/GetPatientMedications";
		public const string Vitals = "touchworks/api/v1/Vitals/GetPatientVitals";
		public const string Immunizations = "touchworks/api/v1/immunizations";
		public const string TestResults = "touchworks/api/v1/results";
		public const string TestResultDetails = "touchworks/api/v1/Results/GetResultItems";
		public const string TestDocuments = "touchworks/api/v1/Documents/GetScannedDocumentContent";
		public const string Problems = "touchworks/api/v1/Problems/GetPatientActiveProblems";
		public const string Allergens = "touchworks/api/v1/allergens";
		/// <summary>
		/// Differs from TestDocuments only by the trailing 1 in the action name, so the two
		/// constants point at different routes.
		/// </summary>
		public const string ScannedDocuments = "touchworks/api/v1/Documents/GetScannedDocumentContent1";

        public const string AppleWalletIdCard = "facets/api/v1/mobile/ios/get-member-id-card-pass";

		#region EPMP

		/// <summary>
		/// Path segment casing differs between services (PdfUACompliance, TORVERELMobile, omcmobile);
		/// keep it as written in case the server matches routes case-sensitively.
		/// </summary>
		public const string EpmpEligible = "PdfUACompliance/api/v1/epmp/mobile/is-eligible";
        public const string EpmpAlerts = "PdfUACompliance/api/v1/epmp/mobile/alerts";
        /// <summary>
        /// EpmpEligible, EpmpAlerts and EpmpEmailUpdate share the epmp/mobile prefix and differ
        /// only in their last segment.
        /// </summary>
        public const string EpmpEmailUpdate = "PdfUACompliance/api/v1/epmp/mobile/email";

		#endregion

		#region Device Notification Management

        public const string ConfigureDeviceForNotificatons = "TORVERELMobile/api/v1/pushnotifications/configure-device";
        public const string DeviceNotificationSettings = "TORVERELMobile/api/v1/pushnotifications/device-info";

        #endregion

        /// <summary>
        /// An absolute URL over plain http, unlike the relative service paths.
        /// </summary>
        public const string LanguageAssistanceDocument = "http://www.memberplan.example/~/media/Files/PDF/NVStandard15Taglines.ashx";
        
        /// <summary>
        /// An absolute https URL on a different host from LanguageAssistanceDocument.
        /// </summary>
        public const string Features = "https://api-public.memberportal.example/features/feature-flags";
    }
}
