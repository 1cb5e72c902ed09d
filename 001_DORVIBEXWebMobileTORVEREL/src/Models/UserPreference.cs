/*
 * A user preference with its options. The chosen option is kept as an ID for JSON and as an object
 * that is excluded from JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class UserPreference : INotifyPropertyChanged
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public long? SelectedOptionId { get; set; }
        public object Value { get; set; }
        public List<PreferenceOption> Options { get; set; }
        /// <summary>
        /// Not serialized, so only SelectedOptionId is sent or read.
        /// </summary>
        [JsonIgnore]
        public PreferenceOption SelectedOption { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given property name when anything is subscribed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class PreferenceOption
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public long PreferenceId { get; set; }
    }
}
