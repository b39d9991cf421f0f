/*
 * Edits a duration stored as a tick count in a long up-down control. The step starts from the base
 * time part given at construction, double-clicking a unit in the text switches it, and Minimum is
 * pinned to that starting step. When Format is set, text and value are converted with TimeSpan
 * custom formatting and exact invariant-culture parsing. Without Format, the base control's plain
 * number handling is used. The unit markers matched on double-click are read from a shared format
 * resource.
 */
using System;
using System.Globalization;
using System.Windows.Input;
using Common.Helper.Extention;
using Common.StringFormat;
using Xceed.Wpf.Toolkit;

namespace VisualApplicationFramework.Controls.CustomControl
{
    public class CustomTimeSpanUpDown : LongUpDown
    {

        /// <summary>
        /// A TimeSpan custom format string. When it is null or empty, all three conversions here
        /// fall back to raw tick numbers.
        /// </summary>
        public string Format { get; set; }
        public BaseTimePart BaseTimePart { get; set; }

        string _day;
        string _hour;
        string _minute;
        string _second;
        string _millisecond;

        public CustomTimeSpanUpDown(BaseTimePart baseTimePart)
        {
            // Splitting on single quotes puts each quoted literal at an odd index, so indexes one
            // to nine are taken as the day to millisecond markers. The resource needs at least
            // five quoted parts, or this indexing throws.
            string[] arrStr = LR_StringFormat.DaysHoursMinutesSecondsMilliseconds.Split('\'');
            _day = arrStr[1].Trim();
            _hour = arrStr[3].Trim();
            _minute = arrStr[5].Trim();
            _second = arrStr[7].Trim();
            _millisecond = arrStr[9].Trim();

            this.BaseTimePart = baseTimePart;
            // Each case sets the step in ticks. For example, Hour gives 36,000,000,000 ticks, and
            // Millisecond steps by 100 ms, which is 1,000,000 ticks. A value outside these cases
            // leaves Increment as the base class set it.
            switch (this.BaseTimePart)
            {
                case BaseTimePart.Day:
                    this.Increment = new TimeSpan(1, 0, 0, 0).Ticks;
                    break;

                case BaseTimePart.Hour:
                    this.Increment = new TimeSpan(1, 0, 0).Ticks;
                    break;
                case BaseTimePart.Minute:
                    this.Increment = new TimeSpan(0, 1, 0).Ticks;
                    break;
                case BaseTimePart.Second:
                    this.Increment = new TimeSpan(0, 0, 1).Ticks;
                    break;
                case BaseTimePart.Millisecond:
                    this.Increment = new TimeSpan(0, 0, 0, 0, 100).Ticks;
                    break;
                    

            }

            // Minimum is fixed to the starting step and is not changed on double-click. With base
            // Minute, the value cannot go below one minute even after switching to a one-second
            // step.
            this.Minimum = this.Increment;

            this.MouseDoubleClick += CustomTimeSpanUpDown_MouseDoubleClick;
            

        }

        private void CustomTimeSpanUpDown_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if(this.TextBox!=null)
            {
                // A double-click selects one word of the text. The checks run from day to
                // millisecond, and the first marker the selection ends with wins. A selection that
                // ends in none of them keeps the current step.
                var selectedText = this.TextBox.SelectedText.Trim();
                if (selectedText.EndsWith(_day))
                {
                    this.Increment = new TimeSpan(1, 0, 0, 0).Ticks;
                } else if (selectedText.EndsWith(_hour))
                {

                    this.Increment = new TimeSpan(1, 0, 0).Ticks;
                }
                else if (selectedText.EndsWith(_minute))
                {

                    this.Increment = new TimeSpan(0, 1, 0).Ticks;
                }
                else if (selectedText.EndsWith(_second))
                {

                    this.Increment = new TimeSpan(0, 0, 1).Ticks;
                }
                else if (selectedText.EndsWith(_millisecond))
                {
                    this.Increment = new TimeSpan(0, 0, 0, 0, 100).Ticks;
                }
            }
        }

        protected override string ConvertValueToText()
        {
            if (Format.IsNullOrEmpties())
                return base.ConvertValueToText();

            if (!this.Value.HasValue)
                return string.Empty;
            // Value is a tick count, so it converts straight to a TimeSpan. For example,
            // 900,000,000 ticks is a minute and a half, which is then formatted with Format.
            TimeSpan timeSpan = new TimeSpan(this.Value.Value);
            return timeSpan.ToString(this.Format);
        }

        protected override long? ConvertTextToValue(string text)
        {
            if (Format.IsNullOrEmpties())
                return base.ConvertTextToValue(text);

            if (text.IsNullOrEmpties())
                return null;
            // Text that does not match Format is read as Minimum rather than rejected. With base
            // Hour, the text "abc" becomes 36,000,000,000 ticks, not the previous value.
            if (TimeSpan.TryParseExact(text, Format, CultureInfo.InvariantCulture, out TimeSpan timeSpan))
                return timeSpan.Ticks;
            else
                return this.Minimum;
        }

        /// <summary>
        /// Reads the displayed text, not Value; without Format the text is the tick count, and with
        /// Format set, text that does not match throws instead of returning null.
        /// </summary>
        public TimeSpan? ToTimeSpan()
        {
            if (Format.IsNullOrEmpties())
            {
                // Without Format, the displayed text is read as a tick count in the current
                // culture, and NumberStyles.Any lets group separators through.
                if (long.TryParse(this.Text, NumberStyles.Any, CultureInfo.CurrentCulture, out long ticks))
                    return new TimeSpan(ticks);
                else
                    return null;
            }

            if (this.Text.IsNullOrEmpties())
                return null;

            return TimeSpan.ParseExact(this.Text, Format, CultureInfo.InvariantCulture);
        }


    }
}
