/*
 * Name and description of a claim message code, with a ShowBorder flag that starts true and raises
 * PropertyChanged on every set.
 */
using System.ComponentModel;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class ClaimMessageCode : INotifyPropertyChanged
    {
        private bool _showBorder = true;
        public bool ShowBorder
        {
            get { return _showBorder; }
            set
            {
                _showBorder = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ShowBorder)));
            }
        }
        public string Name { get; set; }
        public string Description { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
