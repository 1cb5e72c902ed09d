/*
 * Busy indicator view whose only code-behind state is IsBusy, a two-way bindable bool defaulting
 * to false. No change callback is registered here, so its effect comes from bindings in the XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProgressIndicator : ContentView
    {
        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public static readonly BindableProperty IsBusyProperty =
            BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(ProgressIndicator), false, BindingMode.TwoWay);

        public ProgressIndicator()
        {
            InitializeComponent();
        }
    }
}
