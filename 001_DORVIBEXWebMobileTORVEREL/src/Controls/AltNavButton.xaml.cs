using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Controls
{
    /// <summary>
    /// A plain secondary link: an SVG icon and a description; tapping it runs Command.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AltNavButton : ContentView
    {
        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(
            nameof(Description), typeof(string), typeof(AltNavButton), null, BindingMode.OneWay);

        public static readonly BindableProperty SvgUrlProperty = BindableProperty.Create(
            nameof(SvgUrl), typeof(string), typeof(AltNavButton), null, BindingMode.OneWay);

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
            nameof(Command), typeof(ICommand), typeof(AltNavButton), null, BindingMode.OneWay);

        public AltNavButton()
        {
            InitializeComponent();

            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    if (Command != null && Command.CanExecute(null))
                    {
                        Command.Execute(null);
                    }
                })
            });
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
    }
}
