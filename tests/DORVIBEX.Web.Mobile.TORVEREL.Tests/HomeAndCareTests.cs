/*
 * Runs the home, menu, family-member, ID-card and care-option flows and checks the printed
 * screens. SignedIn starts once with no commands and ignores that output. It then starts again
 * with the host options, followed by the login commands and the test's own. After splits the whole
 * output at each echoed prompt and returns the first screen whose echo is exactly the command. A
 * command typed twice is therefore only checked the first time, and tests that need the later
 * repeats filter the split themselves.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace DORVIBEX.Web.Mobile.TORVEREL.Tests
{
    /// <summary>
    /// Home, the menu, family members, ID cards and the care jobs, run as the host runs them, signed in as `alex`
    /// (a family of four; Leo is the teen whose medical info is hidden).
    /// </summary>
    public class HomeAndCareTests
    {
        /// <summary>Signs in as alex on the LoginPage and skips the notifications question: HomePage.</summary>
        private static readonly string[] SignIn = { "tap 1", "alex", "tap 2" };

        /// <summary>A fresh install (first start: WelcomePage), then the next start signs in and types the commands.</summary>
        private static string SignedIn(StandIns s, string[] hostOptions, params string[] commands)
        {
            // This start's output is not used; only its effect on the second start matters.
            s.Start();
            return s.Start(hostOptions, SignIn.Concat(commands).ToArray());
        }

        /// <summary>The screen printed after the typed command (the first one that matches).</summary>
        private static string After(string screens, string command) =>
            screens.Split("\n> ").First(s => s.StartsWith(command + "\n"));

        [Fact]
        public void HomeShowsMedicalAndDentalAccumulatorsAndTheHousehold()
        {
            using (var s = new StandIns())
            {
                // An empty array passes no host options.
                var home = SignedIn(s, new string[0]);
                Assert.Contains("=== MyPELTENIX (HomePage) ===", home);
                Assert.Contains("[label] Out-of-Pocket Maximum", home);
                // Accumulator labels take the form "<first name>: $spent of $limit Spent".
                Assert.Contains("[label] Alex: $780.00 of $6,000.00 Spent", home);
                Assert.Contains("[label] Dental Annual Maximum", home);
                Assert.Contains("[label] Alex: $200.00 of $1,500.00 Spent", home);
                Assert.Contains("[label] Dependent: Sofia Alvarez", home);
                Assert.Contains("[label] Dependent: Leo Alvarez", home);
            }
        }

        [Fact]
        public void TheMenuShowsTheMemberAndOpensItsPages()
        {
            using (var s = new StandIns())
            {
                // menu is typed twice, and After reads only the first menu screen. tap 6 (Plan
                // Activity) and tap 8 (Health Records) are each read once.
                var screens = SignedIn(s, new string[0], "menu", "tap 6", "menu", "tap 8");
                var menu = After(screens, "menu");
                Assert.Contains("[label] Name: Alex Alvarez", menu);
                Assert.Contains("[label] Member #: 10000000101", menu);
                Assert.Contains("[row] Billing and Payments", menu);
                Assert.Contains("[row] Health Records", menu);
                Assert.Contains("=== Plan Activity (PlanActivityHomePage) ===", After(screens, "tap 6"));
                Assert.Contains("=== Health Records (HealthRecordsPage) ===", After(screens, "tap 8"));
            }
        }

        [Fact]
        public void ChangingMemberReloadsAndTheHiddenTeenIsDeniedRestrictedPages()
        {
            using (var s = new StandIns())
            {
                // tap 10 opens the dependent chooser, and the first choice reloads the
                // accumulators for that member. The second tap 10 and choice raise a warning that
                // answer OK dismisses. The one menu shown belongs to the hidden teen, and the tap
                // 3 after tap 5 is refused with Access Denied.
                var screens = SignedIn(s, new string[0], "tap 10", "answer Maria Alvarez", "tap 10", "answer Leo Alvarez",
                    "answer OK", "menu", "tap 5", "tap 3");
                Assert.Contains("=== Dialog: Choose a dependent to view ===", After(screens, "tap 10"));
                Assert.Contains("[label] Maria: $420.00 of $1,500.00 Spent", After(screens, "answer Maria Alvarez"));
                Assert.Contains("=== Dialog: Warning ===", After(screens, "answer Leo Alvarez"));
                var menu = After(screens, "menu");
                Assert.Contains("[label] Name: Leo Alvarez", menu);
                Assert.DoesNotContain("Plan Activity", menu);
                Assert.DoesNotContain("Health Records", menu);
                Assert.Contains("=== Dialog: Access Denied ===", After(screens, "tap 3"));
            }
        }

        [Fact]
        public void TheSavedIdCardCanBeSeenFlippedSharedAndDeletedWithoutSigningIn()
        {
            using (var s = new StandIns())
            {
                var card = SignedIn(s, new string[0], "tap 3", "tap 4", "tap 5", "answer OK");
                // The whole image line is kept so that the same picture can be matched by text in
                // the later run.
                var front = Regex.Match(After(card, "tap 3"), @"\[image\] PNG .*").Value;
                var back = Regex.Match(After(card, "tap 4"), @"\[image\] PNG .*").Value;
                // An empty match would mean that no image line was printed at all.
                Assert.NotEqual("", front);
                Assert.NotEqual(front, back);
                Assert.Contains("=== Dialog: Success ===", After(card, "tap 5"));

                // A new start with no sign-in commands: tap 6 lists the saved cards and tap 2 is
                // typed twice, to show the card and then flip it. tap 3 shares it, and tap 4 asks
                // to delete it.
                var saved = s.Start("back", "tap 6", "tap 2", "tap 2", "tap 3", "tap 4", "answer OK");
                Assert.Contains("[row] Alex Alvarez · Sunrise Builders", After(saved, "tap 6"));
                // tap 2 repeats, so the screens are filtered by hand: the first must hold the
                // saved front image and the second the back.
                var viewer = saved.Split("\n> ").Where(x => x.StartsWith("tap 2\n")).ToList();
                Assert.Contains(front, viewer[0]);
                Assert.Contains(back, viewer[1]);
                Assert.Contains("[phone] share: ", After(saved, "tap 3"));
                Assert.Contains("Are you sure you want to delete this insurance ID card", After(saved, "tap 4"));
                // After answer OK, the saved card list is empty.
                Assert.Contains("[list] (empty)", After(saved, "answer OK"));
            }
        }

        [Fact]
        public void TheAdviceNurseIsCalledFromLoginHomeAndCareOptions()
        {
            using (var s = new StandIns())
            {
                s.Start();
                // Calls the nurse from three places: from the login page before signing in, from
                // Home after it, and from Care Options (menu, tap 3). The first start only clears
                // the welcome flow.
                var screens = s.Start(new[] { "tap 5", "answer Call" }.Concat(SignIn).Concat(new[] { "tap 4", "answer Call",
                    "menu", "tap 3", "tap 4", "answer Call" }).ToArray());
                Assert.Contains("=== Dialog: Advice Nurse ===", After(screens, "tap 5"));
                // Counts dialer lines across the whole output; the pattern does not fix the last
                // two digits of the number.
                Assert.Equal(3, Regex.Matches(screens, @"\[phone\] dialer: 1-800-555-01\d\d").Count);
            }
        }

        [Fact]
        public void NowClinicOpensItsStorePageFromLoginHomeAndCareOptions()
        {
            using (var s = new StandIns())
            {
                s.Start();
                // The same three places, but the clinic dialog is answered with OK instead of
                // Call.
                var screens = s.Start(new[] { "tap 6", "answer OK" }.Concat(SignIn).Concat(new[] { "tap 5", "answer OK",
                    "menu", "tap 3", "tap 5", "answer OK" }).ToArray());
                Assert.Contains("=== Dialog: NowClinic ===", After(screens, "tap 6"));
                // Each OK must open the store page outside the app, three times in all.
                Assert.Equal(3, Regex.Matches(screens, "Opened outside the app: https://play.google.com/store/apps/details").Count);
            }
        }

        [Fact]
        public void FindADoctorOpensTheBrowserFromHomeAndTheWebViewFromCareOptionsAndChangePcp()
        {
            using (var s = new StandIns())
            {
                var screens = SignedIn(s, new string[0], "tap 6", "menu", "tap 3", "tap 3", "menu", "tap 1", "tap 9");
                // The browser and both web views are expected to get this address, built from the
                // server URL and the member's memberCk.
                var url = s.ServerUrl + "/find-a-doctor?memberCk=5101";
                Assert.Contains("[phone] browser: " + url, After(screens, "tap 6"));
                // Captures the [web] line that sits one line below each Find A Doctor header. Both
                // web views, from Care Options and from the PCP change page, must show the same
                // address.
                var webViews = Regex.Matches(screens, @"=== Find A Doctor \(WebViewPage\) ===\n.*\n +\[web\] (.*)").Select(m => m.Groups[1].Value).ToList();
                Assert.Equal(new[] { url, url }, webViews);
            }
        }

        [Fact]
        public void CareLocationsNearTheDeviceFilterAndSearchAnotherArea()
        {
            using (var s = new StandIns())
            {
                // Each option is "latitude,longitude,address". --location sets the device's
                // position and --place the place the typed search resolves to, and the asserted
                // distances are measured from each.
                var screens = SignedIn(s, new[] { "--location", "36.17,-115.14,200 S 3rd St, Las Vegas, NV 89101",
                    "--place", "36.11,-115.24,4800 S Rainbow Blvd, Spring Valley, NV 89103" },
                    "tap 7", "pick 6 Primary Care", "type 4 Spring Valley", "pick 5 2 Mile", "tap 8", "answer Call", "tap 9");
                var near = After(screens, "tap 7");
                // The leading "7." pins the row's position on the page, not just its presence.
                Assert.Contains("7. [row] Downtown Quick Care · Urgent Care · 200 S 4th St · Las Vegas, NV · 0.213 mi", near);
                Assert.Contains("[row] Spring Valley Urgent Care", near);
                var primary = After(screens, "pick 6 Primary Care");
                Assert.Contains("[row] Desert Family Clinic · Primary Care", primary);
                Assert.DoesNotContain("[row] Downtown Quick Care", primary);
                var searched = After(screens, "type 4 Spring Valley");
                Assert.Contains("7. [row] Spring Valley Urgent Care · Urgent Care · 3150 S Rainbow Blvd · Las Vegas, NV · 1.593 mi", searched);
                Assert.Contains("[row] Valley Imaging Center", searched);
                // The 2 mile radius picked in control 5 shortens the searched results.
                Assert.DoesNotContain("[row] Valley Imaging Center", After(screens, "pick 5 2 Mile"));
                Assert.Contains("[phone] dialer: (702) 555-1002", After(screens, "answer Call"));
                // tap 8 and tap 9 act on a listed location: the first places a call and the second
                // asks for map directions.
                Assert.Contains("[phone] maps: directions to 36.133, -115.242", After(screens, "tap 9"));
            }
        }

        [Fact]
        public void BackOnABasePageAsksToSignOutAndSignOutClosesTheApp()
        {
            using (var s = new StandIns())
            {
                // The first back on Coverage asks to sign out, and Cancel stays on the page. The
                // second back, answered with Sign Out, ends the app.
                var screens = SignedIn(s, new string[0], "menu", "tap 7", "back", "answer Cancel", "back", "answer Sign Out");
                Assert.Contains("You are about to be signed out.", After(screens, "back"));
                Assert.Contains("=== Coverage (CoverageHomePage) ===", After(screens, "answer Cancel"));
                Assert.Contains("=== The app has ended ===", After(screens, "answer Sign Out"));
            }
        }
    }
}
