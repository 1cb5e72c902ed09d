/*
 * Runs the profile, notification, chat, help and contact flows from the host and checks the
 * printed output. SignIn stops after the user name, so each test's first command answers the
 * notifications question: tap 1 allows, tap 2 skips. Then joins that prefix to the test's
 * commands. StandIns takes host options such as --epmp and --mobile-chat in its constructor. A
 * later Start on the same instance signs in with "finger yes".
 */
using Xunit;

namespace DORVIBEX.Web.Mobile.TORVEREL.Tests
{
    /// <summary>
    /// Profile settings, push notifications, secure chat, helpful links, contact us and app settings, run from the host.
    /// </summary>
    public class ProfileAndHelpTests
    {
        /// <summary>A fresh install: past the welcome page to the login page, signed in as alex.</summary>
        private static readonly string[] SignIn = { "tap 1", "tap 1", "tap 1", "alex" };

        /// <summary>
        /// Copies both arrays into a new one, first then next, and leaves the inputs unchanged.
        /// </summary>
        private static string[] Then(string[] first, params string[] next)
        {
            var all = new string[first.Length + next.Length];
            first.CopyTo(all, 0);
            next.CopyTo(all, first.Length);
            return all;
        }

        [Fact]
        public void ProfileSettingsEditContactAddressAndPreferencesAndReadThemBack()
        {
            using (var s = new StandIns())
            {
                // Saving 123 typed into the phone field is refused with Invalid Data. The valid
                // email and phone are then saved, and the address and the communication
                // preferences are each edited and saved in turn.
                var edits = s.Start(Then(SignIn, "tap 2", "tap 2",
                    "tap 2", "type 3 123", "tap 4", "answer OK",
                    "type 2 alex.new@example.com", "type 3 7025559999", "tap 4",
                    "tap 3", "type 1 55 Palm St", "pick 4 Utah", "type 5 84101", "tap 9",
                    "tap 4", "pick 2 Electronic", "pick 4 Text message", "tap 5"));
                Assert.Contains("=== Dialog: Invalid Data ===", edits);
                Assert.Contains("=== Edit Address (MemberAddressPage) ===", edits);
                // The state picker offers exactly these four states, printed in braces.
                Assert.Contains("{Arizona | California | Nevada | Utah}", edits);

                // A new start signed in by fingerprint reopens each page, and the phone typed as
                // 7025559999 is expected back as 702-555-9999. Switching to the other family
                // member shows that member's email disabled.
                var readBack = s.Start("finger yes", "tap 2", "tap 2", "back", "tap 3", "back", "tap 4", "back", "back",
                    "tap 10", "answer Maria Alvarez", "tap 2", "tap 3");
                Assert.Contains("Account Email: \"alex.new@example.com\"", readBack);
                Assert.Contains("Mobile Phone #: \"702-555-9999\"", readBack);
                Assert.Contains("Address: \"55 Palm St\"", readBack);
                Assert.Contains("[picker] State: Utah", readBack);
                Assert.Contains("Select...: Electronic", readBack);
                Assert.Contains("Select...: Text message", readBack);
                Assert.Contains("Email: \"maria.alvarez@example.com\" (disabled)", readBack);
            }
        }
        [Fact]
        public void WithEpmpTheInformationNeededQuestionLeadsToBadgedProfileEntriesThatOpenSso()
        {
            // With --epmp true, sign-in leads to the Information Needed dialog, and the badged
            // entries open SSO pages.
            using (var s = new StandIns("--epmp", "true"))
            {
                var screens = s.Start(Then(SignIn, "tap 2", "answer OK", "tap 4", "tap 5"));
                Assert.Contains("=== Dialog: Information Needed ===", screens);
                Assert.Contains("[row] • Please confirm the email address we have on file.", screens);
                Assert.Contains("[row] Contact Information · 1 · <f105>", screens);
                Assert.Contains("[row] Communication Preferences · 1 · <f105>", screens);
                Assert.Contains("pageName=contact&ssoKey=uhc.torverel.epmp", screens);
                Assert.Contains("pageName=preferences&ssoKey=uhc.torverel.epmp", screens);
            }
        }

        [Fact]
        public void AllowingPushNotificationsRegistersTheDeviceAndTheSettingIsSaved()
        {
            using (var s = new StandIns())
            {
                // tap 1 allows notifications at sign-in, tap 2 then tap 5 open the settings page,
                // and tap 1 turns the switch off before the page is reached again.
                var screens = s.Start(Then(SignIn, "tap 1", "tap 2", "tap 5", "tap 1", "tap 2", "tap 5"));
                Assert.Contains("=== MyPELTENIX (HomePage) ===", screens);
                var settings = screens.Split("(PushNotificationsSettingsPage) ===");
                // Three printed headers split the output into four parts: the first part shows the
                // switch on and the last shows it off.
                Assert.Equal(4, settings.Length);
                Assert.Contains("[switch] on", settings[1]);
                Assert.Contains("[switch] off", settings[3]);
            }
        }

        [Fact]
        public void APushOnALaterStartIsShownAndTappingItOpensItsPageOnceSignedIn()
        {
            using (var s = new StandIns())
            {
                // The first start signs in and allows notifications.
                s.Start(Then(SignIn, "tap 1"));
                // Signed in, two pushes arrive before one is tapped: the notification shown opens the later one's page.
                var screens = s.Start("push Claims|Your claim was paid|MyClaimsPage", "notification",
                    "finger yes", "push Prior auths|Your authorization was approved|MyPriorAuthsPage", "push Claims|Your claim was paid|MyClaimsPage", "notification");
                // Only the text between the notification tap and the fingerprint sign-in is
                // checked: tapping before sign-in leads to the fingerprint prompt.
                Assert.Contains("=== Fingerprint ===", screens.Substring(screens.IndexOf("> notification"), screens.IndexOf("> finger yes") - screens.IndexOf("> notification")));
                Assert.Contains("Notification: Claims | Your claim was paid", screens);
                Assert.Contains("=== Claim History (MyClaimsPage) ===", screens);
                Assert.Contains("Provider: Valley Imaging Center", screens);
                Assert.DoesNotContain("(MyPriorAuthsPage) ===", screens);
            }
        }
        [Fact]
        public void SecureChatLoadsTheMembersChatPageAsksBeforeClosingAndFollowsTheChatFlag()
        {
            using (var s = new StandIns())
            {
                // tap 2 skips notifications, tap 1 opens chat, tap 1 asks to end it, and Yes ends
                // it.
                var screens = s.Start(Then(SignIn, "tap 2", "tap 1", "tap 1", "answer Yes"));
                Assert.Contains("=== Live Chat (SecureChatPage) ===", screens);
                Assert.Contains("\"memberNumber\":\"10000000101\"", screens);
                Assert.Contains("=== Dialog: End Live Chat ===", screens);
                // Only the output after the last Yes is checked, so HomePage must follow the
                // closed chat.
                Assert.Contains("(HomePage) ===", screens.Substring(screens.LastIndexOf("> answer Yes")));
            }
            using (var s = new StandIns("--mobile-chat", "HighVolume"))
            {
                // With HighVolume, opening chat gives the unavailable dialog.
                Assert.Contains("=== Dialog: Chat is currently unavailable. ===", s.Start(Then(SignIn, "tap 2", "tap 1")));
            }
            using (var s = new StandIns("--mobile-chat", "Disabled"))
            {
                // With Disabled, the first toolbar item is the profile icon.
                Assert.Contains("[toolbar] 1. ic_profile.png", s.Start(Then(SignIn, "tap 2")));
            }
        }
        [Fact]
        public void HelpfulLinksOpenWebPagesTheBrowserAndPdfsBeforeAndAfterSignIn()
        {
            using (var s = new StandIns())
            {
                // Before sign-in, links open a web view, the browser and a PDF. After signing in,
                // the menu's tap 9 reopens the links and tap 3 opens a PDF.
                var screens = s.Start("tap 1", "tap 1", "tap 3", "tap 4", "back", "tap 5", "tap 3", "back", "back",
                    "tap 1", "alex", "tap 2", "menu", "tap 9", "tap 3");
                // Carriage returns are removed so the multi-line expectation matches whatever line
                // endings are printed.
                Assert.Contains("=== Helpful Links (HelpfulLinksPage) ===\n[toolbar] 1. ic_close.png\n  2. [row] One Healthcare ID FAQs", screens.Replace("\r", ""));
                Assert.Contains("=== Accessibility (WebViewPage) ===", screens);
                Assert.Contains("[phone] browser: https://member-links.example/privacy-policy", screens);
                Assert.Contains("=== Language Assistance (PdfViewerPage) ===", screens);
                Assert.Contains("=== Member Guide (PdfViewerPage) ===", screens);
                Assert.Contains("[web] file:///android_asset/pdfjs/web/viewer.html?file=file://", screens);
            }
        }

        [Fact]
        public void ContactUsOffersTheSurveyTopicsRefusesABadEmailAndThanksForAValidMessage()
        {
            using (var s = new StandIns())
            {
                // Contact Us is opened from the login page, and its fields are addressed by
                // position. The bad address is typed before tap 9 and the message, then corrected.
                var screens = s.Start("tap 1", "tap 1", "tap 4", "type 2 10000000101", "type 3 Alex", "type 4 Alvarez",
                    "type 5 03/07/1980", "pick 6 Email", "type 7 alex@bad", "tap 9", "type 13 Where is my claim?",
                    "type 7 alex@example.com", "tap 14");
                var fixing = screens.IndexOf("> type 7 alex@example.com");
                // refused runs from the last Contact Us header before the corrected email up to
                // that echo, where the page still holds the bad address with Submit disabled.
                var refused = screens.Substring(screens.LastIndexOf("=== Contact Us", fixing), fixing - screens.LastIndexOf("=== Contact Us", fixing));
                Assert.Contains("Email: \"alex@bad\"", refused);
                Assert.Contains("[button] Submit (disabled)", refused);
                Assert.Contains("[tap] Benefits and coverage", screens);
                Assert.Contains("Thank you for contacting us.", screens);
            }
        }

        [Fact]
        public void AppSettingsOpensThePhonesSettingsForTheApp()
        {
            using (var s = new StandIns())
            {
                // tap 2 skips notifications, tap 2 opens profile settings, and tap 7 opens app
                // settings.
                Assert.Contains("[phone] settings: app info of", s.Start(Then(SignIn, "tap 2", "tap 2", "tap 7")));
            }
        }
    }
}
