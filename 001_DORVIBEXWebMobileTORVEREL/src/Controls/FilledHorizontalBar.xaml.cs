/*
 * Draws a horizontal bar whose filled share follows FillPercent: each change of the bindable
 * property resizes two grid columns declared in the XAML so that their star widths split ten units
 * between them.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilledHorizontalBar : ContentView
    {
        public FilledHorizontalBar()
        {
            InitializeComponent();
        }

        public double FillPercent
        {
            get { return (double)GetValue(FillPercentProperty); }
            set { SetValue(FillPercentProperty, value); }
        }

        public static readonly BindableProperty FillPercentProperty =
            BindableProperty.Create(
                propertyName: "FillPercent",
                returnType: typeof(double),
                declaringType: typeof(FilledHorizontalBar),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnPercentChanged);

        private static void OnPercentChanged(BindableObject bindable, object oldValue, object newValue)
        {
            FilledHorizontalBar thisBar = (FilledHorizontalBar)bindable;
            // Columns are looked up by their XAML names on every change, so these names must match
            // the markup.
            ColumnDefinition filled = thisBar.FindByName<ColumnDefinition>("FilledColumn");
            ColumnDefinition empty = thisBar.FindByName<ColumnDefinition>("EmptyColumn");

            // A fraction of 0.3 gives 3 filled and 7 empty star units.
            double filledGridLength = (double)newValue * 10;
            double emptyGridLength = 10 - filledGridLength;
            // A side of zero gets an absolute width of 0, so it takes no space.
            filled.Width = new GridLength(filledGridLength, filledGridLength == 0 ? GridUnitType.Absolute : GridUnitType.Star);
            empty.Width = new GridLength(emptyGridLength, emptyGridLength == 0 ? GridUnitType.Absolute : GridUnitType.Star);
        }
    }
}
