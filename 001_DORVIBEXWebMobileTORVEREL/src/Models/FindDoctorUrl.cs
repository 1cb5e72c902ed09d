/*
 * Find-a-doctor address string plus a flag marking it internal.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class FindDoctorUrl
    {
        public string Url { get; set; }
        public bool Internal { get; set; }
    }
}
