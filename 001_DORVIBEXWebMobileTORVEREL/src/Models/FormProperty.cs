/*
 * Wraps one form field's value with an invalid flag and error messages. Value and IsInvalid notify
 * bound views only when they change, and ErrorMessages notifies on add and remove.
 */
using Prism.Mvvm;
using System.Collections.ObjectModel;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class FormProperty<T> : BindableBase
    {
        private T _value;
        private bool _isInvalid;

        public T Value
        {
            get { return _value; }
            set { SetProperty(ref _value, value); }
        }

        public bool IsInvalid
        {
            get { return _isInvalid; }
            set { SetProperty(ref _isInvalid, value); }
        }

        public ObservableCollection<string> ErrorMessages { get; set; } = new ObservableCollection<string>();

    }
}
