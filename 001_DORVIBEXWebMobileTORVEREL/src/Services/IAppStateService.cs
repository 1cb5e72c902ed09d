/*
 * Holds shared session state for the logged-in user: the user info, the selected profile and
 * member, and EPMP status. EpmpEnabled is nullable, so null is a third state distinct from true
 * and false.
 */
using System.Collections.Generic;
using DORVIBEX.Web.Mobile.TORVEREL.Models;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface IAppStateService
    {
        UserInfo LoggedInUserInfo { get; set; }

        MemberProfile SelectedProfile { get; set; }

        MemberDetails SelectedMember { get; set; }

        bool? EpmpEnabled { get; set; }

        IEnumerable<EpmpAlert> EpmpAlerts { get; set; }

        bool ShowEpmpAlertAction { get; set; }
    }
}
