/*
 * Holds in-memory app state that other services read, such as the selected member used by the
 * report downloads. Alerts start as an empty list and the alert action starts shown.
 */
using System.Collections.Generic;

using DORVIBEX.Web.Mobile.TORVEREL.Models;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public class AppStateService : IAppStateService
    {
        public IEnumerable<EpmpAlert> EpmpAlerts { get; set; } = new List<EpmpAlert>();
        public bool ShowEpmpAlertAction { get; set; } = true;
        public UserInfo LoggedInUserInfo { get; set; }
        public MemberProfile SelectedProfile { get; set; }
        public MemberDetails SelectedMember { get; set; }
        public bool? EpmpEnabled { get; set; }
    }
}
