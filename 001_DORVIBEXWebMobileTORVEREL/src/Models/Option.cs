/*
 * A survey answer choice whose selection state notifies bindings but stays out of JSON.
 */
using Newtonsoft.Json;
using System.ComponentModel;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class Option : INotifyPropertyChanged
    {
        public int? OptionId { get; set; }
        public string OptionText { get; set; }

        private bool _isSelected;
        [JsonIgnore]
        public bool IsSelected 
        { 
            get => _isSelected;
            // Raises PropertyChanged on every set, even when the value is unchanged.
            set 
            {
                _isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
