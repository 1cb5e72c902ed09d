// Stand-in for Prism.Forms (not served by any package registry): page lifecycle callbacks.
namespace Prism.AppModel
{
    /// <summary>
    /// Called on a page created by navigation (and on its view model) when the page's Appearing /
    /// Disappearing events fire, i.e. when the platform shows or hides it.
    /// </summary>
    public interface IPageLifecycleAware
    {
        void OnAppearing();

        void OnDisappearing();
    }
}
