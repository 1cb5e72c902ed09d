/*
 * Implements a panel that slides up from the bottom and snaps to one of the modes in lockStates.
 * Each mode's integer value is read as a percentage of the panel's Height and becomes an upward
 * TranslationY. While a pan runs, the panel follows the finger from the last resting offset in y.
 * When the pan ends, it snaps to the nearest mode through the OpenMode setter. Taps toggle between
 * fully open and closed. The setter animates the panel, stores the resting offset, and chooses the
 * easing for the next call from isSwipeUp.
 */
using System;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SlideUpPanel : ContentView
    {
        /// <summary>
        /// Resting TranslationY after the last snap; pan offsets are added to it.
        /// </summary>
        private double y;

        public static readonly BindableProperty OpenModeProperty = BindableProperty.Create(
            nameof(OpenMode), typeof(SlideUpModesEnum), typeof(SlideUpPanel), SlideUpModesEnum.Closed, BindingMode.TwoWay);

        private SlideUpModesEnum[] lockStates = new SlideUpModesEnum[]
        {
            SlideUpModesEnum.Closed,
            SlideUpModesEnum.HalfOpen,
            SlideUpModesEnum.FullOpen
    };

        /// <summary>
        /// Chooses the easing for the next OpenMode set; the setter updates it after each
        /// animation.
        /// </summary>
        private bool isSwipeUp = true;

        public SlideUpPanel()
        {
            InitializeComponent();
        }

        public View SlideUpContent
        {
            get
            {
                return mainContent.Content;
            }
            set
            {
                mainContent.Content = value;
            }
        }

        public SlideUpModesEnum OpenMode
        {
            get { return (SlideUpModesEnum)GetValue(OpenModeProperty); }
            set
            {
                SetValue(OpenModeProperty, value);

                var easing = isSwipeUp ? Easing.SpringIn : Easing.SpringOut;
                // For a mode valued 50 and a Height of 800, this gives 400, which becomes a
                // TranslationY of -400.
                var newTranslationY = (((int)value / 100.0) * Height);
                // Math.Min(0, -1000) is -1000, so the upward shift is capped at 1000 units; a mode
                // valued 150 with Height 800 gives -1200, clamped to -1000.
                var limited = Math.Max(Math.Min(0, -1000), -Math.Abs(newTranslationY));

                this.containerFrame.Padding = new Thickness(0, 0, 0, this.Height * 0.05);

                if (value == SlideUpModesEnum.FullOpen)
                {
                    this.TranslateTo(X, limited, 150, easing);
                    this.isSwipeUp = false;
                }
                else if (value == SlideUpModesEnum.HalfOpen)
                {
                    this.TranslateTo(X, limited, 150, easing);
                    this.isSwipeUp = false;
                }
                else
                {
                    this.TranslateTo(X, limited, 450, easing);
                    this.isSwipeUp = true;
                }

                y = limited;
            }
        }

        protected void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    // Keeps the drag between 0 and -0.85 × Height; with Height 1000, y -200 and
                    // TotalY -900, the sum -1100 becomes -850.
                    var clampedY = Math.Max(Math.Min(0, y + e.TotalY), -Math.Abs(Height * 0.15 - Height));
                    this.TranslateTo(X, clampedY, 20);
                    break;

                case GestureStatus.Completed:

                    // Reads the panel's actual TranslationY rather than summing offsets, so the
                    // snap starts from where the drag animation left the panel.
                    y = TranslationY;
                    SlideUpModesEnum nextMode = this.getClosestLockState(y);
                    // Must run before OpenMode is assigned: isSlidingUp compares against the
                    // current mode, and the setter uses isSwipeUp to pick the easing.
                    this.isSwipeUp = this.isSlidingUp(nextMode);

                    OpenMode = nextMode;

                    break;
            }
        }

        protected void OnTapped(object sender, EventArgs e)
        {
            // Any other mode value leaves OpenMode unchanged.
            if (this.OpenMode == SlideUpModesEnum.Closed || this.OpenMode == SlideUpModesEnum.HalfOpen)
            {
                this.OpenMode = SlideUpModesEnum.FullOpen;
            }
            else if (this.OpenMode == SlideUpModesEnum.FullOpen)
            {
                this.OpenMode = SlideUpModesEnum.Closed;
            }
        }

        protected Boolean isSlidingUp(SlideUpModesEnum nextMode)
        {
            if (OpenMode == SlideUpModesEnum.Closed &&
                (nextMode == SlideUpModesEnum.HalfOpen || nextMode == SlideUpModesEnum.FullOpen))
            {
                return true;
            }
            else if (OpenMode == SlideUpModesEnum.HalfOpen && nextMode == SlideUpModesEnum.FullOpen)
            {
                return true;
            }

            return false;
        }

        protected SlideUpModesEnum getClosestLockState(double translationY)
        {
            // With a Height of zero, percent is NaN or infinity, no difference beats 10000, and
            // Closed is returned.
            double percent = Math.Abs(translationY) / Height;
            double diff = 10000;
            SlideUpModesEnum closest = SlideUpModesEnum.Closed;

            foreach (var state in lockStates)
            {
                var currentDiff = Math.Abs(((int)state / 100.0) - percent);
                // Strict less-than means an exact tie keeps the mode listed earlier in lockStates.
                if (currentDiff < diff)
                {
                    diff = currentDiff;
                    closest = state;
                }
            }

            return closest;
        }
    }
}
