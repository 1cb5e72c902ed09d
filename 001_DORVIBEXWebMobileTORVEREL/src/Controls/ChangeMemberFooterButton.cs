using System.Windows.Input;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Controls
{
    /// <summary>
    /// The "Change Member" button at the foot of member pages (App.xaml ChangeMemberFooterTemplate);
    /// tapping it runs Command.
    /// </summary>
    public class ChangeMemberFooterButton : ContentView
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
            nameof(Command), typeof(ICommand), typeof(ChangeMemberFooterButton), null, BindingMode.OneWay);

        public ChangeMemberFooterButton()
        {
            var button = new Button { Text = "Change Member", CornerRadius = 0 };
            button.SetBinding(Button.CommandProperty, new Binding(nameof(Command), source: this));
            Content = button;
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
    }
}
