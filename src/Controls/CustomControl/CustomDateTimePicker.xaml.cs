/*
 * Provides date entry made of a text box, a button and a popup calendar, all tied to the nullable
 * Value dependency property. Typed text is committed on focus loss by parsing it exactly with
 * StringFormat and the invariant culture. Picking a calendar date sets Value and closes the popup.
 * Every change to Value, whether from these paths or from a binding, rewrites the text through the
 * property-changed callback, so the text always shows the value in canonical form.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Common.Helper.Extention;

namespace VisualApplicationFramework.Controls.CustomControl
{
    public partial class CustomDateTimePicker : UserControl
    {
        /// <summary>
        /// Defaults to null, which shows as empty text.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(DateTime?), typeof(CustomDateTimePicker), new UIPropertyMetadata(null, PropertyChangedCallback));
        /// <summary>
        /// This property has no change callback, so changing StringFormat alone does not reformat
        /// the shown text. The new format takes effect at the next Value change or focus loss.
        /// </summary>
        public static readonly DependencyProperty StringFormatProperty = DependencyProperty.Register("StringFormat", typeof(string), typeof(CustomDateTimePicker), new UIPropertyMetadata("dd/MM/yyyy"));

        public DateTime? Value
        {
            get { return (DateTime?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public string StringFormat
        {
            get { return (string)GetValue(StringFormatProperty); }
            set { SetValue(StringFormatProperty, value); }
        }

        /// <summary>
        /// Built in code and used as the popup's child. Its selection is not updated when Value
        /// changes through the text box or a binding.
        /// </summary>
        private System.Windows.Controls.Calendar _calendar;

        public CustomDateTimePicker()
        {
            this.InitializeComponent();

            PART_TextBox.LostFocus += PART_TextBox_LostFocus;

            PART_Button.Content = new Image { Source = CiD.GetImageResource(VisualApplicationFramework.LocalResources.Resources.Calendar_Img) };
            PART_Button.Click += Button_Click;

            _calendar = new System.Windows.Controls.Calendar();
            PART_Popup.Child = _calendar;
            _calendar.SelectedDatesChanged += _calendar_SelectedDatesChanged;
        }

        /// <summary>
        /// Keeps the text box in step with Value, written with StringFormat and the invariant
        /// culture that the text is parsed back with; a null Value clears the text.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            CustomDateTimePicker control = ((CustomDateTimePicker)dependencyObject);
            DateTime? date = ((DateTime?)args.NewValue);

            if (date == null)
            {
                control.PART_TextBox.Text = "";
            }
            else
            {
                control.PART_TextBox.Text = date.Value.ToString(control.StringFormat, CultureInfo.InvariantCulture);
            }

        }

        private void PART_TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = this.PART_TextBox.Text;
            // Clearing the text sets Value to null, and the callback turns that back into empty
            // text.
            if (text.IsNullOrEmpties())
            {
                this.SetValue(ValueProperty, null);
                return;
            }
            // Text that still shows Value leaves it as it is, so a time the format hides is kept.
            if (Value.HasValue && text == Value.Value.ToString(StringFormat, CultureInfo.InvariantCulture))
                return;

            // A successful parse sets Value, and the callback then rewrites the text in the
            // canonical form.
            if (DateTime.TryParseExact(text, this.StringFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result))
            {
                this.SetValue(ValueProperty, result);
            }
            else
            {
                // Text that fails to parse is discarded: the text is restored from the current
                // Value, or cleared when there is none.
                PART_TextBox.Text = Value.HasValue ? Value.Value.ToString(StringFormat, CultureInfo.InvariantCulture) : "";
            }
        }

        private void _calendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selecting a date replaces any time of day held in Value. The popup closes only when
            // the selection actually changes.
            this.Value = _calendar.SelectedDate;
            PART_Popup.IsOpen = false;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.PART_Popup.IsOpen = true;
        }
    }
}
