// Stand-in for the up-downs of Xceed.Wpf.Toolkit (package Extended.Wpf.Toolkit), which the package
// registry does not serve. Written from the library's callers only.
using System;
using System.Globalization;
using System.Numerics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit.Primitives
{
    /// <summary>
    /// Text box holding a typed Value: the value is shown through ConvertValueToText, and typed text
    /// is read back through ConvertTextToValue on Enter or when the box loses keyboard focus.
    /// </summary>
    public abstract class UpDownBase<T> : TextBox where T : struct, IComparable<T>, IFormattable, IParsable<T>
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(T?), typeof(UpDownBase<T>), new FrameworkPropertyMetadata(null, OnValueChanged, CoerceValue));
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(T?), typeof(UpDownBase<T>), new FrameworkPropertyMetadata(null, (d, e) => d.CoerceValue(ValueProperty)));
        public static readonly DependencyProperty FormatStringProperty = DependencyProperty.Register("FormatString", typeof(string), typeof(UpDownBase<T>), new FrameworkPropertyMetadata(null, (d, e) => ((UpDownBase<T>)d).ShowValue()));
        public static readonly DependencyProperty AutoSelectBehaviorProperty = DependencyProperty.Register("AutoSelectBehavior", typeof(AutoSelectBehavior), typeof(UpDownBase<T>));
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(UpDownBase<T>));

        public T? Value
        {
            get { return (T?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Lowest value: a smaller Value is raised to it.
        /// </summary>
        public T? Minimum
        {
            get { return (T?)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public string FormatString
        {
            get { return (string)GetValue(FormatStringProperty); }
            set { SetValue(FormatStringProperty, value); }
        }

        public AutoSelectBehavior AutoSelectBehavior
        {
            get { return (AutoSelectBehavior)GetValue(AutoSelectBehaviorProperty); }
            set { SetValue(AutoSelectBehaviorProperty, value); }
        }

        /// <summary>
        /// The box the text is edited in.
        /// </summary>
        protected TextBox TextBox
        {
            get { return this; }
        }

        /// <summary>
        /// The value the text stands for: Value while the text is the one shown for it, otherwise
        /// the typed text read back.
        /// </summary>
        protected T? TextValue
        {
            get { return Text == ConvertValueToText() ? Value : ConvertTextToValue(Text); }
        }

        protected virtual string ConvertValueToText()
        {
            return Value.HasValue ? Value.Value.ToString(FormatString, CultureInfo.CurrentCulture) : string.Empty;
        }

        /// <summary>
        /// Null for empty text or text that cannot be read.
        /// </summary>
        protected virtual T? ConvertTextToValue(string text)
        {
            return T.TryParse(text, CultureInfo.CurrentCulture, out T value) ? value : null;
        }

        /// <summary>
        /// Sets Value, then shows it again, so the text is reformatted even when Value is unchanged.
        /// </summary>
        protected void Commit(T? value)
        {
            SetCurrentValue(ValueProperty, value);
            ShowValue();
        }

        protected void ShowValue()
        {
            Text = ConvertValueToText();
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Key == Key.Enter)
            {
                Commit(TextValue);
            }
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            Commit(TextValue);
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (AutoSelectBehavior == AutoSelectBehavior.OnFocus)
            {
                SelectAll();
            }
        }

        /// <summary>
        /// With OnFocus, a click into the unfocused box only focuses it, so the click does not
        /// move the caret and undo the selection.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            if (AutoSelectBehavior == AutoSelectBehavior.OnFocus && !IsKeyboardFocusWithin)
            {
                Focus();
                e.Handled = true;
            }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var upDown = (UpDownBase<T>)d;
            upDown.ShowValue();
            upDown.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }

        private static object CoerceValue(DependencyObject d, object value)
        {
            T? minimum = ((UpDownBase<T>)d).Minimum;
            return value is T typed && minimum.HasValue && typed.CompareTo(minimum.Value) < 0 ? minimum.Value : value;
        }
    }

    /// <summary>
    /// Up-down of a number: the Up and Down keys step the value by Increment; an empty box steps
    /// to Minimum, or zero.
    /// </summary>
    public abstract class NumericUpDown<T> : UpDownBase<T> where T : struct, INumber<T>
    {
        public T? Increment { get; set; } = T.One;

        protected override T? ConvertTextToValue(string text)
        {
            return T.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out T value) ? value : null;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                T? value = TextValue;
                T step = Increment ?? T.Zero;
                Commit(!value.HasValue ? Minimum ?? T.Zero : e.Key == Key.Up ? value.Value + step : value.Value - step);
                e.Handled = true;
            }
        }
    }
}

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Whether an up-down selects all its text when it gets focus.
    /// </summary>
    public enum AutoSelectBehavior
    {
        Never,
        OnFocus
    }

    public class IntegerUpDown : Primitives.NumericUpDown<int>
    {
    }

    public class LongUpDown : Primitives.NumericUpDown<long>
    {
    }

    public class DoubleUpDown : Primitives.NumericUpDown<double>
    {
    }

    /// <summary>
    /// Edits a TimeSpan as text; it has no step keys.
    /// </summary>
    public class TimeSpanUpDown : Primitives.UpDownBase<TimeSpan>
    {
    }
}
