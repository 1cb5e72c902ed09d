/*
 * Pairs an action and a target with a resource key string.
 */
using System;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class ResourceClaim
    {
        public string Action { get; set; }
        public string Target { get; set; }
        public string ResourceKey { get; set; }
    }
}
