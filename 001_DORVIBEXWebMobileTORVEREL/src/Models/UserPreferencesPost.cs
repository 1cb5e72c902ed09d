/*
 * Bundles a member number and an effective date with a list of preferences.
 */
using System;
using System.Collections.Generic;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class UserPreferencesPost
    {
        public string MemberNumber { get; set; }
        public DateTime EffectiveDate { get; set; }
        public List<UserPreference> Preferences { get; set; }
    }
}
