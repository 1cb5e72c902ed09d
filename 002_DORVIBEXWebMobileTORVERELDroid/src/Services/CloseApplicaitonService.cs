/*
 * Closes the app by killing the current Android process, found by its own process id.
 */
using Android.OS;
using DORVIBEX.Web.Mobile.TORVEREL.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.Droid.Services
{
    public class CloseApplicaitonService : ICloseApplicaitonService
    {
        public void CloseApplication()
        {
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }
    }
}
