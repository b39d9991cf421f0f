// Stand-in for the date and time pickers of Xceed.Wpf.Toolkit (package Extended.Wpf.Toolkit), which
// the package registry does not serve. Written from the library's callers only.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Xceed.Wpf.Toolkit.Primitives;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// How a picker shows its value: ShortTime as "t", FullDateTime as "F".
    /// </summary>
    public enum DateTimeFormat
    {
        ShortTime,
        FullDateTime
    }

    /// <summary>
    /// Holds a DateTime? Value edited as text in its Format. It opens no calendar or time drop-down,
    /// so CalendarDisplayMode and TimeFormat are only held.
    /// </summary>
    public class DateTimePicker : UpDownBase<DateTime>
    {
        public static readonly DependencyProperty FormatProperty = DependencyProperty.Register("Format", typeof(DateTimeFormat), typeof(DateTimePicker), new FrameworkPropertyMetadata(DateTimeFormat.FullDateTime, (d, e) => ((DateTimePicker)d).ShowValue()));
        public static readonly DependencyProperty TimeFormatProperty = DependencyProperty.Register("TimeFormat", typeof(DateTimeFormat), typeof(DateTimePicker));
        public static readonly DependencyProperty CalendarDisplayModeProperty = DependencyProperty.Register("CalendarDisplayMode", typeof(CalendarMode), typeof(DateTimePicker));
        public static readonly DependencyProperty DefaultValueProperty = DependencyProperty.Register("DefaultValue", typeof(DateTime?), typeof(DateTimePicker));

        public DateTimeFormat Format
        {
            get { return (DateTimeFormat)GetValue(FormatProperty); }
            set { SetValue(FormatProperty, value); }
        }

        /// <summary>
        /// The value an empty picker takes when it gets keyboard focus, for the user to edit.
        /// </summary>
        public DateTime? DefaultValue
        {
            get { return (DateTime?)GetValue(DefaultValueProperty); }
            set { SetValue(DefaultValueProperty, value); }
        }

        protected override string ConvertValueToText()
        {
            return Value.HasValue ? Value.Value.ToString(Format == DateTimeFormat.ShortTime ? "t" : "F", CultureInfo.CurrentCulture) : string.Empty;
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            if (!Value.HasValue && DefaultValue.HasValue)
            {
                Commit(DefaultValue);
            }
            base.OnGotKeyboardFocus(e);
        }
    }

    /// <summary>
    /// Picker of a time of day, shown as ShortTime; a typed time takes today's date.
    /// </summary>
    public class TimePicker : DateTimePicker
    {
        public TimePicker()
        {
            Format = DateTimeFormat.ShortTime;
        }
    }
}
