/*
 * Each test starts the server and a fresh data folder through StandIns, drives the app with a
 * command script and checks the printed screens. Most tests first call Start with no commands,
 * which launches the app and quits, so the scripted run is a later start of the same install.
 * After keeps everything printed from the last echo of a command to the end, so an assertion on it
 * passes if that screen or any later one holds the text. A command that was never echoed makes
 * Substring throw.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace DORVIBEX.Web.Mobile.TORVEREL.Tests
{
    /// <summary>
    /// Sign-in and registration jobs, run through the host as a user would.
    /// </summary>
    public class SignInTests
    {
        /// <summary>The text printed after the last command typed (the screen the user ends on).</summary>
        private static string After(string screens, string command) => screens.Substring(screens.LastIndexOf("> " + command, StringComparison.Ordinal));

        [Fact]
        public void SigningInRefusesAnUnknownNameThenShowsTheMembersSummary()
        {
            using (var s = new StandIns())
            {
                s.Start();
                // An unknown name is refused with a message, and a known name passes through the
                // notifications enrollment screen before the summary shown after tap 2.
                var screens = s.Start("tap 1", "nobody", "alex", "tap 2");
                Assert.Contains("We do not recognise the user name nobody.", screens);
                Assert.Contains("=== NotificationsEnrollmentPage ===", screens);
                Assert.Contains("Subscriber: Alex Alvarez", After(screens, "tap 2"));
            }
        }

        [Fact]
        public void AUserWithTwoProfilesPicksTheMemberToSee()
        {
            using (var s = new StandIns())
            {
                s.Start();
                // The choice made with tap 3 on the profile selection screen decides which plan
                // the summary after tap 2 shows.
                var screens = s.Start("tap 1", "bob", "tap 3", "tap 2");
                Assert.Contains("(ProfileSelectionPage) ===", screens);
                Assert.Contains("Plan Type: EPO Silver", After(screens, "tap 2"));
            }
        }

        [Fact]
        public void LeavingTheSignInPageReturnsToTheLoginPage()
        {
            using (var s = new StandIns())
            {
                s.Start();
                var screens = s.Start("tap 1", "back");
                Assert.Contains("=== LoginPage ===", After(screens, "back"));
            }
        }

        [Fact]
        public void TheNextStartOffersTheFingerprint()
        {
            using (var s = new StandIns())
            {
                s.Start();
                // Each Start is a new process on the same data folder, so after this sign-in later
                // launches ask about the fingerprint: no lands on the login page, yes goes
                // straight to the summary.
                s.Start("tap 1", "alex", "tap 2");
                Assert.Contains("=== LoginPage ===", After(s.Start("finger no"), "finger no"));
                Assert.Contains("Subscriber: Alex Alvarez", After(s.Start("finger yes"), "finger yes"));
            }
        }

        [Fact]
        public void RegisteringChecksTheFieldsAndRoutesByTheServersAnswer()
        {
            using (var s = new StandIns())
            {
                // A malformed number and an impossible date come first, then a well-formed number
                // with a date the server does not match, which raises the not-found dialog; after
                // Try Again, the corrected date gets the existing-account message.
                var screens = s.Start("tap 1", "type 4 12345", "type 5 13/45/1980", "type 4 100000001-01", "type 5 03/07/1981", "tap 6",
                    "answer Try Again", "type 5 03/07/1980", "tap 6", "answer OK");
                // The well-formed number is typed while the date field still holds 13/45/1980, so
                // Submit stays disabled.
                Assert.Contains("Submit (disabled)", After(screens, "type 4 100000001-01"));
                Assert.Contains("=== Dialog: Information not found. ===", screens);
                Assert.Contains("You already have a MyPELTENIX account. Please log in.", screens);
                Assert.Contains("[heading] Sign in", After(screens, "answer OK"));
            }
        }

        [Fact]
        public void RegisteringWithAMedicaidIdLinksTheNewSignInToTheMember()
        {
            using (var s = new StandIns())
            {
                // The account form shown right after the new user name signs in must already carry
                // the linked member ID and email; names and zip are then typed before the summary.
                var screens = s.Start("tap 1", "tap 2", "type 4 NV123456789", "type 5 09/09/1990", "tap 6", "answer OK", "carla",
                    "type 2 Carla", "type 3 Cruz", "type 5 89104", "tap 9", "tap 2");
                Assert.Contains("Member ID: \"30000000101\"", After(screens, "carla"));
                Assert.Contains("Email: \"carla.cruz@example.com\"", After(screens, "carla"));
                Assert.Contains("Subscriber: Carla Cruz", After(screens, "tap 2"));
            }
        }

        [Fact]
        public void TheDemoAccountImpersonatesOrAnswersFromTheDemoFiles()
        {
            using (var s = new StandIns())
            {
                s.Start();
                // Answering Yes for the demo name leads to impersonation, where a member number is
                // typed; the output after the final demo command shows that member's employer.
                var impersonated = s.Start("tap 1", "demo", "answer Yes", "type 1 20000000201", "tap 2", "demo");
                Assert.Contains("(ImpersonationPage) ===", impersonated);
                Assert.Contains("Employer: Silver State Individual", After(impersonated, "demo"));

                // The empty line shows the screen again once the claims file has been read. After Log Out, a sign-in
                // is answered by the server again.
                var demo = s.Start("finger no", "tap 1", "demo", "answer No", "tap 2", "menu", "tap 6", "tap 3", "",
                    "menu", "tap 2", "tap 2", "tap 8", "tap 1", "alex");
                Assert.Contains("Plan Type: HMO Gold (demo)", demo);
                Assert.Contains("Provider: Sample Family Practice", After(demo, "tap 3"));
                Assert.Contains("Subscriber: Alex Alvarez", After(demo, "alex"));
            }
        }

        [Fact]
        public void LoggingOutLetsAnotherUserSignIn()
        {
            using (var s = new StandIns())
            {
                s.Start();
                // After logging out and declining the fingerprint, the second user's summary must
                // hold none of the first user's name.
                var screens = s.Start("tap 1", "alex", "tap 2", "tap 2", "tap 8", "finger no", "tap 1", "bob", "tap 1");
                Assert.Contains("=== LoginPage ===", After(screens, "finger no"));
                Assert.Contains("Subscriber: Bob Baker", After(screens, "tap 1"));
                Assert.DoesNotContain("Alex", After(screens, "tap 1"));
            }
        }

        [Fact]
        public void ARegistrationLinkKeepsTheUserName()
        {
            using (var s = new StandIns())
            {
                s.Start();
                // The link is passed as a command, then the secure storage file is read and the
                // user name is looked for as the Base64 text of its UTF-8 bytes.
                s.Start("link https://members.example/register?register_username=newbie42");
                var stored = File.ReadAllText(Path.Combine(s.DataFolder, "SecureStorage.txt"));
                Assert.Contains(Convert.ToBase64String(Encoding.UTF8.GetBytes("newbie42")), stored);
            }
        }
    }
}
