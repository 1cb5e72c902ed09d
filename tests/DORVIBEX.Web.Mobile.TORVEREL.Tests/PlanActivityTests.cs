/*
 * Drives the plan activity and billing pages as the test user and checks the printed output.
 * Session types the sign-in commands first and returns the output from the HomePage screen on.
 * Here After returns everything from a command's first echo to the end, so an assertion on it can
 * match a later screen too. The claim test relies on this to find the Explanation of Benefits page
 * after the claim details.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace DORVIBEX.Web.Mobile.TORVEREL.Tests
{
    /// <summary>
    /// Plan activity and billing, as alex (a family of four) uses them from the host: claims, the PDF viewer,
    /// prior authorizations, referrals, the PCP / OB/GYN change and invoices.
    /// </summary>
    public class PlanActivityTests
    {
        /// <summary>
        /// A fresh install: welcome, skip verification, sign in as alex, skip notifications; then the commands.
        /// Returns the screens from HomePage on.
        /// </summary>
        private static string Session(StandIns standIns, params string[] commands)
        {
            var screens = standIns.Start(new[] { "tap 1", "tap 1", "tap 1", "alex", "tap 2" }.Concat(commands).ToArray());
            // Searching from the "> alex" echo finds the tap 2 that skips the notifications
            // question, where HomePage begins.
            return screens.Substring(screens.IndexOf("> tap 2", screens.IndexOf("> alex")));
        }

        /// <summary>The screens printed from the first time the command was typed on.</summary>
        private static string After(string screens, string command) => screens.Substring(screens.IndexOf("> " + command));

        [Fact]
        public void ClaimsListRefreshesAndAClaimShowsItsLinesCodesAndExplanationOfBenefits()
        {
            using (var s = new StandIns())
            {
                // menu, tap 6 (Plan Activity), tap 3 (claims), pull to refresh, tap 4 (a claim),
                // and tap 3 (its Explanation of Benefits).
                var screens = Session(s, "menu", "tap 6", "tap 3", "pull", "tap 4", "tap 3");

                var pulled = After(screens, "pull");
                Assert.Contains("=== Claim History (MyClaimsPage) ===", pulled);
                Assert.Contains("Provider: Valley Imaging Center", pulled);
                Assert.Contains("Provider: Desert Family Clinic · Billed Amount: $240.00 · You May Owe: $20.00 · Status: Paid", pulled);
                var detail = After(screens, "tap 4");
                Assert.Contains("=== Claim Details (ClaimsDetailPage) ===", detail);
                Assert.Contains("[label] C2400101", detail);
                Assert.Contains("[label] Office visit, established patient", detail);
                Assert.Contains("[label] Payment reflects the contracted rate with your plan provider.", detail);
                Assert.Contains("[tap] <f15c> · View Explanation of Benefits", detail);
                Assert.Contains("=== Explanation of Benefits (PdfViewerPage) ===", detail);
            }
        }

        [Fact]
        public void PdfViewerShowsTheSavedFileClosesAndSaysSoWhenTheDocumentIsEmpty()
        {
            using (var s = new StandIns())
            {
                // The paid claim's EOB, closed; then the pending claim's EOB, which is still empty and keeps the saved file.
                var screens = Session(s, "menu", "tap 6", "tap 3", "tap 4", "tap 3", "tap 1", "back", "tap 3", "tap 3", "answer Ok");

                // The viewer is given this fixed file under the data folder's files directory, and
                // the last assertion reads its size on disk.
                var file = Path.Combine(s.DataFolder, "files", "pdf_viewer_file.pdf");
                Assert.Contains($"[web] file:///android_asset/pdfjs/web/viewer.html?file=file://{file}", screens);
                Assert.Contains("=== Claim Details (ClaimsDetailPage) ===", After(screens, "tap 1"));
                Assert.Contains("No document available at this time. Please check later.", screens);
                Assert.Contains("=== Claim Details (ClaimsDetailPage) ===", After(screens, "answer Ok"));
                Assert.NotEqual(0, new FileInfo(file).Length);
            }
        }

        [Fact]
        public void PriorAuthorizationOpensWithItsDetails()
        {
            using (var s = new StandIns())
            {
                // tap 4 on Plan Activity lists prior authorizations, and tap 3 opens one whose
                // details are checked below.
                var screens = Session(s, "menu", "tap 6", "tap 4", "tap 3");

                Assert.Contains("Authorization: PA1001 · M54.50 - Low back pain · Approved", screens);
                var detail = After(screens, "tap 3");
                Assert.Contains("=== Prior Authorization Details (PriorAuthDetailsPage) ===", detail);
                Assert.Contains("[label] 72148 - MRI lumbar spine", detail);
                Assert.Contains("[label] Valley Imaging Center", detail);
            }
        }

        [Fact]
        public void ReferralsListTheFamilysReferralsOfTheLastYear()
        {
            using (var s = new StandIns())
            {
                // Only the text from the referrals page on is checked.
                var screens = After(Session(s, "menu", "tap 6", "tap 5"), "tap 5");

                Assert.Contains("=== Referrals (ReferralsPage) ===", screens);
                Assert.Contains("Patient Name: Alex Alvarez · Category: Orthopedics", screens);
                Assert.Contains("Patient Name: Sofia Alvarez · Category: Otolaryngology", screens);
                Assert.DoesNotContain("Dermatology", screens);
            }
        }

        [Fact]
        public void ObGynChangeIsOfferedToAFemaleMemberAndStoredByTheServer()
        {
            using (var s = new StandIns())
            {
                // Alex's own (Change) link on Home: no provider type, no Save before a provider is picked,
                // nor once the member is chosen again after a pick.
                var screens = Session(s, "tap 8", "tap 7", "type 10 Nguyen", "tap 11", "tap 11", "answer Alex Alvarez",
                    "back", "tap 10", "answer Maria Alvarez", "menu", "tap 1",
                    "pick 7 OB/GYN", "tap 8", "type 11 Nair", "tap 12", "tap 11", "answer OK", "answer OK");

                // Cut at the next command's echo, so only the screen printed for tap 8 is checked.
                var alex = After(screens, "tap 8").Substring(0, After(screens, "tap 8").IndexOf("> tap 7"));
                Assert.Contains("[entry] Member Name: \"Alex Alvarez\"", alex);
                Assert.DoesNotContain("[picker] Select Provier Type", alex);
                Assert.DoesNotContain("[button] Save", alex);
                // From the first tap 11 on, a Save button must appear.
                Assert.Contains("[button] Save", After(screens, "tap 11"));
                // Between choosing the member again and back, the provider field is reset and no
                // Save is shown.
                var again = After(screens, "answer Alex Alvarez").Substring(0, After(screens, "answer Alex Alvarez").IndexOf("> back"));
                Assert.Contains("[entry] \"Select New Provider...\"", again);
                Assert.DoesNotContain("[button] Save", again);
                // After OB/GYN is picked for the other member, the page shows her current OB/GYN.
                Assert.Contains("[entry] Current Provider: \"Dr. Lena Ortiz\"", After(screens, "pick 7 OB/GYN"));
                Assert.Contains("Change your OB/GYN to Dr. Priya Nair?", screens);
                Assert.Contains("Your request has been submitted.", screens);

                // A new start signed in by fingerprint must show the new OB/GYN, so the change
                // outlived the session.
                Assert.Contains("OBGYN: Dr. Priya Nair", s.Start("finger yes"));
            }
        }

        [Fact]
        public void InvoicesOfTheLastTwoYearsMarkWhatIsOwedAndOpenTheirPdf()
        {
            using (var s = new StandIns())
            {
                // menu, tap 5 (billing), tap 3 (invoices) and tap 3 again (an invoice's PDF).
                // After, taken from the first tap 3, covers both pages.
                var screens = Session(s, "menu", "tap 5", "tap 3", "tap 3");

                var list = After(screens, "tap 3");
                Assert.Contains("=== Invoices (InvoicesPage) ===", list);
                // An invoice with nothing paid is marked in red, and a paid one shows <f105>
                // instead.
                Assert.Contains("Billed: $412.50 · Paid: $0.00 (in red)", list);
                Assert.Contains("Billed: $412.50 · Paid: $412.50 · <f105>", list);
                Assert.DoesNotContain("$398.00", list);
                // \s+ lets any line breaks and indentation separate the header, toolbar and web
                // lines.
                Assert.Matches(new Regex(@"=== Invoice \(PdfViewerPage\) ===\s+\[toolbar\] 1\. ic_close\.png\s+\[web\] \S+pdf_viewer_file\.pdf"), screens);
            }
        }
    }
}
