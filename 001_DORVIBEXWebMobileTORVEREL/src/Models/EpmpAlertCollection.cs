/*
 * Named observable group of alerts. A null item list gives an empty group instead of failing, and
 * changes notify bound views.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class EpmpAlertCollection : ObservableCollection<EpmpAlert>
    {
        public EpmpAlertCollection(string name, IEnumerable<EpmpAlert> items = null)
            :base(items ?? Enumerable.Empty<EpmpAlert>())
        {
            Name = name;
        }
        public string Name { get; set; }
    }
}
