/*
 * Identifies a PCP by provider and group IDs, their names, and a book code.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class PcpModel
    {
        public string ProviderId { get; set; }
        public string GroupId { get; set; }
        public string ProviderName { get; set; }
        public string GroupName { get; set; }
        public string BookCode { get; set; }
    }
}
