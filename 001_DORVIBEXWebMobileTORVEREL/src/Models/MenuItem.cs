/*
 * Describes navigation menu entries and titled groups of them. An entry names a target page or
 * carries an action or an async external link, and only HidePage notifies bindings when it
 * changes.
 */
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
   public class MenuItem : BindableBase
    {
        public MenuItem(string title, string pageName)
        {
            Title = title;
            PageName = pageName;
        }

        public string Title { get; set; }
        public string PageName { get; set; }
        public string SvgSource { get; set; }
        public string Badge { get; set; }
        private bool _hidePage;
        public int Order { get; set; }
        public bool IsClickable { get; set; } = true;

        public bool HidePage
        {
            get { return _hidePage; }
            set { SetProperty(ref _hidePage, value); }
        }

        public MenuItemAction MenuAction { get; set; }

        public Func<Task<Uri>> ExternalLink { get; set; }

        /// <summary>
        /// Compares this item's Title-based hash with obj's GetHashCode, so two MenuItems with the
        /// same Title count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return GetHashCode().Equals(obj.GetHashCode());
        }

        public override int GetHashCode()
        {
            // A null Title hashes like an empty one, so untitled items all match each other.
            return (Title??"").GetHashCode();
        }

        public override string ToString()
        {
            return Title;
        }

        public Action Action { get; set; }
    }

    /// <summary>
    /// An observable list of menu items with a section title and a visibility flag; neither raises
    /// change notification.
    /// </summary>
    public class MenuItemCollection : ObservableCollection<MenuItem>
    {
        public MenuItemCollection(string title)
        {
            Title = title;
        }

        public string Title { get; set; }
        public bool IsVisible { get; set; } = true;
    }
}
