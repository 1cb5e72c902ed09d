/*
 * Wraps a single view and lets the user zoom it with pinch or double-duty tap gestures and move it
 * with pan. Four bindable properties drive the behaviour: MinScale and MaxScale bound every zoom,
 * while the two enable flags attach or detach the shared gesture recognizers through their change
 * callbacks. The pinch handler tracks scale from the gesture start and springs back inside the
 * limits when it ends. The tap handler toggles between MinScale and MaxScale. The pan handler
 * accumulates offsets in StartX and StartY across gestures, and a zoom-out tap clears them.
 */
using System;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace DORVIBEX.Web.Mobile.TORVEREL.Controls
{
    public class PinchToZoomContainer : ContentView
    {
        /// <summary>
        /// Each container has its own recognizers, so a gesture on one moves only that container.
        /// </summary>
        private readonly PinchGestureRecognizer pinchGesture = new PinchGestureRecognizer();
        /// <summary>
        /// Tap and pan are attached and detached together by EnableTapZoom, so panning is only
        /// possible while tap zoom is on.
        /// </summary>
        private readonly TapGestureRecognizer tapGesture = new TapGestureRecognizer();
        private readonly PanGestureRecognizer panGesture = new PanGestureRecognizer();

        /// <summary>
        /// A new MinScale immediately animates the current content to that scale, even if the user
        /// had zoomed in further.
        /// </summary>
        public static readonly BindableProperty MinScaleProperty =
            BindableProperty.Create(nameof(MinScale), typeof(double), typeof(PinchToZoomContainer), 1.0, BindingMode.TwoWay, propertyChanged: MinScaleChanged);

        public static readonly BindableProperty MaxScaleProperty =
            BindableProperty.Create(nameof(MaxScale), typeof(double), typeof(PinchToZoomContainer), 3.0, BindingMode.TwoWay);

        /// <summary>
        /// Defaults to false so that the constructor's assignment of true is a real change that
        /// fires the callback.
        /// </summary>
        public static readonly BindableProperty EnablePinchZoomProperty =
            BindableProperty.Create(nameof(EnablePinchZoom), typeof(bool), typeof(PinchToZoomContainer), false, BindingMode.TwoWay, propertyChanged: EnablePinchZoomChanged);

        public static readonly BindableProperty EnableTapZoomProperty =
            BindableProperty.Create(nameof(EnableTapZoom), typeof(bool), typeof(PinchToZoomContainer), false, BindingMode.TwoWay, propertyChanged: EnableTapZoomChanged);

        public PinchToZoomContainer()
        {
            pinchGesture.PinchUpdated += OnPinchUpdated;
            tapGesture.Tapped += OnTapped;
            panGesture.PanUpdated += OnPanUpdated;
            // Since both flags default to false, these assignments change the values, so the
            // changed callbacks run and add the recognizers to GestureRecognizers.
            EnablePinchZoom = true;
            EnableTapZoom = true;
        }

        #region MinScale

        /// <summary>
        /// Does nothing while there is no Content; otherwise animates to the new minimum over 250
        /// ms.
        /// </summary>
        private static void MinScaleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var self = (PinchToZoomContainer)bindable;

            if (self.Content is null) return;
            self.Content.ScaleTo((double)newValue, 250);
        }

        public double MinScale
        {
            get => (double)GetValue(MinScaleProperty);
            set => SetValue(MinScaleProperty, value);
        }

        #endregion

        #region MaxScale

        public double MaxScale
        {
            get => (double)GetValue(MaxScaleProperty);
            set => SetValue(MaxScaleProperty, value);
        }

        #endregion

        #region EnablePinchZoom

        /// <summary>
        /// Runs only when the value actually changes, so repeated assignments of the same value
        /// never add the pinch recognizer twice.
        /// </summary>
        private static void EnablePinchZoomChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var c = (PinchToZoomContainer)bindable;

            if ((bool)newValue) c.GestureRecognizers.Add(c.pinchGesture);
            else c.GestureRecognizers.Remove(c.pinchGesture);
        }

        public bool EnablePinchZoom
        {
            get => (bool)GetValue(EnablePinchZoomProperty);
            set => SetValue(EnablePinchZoomProperty, value);
        }

        #endregion

        #region EnableTapZoom

        private static void EnableTapZoomChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var c = (PinchToZoomContainer)bindable;

            if ((bool)newValue)
            {
                c.GestureRecognizers.Add(c.tapGesture);
                c.GestureRecognizers.Add(c.panGesture);
            }
            else
            {
                c.GestureRecognizers.Remove(c.tapGesture);
                c.GestureRecognizers.Remove(c.panGesture);
            }

        }

        public bool EnableTapZoom
        {
            get => (bool)GetValue(EnableTapZoomProperty);
            set => SetValue(EnableTapZoomProperty, value);
        }

        #endregion

        #region Gesture Handlers

        /// <summary>
        /// Fraction by which a live pinch may pass either limit before Completed springs it back,
        /// e.g. MaxScale 3 allows 3.45 and MinScale 1 allows 0.85.
        /// </summary>
        private const double OVERSHOOT = 0.15;

        private void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            switch (e.Status)
            {
                case GestureStatus.Started:
                    // Remembers the scale at gesture start, and moves the anchor to the pinch
                    // origin so zoom centres under the fingers.
                    StartScale = Content.Scale;
                    Content.AnchorX = e.ScaleOrigin.X;
                    Content.AnchorY = e.ScaleOrigin.Y;
                    break;
                case GestureStatus.Running:
                    // Adds the incremental pinch change scaled by the starting scale, e.g.
                    // StartScale 1, Scale 1.2 and e.Scale 1.05 gives 1.25.
                    var current = Content.Scale + (e.Scale - 1) * StartScale;
                    Content.Scale = Math.Min(MaxScale + (MaxScale * OVERSHOOT), Math.Max(current, MinScale - (MinScale * OVERSHOOT)));
                    break;
                case GestureStatus.Completed:
                    // Only a result outside the limits is animated back; scales inside them are
                    // left as they are.
                    if (Content.Scale > MaxScale)
                        Content.ScaleTo(MaxScale, 250, Easing.SpringOut);
                    else if (Content.Scale < MinScale)
                        Content.ScaleTo(MinScale, 250, Easing.SpringOut);
                    break;
            }
        }

        /// <summary>
        /// Pan offset at the end of the last pan gesture; each new pan adds its running total to
        /// it.
        /// </summary>
        private double StartX, StartY;

        private void OnTapped(object sender, EventArgs e)
        {
            // Tapping a zoomed-in view resets scale, translation and pan origin; tapping at
            // minimum zooms to MaxScale around the centre.
            if (Content.Scale > MinScale)
            {
                Content.ScaleTo(MinScale, 250, Easing.CubicInOut);
                Content.TranslateTo(0, 0, 250, Easing.CubicInOut);
                StartX = StartY = 0;
            }
            else
            {
                Content.AnchorX = Content.AnchorY = 0.5;
                Content.ScaleTo(MaxScale, 250, Easing.CubicInOut);
            }
        }

        private double StartScale;

        private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    // Only a lower bound is applied: the offset cannot go more negative than the
                    // gap between content size and display size (pixels over density, in units).
                    Content.TranslationX = Math.Max(StartX + e.TotalX, -Math.Abs(Content.Width - DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density));
                    Content.TranslationY = Math.Max(StartY + e.TotalY, -Math.Abs(Content.Height - DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density));
                    break;
                case GestureStatus.Completed:
                    // Storing the final offset lets the next pan continue from here instead of
                    // jumping back to zero.
                    StartX = Content.TranslationX;
                    StartY = Content.TranslationY;
                    break;
            }
        }
        #endregion

        private double Clamp(double self, double min, double max)
        {
            return Math.Min(max, Math.Max(self, min));
        }
    }
}
