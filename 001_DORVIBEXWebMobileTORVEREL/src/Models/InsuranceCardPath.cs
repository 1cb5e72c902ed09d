/*
 * Stored paths for the front and back of an insurance card.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class InsuranceCardPath
    {
        public string FrontCardPath { get; set; }
        public string BackCardPath { get; set; }
    }
}
