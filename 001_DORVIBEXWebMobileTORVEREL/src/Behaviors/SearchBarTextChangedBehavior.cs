/*
 * Makes a SearchBar run its SearchCommand on every text change and pass it the new text, so
 * searching follows typing.
 */
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Behaviors
{
    public class SearchBarTextChangedBehavior : Behavior<SearchBar>
    {
        protected override void OnAttachedTo(SearchBar bindable)
        {
            base.OnAttachedTo(bindable);

            bindable.TextChanged += Bindable_TextChanged;
        }

        protected override void OnDetachingFrom(SearchBar bindable)
        {
            base.OnDetachingFrom(bindable);

            bindable.TextChanged -= Bindable_TextChanged;
        }

        private void Bindable_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is SearchBar bindable)
            {
                // The ?. skips the call when no SearchCommand is bound, so an unbound bar throws
                // nothing while the user types.
                bindable.SearchCommand?.Execute(e.NewTextValue);
            }
        }
    }
}
