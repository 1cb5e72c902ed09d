using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Prism;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Services;
using Prism.Events;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Controls
{
    /// <summary>
    /// Entry that validates on losing focus and reshapes text as it is typed, by MaskType and by a
    /// literal Mask; invalid values switch text and placeholder to ErrorColor.
    /// </summary>
    public class ValidationEntry : Entry
    {
        public static readonly BindableProperty RequiredProperty =
            BindableProperty.Create(nameof(Required), typeof(bool), typeof(ValidationEntry), false);

        public static readonly BindableProperty MaskTypeProperty =
			BindableProperty.Create(nameof(MaskType), typeof(MaskType), typeof(ValidationEntry), MaskType.Undefined);

		public static readonly BindableProperty ValidationTypeProperty =
			BindableProperty.Create(nameof(ValidationType), typeof(ValidationType), typeof(ValidationEntry), ValidationType.Undefined);

		public static readonly BindableProperty MaskProperty =
			BindableProperty.Create(nameof(Mask), typeof(string), typeof(ValidationEntry), null, propertyChanged: OnMaskChanged);

		public static readonly BindableProperty ErrorColorProperty =
			BindableProperty.Create(nameof(ErrorColor), typeof(Color), typeof(ValidationEntry), Color.Red);

		public static readonly BindableProperty ErrorTextProperty =
			BindableProperty.Create(nameof(ErrorText), typeof(string), typeof(ValidationEntry), string.Empty, BindingMode.TwoWay);

		public static readonly BindableProperty CustomRegExMaskProperty =
		BindableProperty.Create(nameof(CustomRegExMask), typeof(string), typeof(ValidationEntry), string.Empty);

        public ValidationEntry ()
        {
            // Material visual is set before any colors are applied, so SetEntryColors always works
            // on the Material renderer.
            this.Visual = VisualMarker.Material;

            TextChanged += ValidationEntry_TextChanged;
        }
        
		// Properties to be set by the end user
        public bool Required
        {
            get { return (bool)GetValue(RequiredProperty); }
            set { SetValue(RequiredProperty, value); }
        }

        public MaskType MaskType
        {
            get { return (MaskType)GetValue(MaskTypeProperty); }
            set { SetValue(MaskTypeProperty, value); }
        }

        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }
		/// <summary>
		/// Caches every non-'X' mask character by index so each keystroke need not rescan the mask.
		/// Example: mask "XXX-XX-XXXX" gives {3:'-', 6:'-'}.
		/// </summary>
		private static void OnMaskChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var entry = (ValidationEntry)bindable;

			var mask = (string)newValue;
			// A null or empty mask clears the cache, which turns off literal insertion in the text
			// handler.
			if (string.IsNullOrEmpty(mask))
			{
				entry._positions = null;
				return;
			}

			var positions = new Dictionary<int, char>();
			for (var i = 0; i < mask.Length; i++)
			{
				if (mask[i] != 'X')
					positions.Add(i, mask[i]);
			}
			entry._positions = positions;
		}

		public ValidationType ValidationType
        {
            get { return (ValidationType)GetValue(ValidationTypeProperty); }
            set { SetValue(ValidationTypeProperty, value); }
        }

        public Color ErrorColor
        {
            get { return (Color)GetValue(ErrorColorProperty); }
            set { SetValue(ErrorColorProperty, value); }
        }

        public string ErrorText
        {
            get { return (string)GetValue(ErrorTextProperty); }
            set { SetValue(ErrorTextProperty, value); }
        }

		public string CustomRegExMask
		{
			get { return (string)GetValue(CustomRegExMaskProperty); }
			set { SetValue(CustomRegExMaskProperty, value); }
		}

		// Public Methods
		// ------------------
		
		public void Validate ()
        {

            // Required only decides the empty case; a non-empty required value with a
            // ValidationType is still overwritten by the switch below.
            if (IsEnabled)
            {
                if (Required)
                {
                    // This field is required so ensure it is not
                    // empty and perform futher validation if not
                    if (String.IsNullOrEmpty(Text))
                    {
                        IsValid = false;
                        return;
                    }
                    else if (!String.IsNullOrEmpty(Text))
                    {
                        // required and not-empty: valid unless the
                        // type's check below says otherwise
                        IsValid = true;
                    }
                }

                switch (ValidationType)
                {
                    // DateRange and Undefined have no format check and leave IsValid as already
                    // set.
                    case ValidationType.DateRange:
                        break;
                    case ValidationType.MemberNumber:
                        // verify it's a valid member number
                        IsValid = ValidationService.IsValidMemberNumber(Text);
                        break;
                    case ValidationType.Date:
                        // verify it's a valid date
                        IsValid = ValidationService.IsDate(Text);
                        break;
                    case ValidationType.Email:
                        // verify it's a valid email address
                        IsValid = ValidationService.IsValidEmail(Text);
                        break;
                    case ValidationType.Phone:
                        // verify it's a valid phone number
                        IsValid = ValidationService.IsValidPhone(Text);
                        break;
                    case ValidationType.Zipcode:
                        // verify it's a valid zipcode
                        IsValid = ValidationService.IsValidZipCode(Text);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // The Validatable displays as disabled.
                // Disabled forms are considered valid.
                IsValid = true;
            }
        }
		
		/// <summary>
		/// Indicates whether entry contains a valid value
		/// </summary>
        private bool _isValid = true;
        /// <summary>
        /// The setter repaints on every assignment, even when the value has not changed.
        /// </summary>
        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                _isValid = value;
                SetEntryColors(value);
            }
        }
        

		// Overrides
		// ---------
		
		/// <summary>
		/// Handles on focused events for Validationable
		/// </summary>
		/// <param name="propertyName"></param>
		protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Focus clears the error colors while the user edits; losing focus runs Validate, so
            // errors show only after leaving the field.
            if (propertyName == VisualElement.IsFocusedProperty.PropertyName)
            {
                if (IsFocused)
                {
                    // Call on focused removed colors.
                    // User is trying to update field.
                    SetEntryColors(true);
                }
                else
                {
                    Validate();
                }
            }
		}

		// Private Members
		// -------------------

		private IDictionary<int, char> _positions;

		/// <summary>
		/// Handles the text changed event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event arguments.</param>
		private void ValidationEntry_TextChanged (object sender, TextChangedEventArgs e)
		{
			var entry = (ValidationEntry)sender;

            if (IsEnabled)
            {
                if (e.NewTextValue != e.OldTextValue)
                {
                    // Revalidates while typing only when already invalid or just cleared, so a
                    // fixed value loses its error color at once without flagging half-typed input.
                    if (!_isValid || String.IsNullOrEmpty(e.NewTextValue))
                    {
                        Validate();
                    }

                    if (this.MaskType != MaskType.Undefined && !String.IsNullOrEmpty(e.NewTextValue))
                    {
                        var newText = e.NewTextValue;
						// Only the last character is checked, so the filters below assume typing
						// at the end; a paste or a middle edit is judged by its final character.
						var newChar = e.NewTextValue.Substring(e.NewTextValue.Length - 1);

                        switch (this.MaskType)
                        {
							case MaskType.MemberNumber:
								// Over 12 characters, or 11 letters/digits with no separator,
								// becomes "9 chars-2 chars". Example: "ABC12345601" becomes
								// "ABC123456-01"; at 12 or more the two come from index 10,
								// skipping the separator position.
								if (newText.Length > 12 || ((newText.Length == 11) && newText.All(char.IsLetterOrDigit)))
								{
									var suffixStart = (newText.Length >= 12) ? 10 : 9;

									this.Text = $"{newText.Substring(0, 9)}-{newText.Substring(suffixStart, 2)}";
								}
								else if (!(newText.Length > 9) && !newText.All(c => Char.IsLetterOrDigit(c)))
								{
									this.Text = new string(newText.Where(c => Char.IsLetterOrDigit(c)).ToArray());
								}
								else if (newText.Length >= 9 && (newText.Length > e.OldTextValue?.Length))
								{
									var suffix = (newText.Length >= 10) ? newText.Substring(9, newText.Length - 9) : String.Empty;
									suffix = new string(suffix.Where(c => Char.IsLetterOrDigit(c)).ToArray());
									this.Text = $"{newText.Substring(0, 9)}-{suffix}";
								}
                            
								break;
							case MaskType.NumbersOnly:
								var reNum = new Regex("\\d$");
								if (!reNum.Match(newChar).Success)
								{
									// Replace removes every occurrence of that character, not just
									// the last one typed.
									this.Text = newText.Replace(newChar, String.Empty);
								}
								break;
							case MaskType.LettersOnly:
								var reLet = new Regex("[a-zA-Z]+");
								if (!reLet.Match(newChar).Success)
								{
									this.Text = newText.Replace(newChar, String.Empty);
								}
								break;
							case MaskType.NoSpecialChars:
								// The negative lookahead drops underscore from \w, leaving letters
								// and digits.
								var reLetNum = new Regex("(?!_)\\w");
								if (!reLetNum.Match(newChar).Success)
								{
									this.Text = newText.Replace(newChar, String.Empty);
								}
								break;
							case MaskType.UpperCase:
								// Setting Text fires TextChanged again; the second pass sees equal
								// old and new text and stops.
								this.Text = newText.ToUpperInvariant();
								break;
							case MaskType.Custom:
								// An empty CustomRegExMask matches anything, so no character is
								// removed.
								var reCustom = new Regex(this.CustomRegExMask);
								if (!reCustom.Match(newChar).Success)
								{
									this.Text = newText.Replace(newChar, String.Empty);
								}
								break;
							default:
							     break;
							}

                        
                    }

					if (!string.IsNullOrEmpty(Mask))
					{
						// Whitespace-only text is left as is when a mask is set.
						if (string.IsNullOrWhiteSpace(e.NewTextValue) || _positions == null)
						{
							return;
						}

						var text = e.NewTextValue;

						// Only the last character is dropped, so one keystroke past the mask
						// length is undone; longer pasted text is cut one character per
						// TextChanged pass.
						if (text.Length > Mask.Length)
						{
							// Cannot add text beyond the Mask length.
							entry.Text = text.Remove(text.Length - 1);
							return;
						}

						// Pairs are taken in insertion order, which is ascending index, so each
						// inserted literal shifts later characters before the next index is
						// checked.
						foreach (var kvPair in _positions)
						{
							// If text length has met mask position
							// value, continue on, else stop. Since we
							// parse entire string with each text
							// change, then we need to ensure characters
							// are only added at the positions where
							// Mask values are stated.
							if (text.Length >= kvPair.Key + 1)
							{
								var value = kvPair.Value.ToString();

								if (text.Substring(kvPair.Key, 1) != value)
								{
									text = text.Insert(kvPair.Key, value);
								}
							}
						}

						// Update text if it has been updated
						if (e.NewTextValue != text)
						{
							entry.Text = text;
						}
					}

				}
            }
        }

        /// <summary>
        /// Sets the text and placeholder colors.
        /// Uses the error color if invalid and 
        /// the default colors if valid.
        /// </summary>
        /// <param name="isValid">If set to <c>true</c> is valid.</param>
        void SetEntryColors (bool isValid)
        {
            if (!isValid)
            {
                this.TextColor = this.ErrorColor;
                this.PlaceholderColor = this.ErrorColor;
            }
            else
            {
                this.TextColor = Color.Default;
                // Requires a "PrimaryBlueColor" entry in the app resources; without it this
                // indexer throws.
                this.PlaceholderColor = (Color)App.Current.Resources["PrimaryBlueColor"];
            }
        }
	}
	
}
