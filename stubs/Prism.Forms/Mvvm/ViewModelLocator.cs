// Stand-in for Prism.Forms (not served by any package registry): the attached property that gives a
// page its view model from the container.
using Prism.Navigation;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Mvvm")]
[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Behaviors")]

namespace Prism.Mvvm
{
    /// <summary>
    /// AutowireViewModel="True" (set in XAML during InitializeComponent, or by the navigation service
    /// when the XAML leaves it unset) resolves the page's view model from the container, with a
    /// navigation service bound to that page, and makes it the BindingContext.
    /// </summary>
    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty =
            BindableProperty.CreateAttached("AutowireViewModel", typeof(bool), typeof(ViewModelLocator), false, propertyChanged: OnAutowireViewModelChanged);

        public static bool GetAutowireViewModel(BindableObject bindable) => (bool)bindable.GetValue(AutowireViewModelProperty);

        public static void SetAutowireViewModel(BindableObject bindable, bool value) => bindable.SetValue(AutowireViewModelProperty, value);

        private static void OnAutowireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var viewModelType = PageNavigationRegistry.GetViewModelType(bindable.GetType());
            if (!(bool)newValue || PrismApplicationBase.Current == null || viewModelType == null)
                return;

            bindable.BindingContext = PageNavigationService.CreateFromContainer(viewModelType, new PageNavigationService(bindable as Page));
        }
    }
}
