/*
 * A tappable navigation tile exposing bindable text, description, image URL, background colour,
 * command and command parameter for XAML. Its own tap recognizer darkens the background for 300
 * ms, runs the bound command if it can execute, then restores the starting colour. Both colours
 * are read by key from application resources, so those keys must exist when the control is
 * constructed.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavigationButton : ContentView
    {
        public static readonly BindableProperty MainTextProperty = BindableProperty.Create(
            nameof(MainText), typeof(string), typeof(NavigationButton), null, BindingMode.OneWay);

        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(
            nameof(Description), typeof(string), typeof(NavigationButton), null, BindingMode.OneWay);

        public static readonly BindableProperty SvgUrlProperty = BindableProperty.Create(
            nameof(SvgUrl), typeof(string), typeof(NavigationButton), null, BindingMode.OneWay);

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
            nameof(Command), typeof(ICommand), typeof(NavigationButton), null, BindingMode.OneWay);

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(
            nameof(CommandParameter), typeof(object), typeof(NavigationButton), null, BindingMode.OneWay);

        public static readonly BindableProperty ButtonBackgroundColorProperty = BindableProperty.Create(
            nameof(ButtonBackgroundColor), typeof(Xamarin.Forms.Color), typeof(NavigationButton), null, BindingMode.OneWay);

        public NavigationButton()
        {
            InitializeComponent();

            // This colour is captured once and restored after every tap, so a colour set from
            // outside is replaced by this value after the next tap.
            var blueBGColor = (Xamarin.Forms.Color)App.Current.Resources["PrimaryBlueColor"];
            ButtonBackgroundColor = blueBGColor;

            GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(async () =>
                {
                    ButtonBackgroundColor = (Xamarin.Forms.Color)App.Current.Resources["PrimaryDarkBlueColor"];
                    // The pause keeps the pressed colour visible before the command runs, and
                    // awaiting it leaves the UI thread free. A second tap during the pause starts
                    // another run of this handler.
                    await Task.Delay(300);

                    // CanExecute gets the same parameter as Execute. With no command bound, a tap
                    // only flashes the colour.
                    if (Command != null && Command.CanExecute(CommandParameter))
                    {
                        Command.Execute(CommandParameter);
                    }

                    // The colour is restored once Execute returns, even if the command is still
                    // working asynchronously.
                    ButtonBackgroundColor = blueBGColor;
                })
            });
        }

        /// <summary>
        /// This property is not bindable. It forwards to the content host named in the XAML, so it
        /// works only after InitializeComponent has run.
        /// </summary>
        public View MainContent
        {
            get { return mainContent.Content; }
            set { mainContent.Content = value; }
        }

        public string MainText
        {
            get { return (string)GetValue(MainTextProperty); }
            set { SetValue(MainTextProperty, value); }
        }

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public string SvgUrl
        {
            get { return (string)GetValue(SvgUrlProperty); }
            set { SetValue(SvgUrlProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public Xamarin.Forms.Color ButtonBackgroundColor
        {
            get { return (Xamarin.Forms.Color)GetValue(ButtonBackgroundColorProperty); }
            set { SetValue(ButtonBackgroundColorProperty, value); }
        }
    }
}
