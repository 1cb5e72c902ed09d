/*
 * Drives the coverage and health-record pages as a signed-in member and checks the printed
 * screens. SignedIn puts five commands ahead of the test's own, taking a fresh install to
 * HomePage. Screens cuts the output at each echoed prompt and drops the text before the first one.
 * Skipping five more leaves one string per test command, so screens[i] is what was printed after
 * the i-th command passed in.
 */
using System.Linq;
using Xunit;

namespace DORVIBEX.Web.Mobile.TORVEREL.Tests
{
    /// <summary>
    /// Coverage (copays, plan documents) and health records, as a member signed in on a new phone uses them.
    /// </summary>
    public class CoverageAndHealthRecordsTests
    {
        /// <summary>
        /// Welcome, Skip, Sign In as the user, "Skip for Now" (HomePage), then the commands: returns the screen
        /// printed after each of these commands, in order.
        /// </summary>
        private static string[] SignedIn(StandIns s, string user, params string[] commands) =>
            Screens(s.Start(new[] { "tap 1", "tap 1", "tap 1", user, "tap 2" }.Concat(commands).ToArray())).Skip(5).ToArray();

        /// <summary>The screen printed after each command typed.</summary>
        private static string[] Screens(string output) => output.Split("\n> ").Skip(1).ToArray();

        [Fact]
        public void MedicalCopaysListTheGroupsFilterThemAndOpenAGroupsCopays()
        {
            using (var s = new StandIns())
            {
                // menu is 0, tap 7 (Coverage) is 1 and tap 3 (the medical copay groups) is 2.
                // Typing "urg" into field 3 gives 3, which no longer lists Office Visits, and tap
                // 4 gives 4, a single group's copays.
                var screens = SignedIn(s, "alex", "menu", "tap 7", "tap 3", "type 3 urg", "tap 4");

                Assert.Contains("=== Medical Copay (MedicalCopaysPage) ===", screens[2]);
                Assert.Contains("[row] Office Visits", screens[2]);
                Assert.DoesNotContain("Office Visits", screens[3]);
                Assert.Contains("=== Emergency and Urgent Care (CopayPage) ===", screens[4]);
                // Each row joins its cells with " · ": the service, then each network's label and
                // its copay.
                Assert.Contains("[row] Emergency room · HMO Copay · $250 · Out of Network Copay · $250", screens[4]);
            }
        }

        [Fact]
        public void DentalCopaysShowTheMembersDentalProduct()
        {
            using (var s = new StandIns())
            {
                var screens = SignedIn(s, "alex", "menu", "tap 7", "tap 4");

                Assert.Contains("=== Dental Copay (CopayPage) ===", screens[2]);
                Assert.Contains("[row] Filling · HMO Copay · $25", screens[2]);
            }
        }

        [Fact]
        public void PharmacyCopaysShowEachSupplyByDrugTier()
        {
            using (var s = new StandIns())
            {
                var screens = SignedIn(s, "alex", "menu", "tap 7", "tap 5");

                Assert.Contains("=== Pharmacy Copay (PharmacyCopaysPage) ===", screens[2]);
                // One row per supply, with a copay for each drug tier.
                Assert.Contains("[row] Mail order 90-day supply · Generic · $20 · Brand Name · $70 · Non Preferred · $120", screens[2]);
            }
        }

        [Fact]
        public void CoverageDocumentsOpenInThePdfViewer()
        {
            using (var s = new StandIns())
            {
                // tap 6 opens the summary PDF at screens[2] and tap 1 closes the viewer (its first
                // toolbar item). tap 7 raises the large-file question at screens[4], and answering
                // Load Document opens the plan PDF at screens[5].
                var screens = SignedIn(s, "alex", "menu", "tap 7", "tap 6", "tap 1", "tap 7", "answer Load Document");

                Assert.Contains("=== Summary of Benefits and Coverage (PdfViewerPage) ===", screens[2]);
                // Only the prefix is checked: the viewer gets a file inside this instance's data
                // folder, and its exact name is not asserted.
                Assert.Contains("[web] file:///android_asset/pdfjs/web/viewer.html?file=file://" + s.DataFolder, screens[2]);
                Assert.Contains("The plan document is a large file.", screens[4]);
                Assert.Contains("=== Plan Document (PdfViewerPage) ===", screens[5]);
                Assert.Contains("[web] file:///android_asset/pdfjs/web/viewer.html?file=file://" + s.DataFolder, screens[5]);
            }
        }

        [Fact]
        public void HealthRecordsShowTheChosenFamilyMembersRecords()
        {
            using (var s = new StandIns())
            {
                // screens[2] is the vitals page and screens[5] a test result PDF. From screens[8],
                // after another family member is chosen, the assertions read that member's pages,
                // and from screens[9] on every odd position is a back.
                var screens = SignedIn(s, "alex", "menu", "tap 8", "tap 4", "back", "tap 7", "tap 4", "tap 1", "tap 5",
                    "answer Maria Alvarez", "back", "tap 3", "back", "tap 4", "back", "tap 5", "back", "tap 6", "back", "tap 8");

                Assert.Contains("=== Vitals (VitalsPage) ===", screens[2]);
                // Splitting on the "     -- " line prefix yields one more part than there are such
                // lines, so exactly two are required.
                Assert.Equal(2, screens[2].Split("\n     -- ").Length - 1);
                Assert.Contains("[row] Weight · 188 lb", screens[2]);
                Assert.Contains("=== Test Result (PdfViewerPage) ===", screens[5]);
                Assert.Contains("[web] file:///android_asset/pdfjs/web/viewer.html?file=file://" + s.DataFolder, screens[5]);
                Assert.Contains("Test: CBC with Differential", screens[8]);
                Assert.Contains("Levothyroxine 50 mcg tablet", screens[10]);
                Assert.Contains("[row] Temperature · 98.4 F", screens[12]);
                Assert.Contains("[row] Latex", screens[14]);
                Assert.DoesNotContain("Tdap", screens[16]);
                Assert.Contains("Hypothyroidism", screens[18]);
            }
        }

        [Fact]
        public void SavingTheHealthRecordsAuthorizationHidesHealthRecordsAtOnceAndOnTheNextSignIn()
        {
            using (var s = new StandIns())
            {
                // tap 6 opens the authorization page with its switch on (saved[1]) and tap 1 turns
                // it off. tap 2 returns to MyProfileSettingsPage, and after back the menu at
                // saved[5] already lacks Health Records.
                var saved = SignedIn(s, "alex", "tap 2", "tap 6", "tap 1", "tap 2", "back", "menu");
                Assert.Contains("[switch] on", saved[1]);
                Assert.Contains("[switch] off", saved[2]);
                Assert.Contains("(MyProfileSettingsPage) ===", saved[3]);
                Assert.Contains("[row] Contact Us", saved[5]);
                Assert.DoesNotContain("[row] Health Records", saved[5]);

                // Nothing is skipped here. "finger yes" signs in at next[0], next[1] is the first
                // menu, and next[4] is the reopened authorization page, whose switch must still be
                // off.
                var next = Screens(s.Start("finger yes", "menu", "menu", "tap 2", "tap 6"));
                Assert.Contains("[row] Contact Us", next[1]);
                Assert.DoesNotContain("[row] Health Records", next[1]);
                Assert.Contains("[switch] off", next[4]);
            }
        }
    }
}
