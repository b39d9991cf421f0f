// Stand-in for ColorPicker, MaskedTextBox and RichTextBox of Xceed.Wpf.Toolkit (package
// Extended.Wpf.Toolkit), which the package registry does not serve. Written from the library's
// callers only.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Holds SelectedColor, shown as its code on its own colour; a typed colour name or code is read
    /// back when the box loses keyboard focus, and text that names no colour is dropped.
    /// </summary>
    public class ColorPicker : TextBox
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register("SelectedColor", typeof(Color?), typeof(ColorPicker), new FrameworkPropertyMetadata(null, (d, e) => ((ColorPicker)d).ShowColor()));

        public Color? SelectedColor
        {
            get { return (Color?)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            try
            {
                SelectedColor = Text.Trim().Length == 0 ? null : (Color)ColorConverter.ConvertFromString(Text.Trim());
            }
            catch (FormatException)
            {
            }
            ShowColor();
        }

        private void ShowColor()
        {
            Text = SelectedColor?.ToString() ?? string.Empty;
            Background = SelectedColor.HasValue ? new SolidColorBrush(SelectedColor.Value) : null;
        }
    }

    /// <summary>
    /// Plain TextBox; it applies no mask.
    /// </summary>
    public class MaskedTextBox : TextBox
    {
    }

    /// <summary>
    /// Plain WPF RichTextBox.
    /// </summary>
    public class RichTextBox : System.Windows.Controls.RichTextBox
    {
    }
}
