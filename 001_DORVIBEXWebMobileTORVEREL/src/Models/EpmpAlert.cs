/*
 * Alert text in short and long form, with a type and an integer order.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class EpmpAlert
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string LongDescription { get; set; }
        public string Type { get; set; }
        public int Order { get; set; }
    }
}
