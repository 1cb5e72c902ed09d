/*
 * Checks that a fresh install shows the welcome flow and that the next start opens on the login
 * page.
 */
using Xunit;

namespace DORVIBEX.Web.Mobile.TORVEREL.Tests
{
    public class AppStartTests
    {
        [Fact]
        public void AFreshInstallWelcomesAndTheNextStartShowsTheLoginPage()
        {
            using (var standIns = new StandIns())
            {
                var firstRun = standIns.Start("tap 1");
                Assert.Contains("=== WelcomePage ===", firstRun);
                Assert.Contains("(MemberVerificationPage) ===", firstRun);

                // Started again on the same instance, so this run sees what the first run left
                // behind.
                var nextRun = standIns.Start();
                Assert.Contains("=== LoginPage ===", nextRun);
                Assert.Contains("[button] Sign In", nextRun);
                Assert.Contains("[tap] Register", nextRun);
            }
        }
    }
}
