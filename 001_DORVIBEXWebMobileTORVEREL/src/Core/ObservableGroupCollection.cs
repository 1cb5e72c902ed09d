using System.Collections.ObjectModel;
using System.Linq;

namespace DORVIBEX.Web.Mobile.TORVEREL.Core
{
    /// <summary>
    /// One group of a grouped list: the items of a LINQ grouping, with its key for the header.
    /// </summary>
    public class ObservableGroupCollection<TKey, TItem> : ObservableCollection<TItem>
    {
        public ObservableGroupCollection(IGrouping<TKey, TItem> group)
            : base(group)
        {
            Key = group.Key;
        }

        public TKey Key { get; }
    }
}
