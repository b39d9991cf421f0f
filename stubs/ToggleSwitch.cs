// Stand-in for the ToggleSwitch package, which the package registry does not serve. Written from
// the library's callers only.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace ToggleSwitch
{
    /// <summary>
    /// Toggle button that shows CheckedContent on CheckedBackground while checked, and
    /// UncheckedContent on UncheckedBackground otherwise.
    /// </summary>
    public class HorizontalToggleSwitch : ToggleButton
    {
        public static readonly DependencyProperty CheckedContentProperty = DependencyProperty.Register("CheckedContent", typeof(object), typeof(HorizontalToggleSwitch), new FrameworkPropertyMetadata(null, OnStateChanged));
        public static readonly DependencyProperty UncheckedContentProperty = DependencyProperty.Register("UncheckedContent", typeof(object), typeof(HorizontalToggleSwitch), new FrameworkPropertyMetadata(null, OnStateChanged));
        public static readonly DependencyProperty CheckedBackgroundProperty = DependencyProperty.Register("CheckedBackground", typeof(Brush), typeof(HorizontalToggleSwitch), new FrameworkPropertyMetadata(null, OnStateChanged));
        public static readonly DependencyProperty UncheckedBackgroundProperty = DependencyProperty.Register("UncheckedBackground", typeof(Brush), typeof(HorizontalToggleSwitch), new FrameworkPropertyMetadata(null, OnStateChanged));

        public object CheckedContent
        {
            get { return GetValue(CheckedContentProperty); }
            set { SetValue(CheckedContentProperty, value); }
        }

        public object UncheckedContent
        {
            get { return GetValue(UncheckedContentProperty); }
            set { SetValue(UncheckedContentProperty, value); }
        }

        public Brush CheckedBackground
        {
            get { return (Brush)GetValue(CheckedBackgroundProperty); }
            set { SetValue(CheckedBackgroundProperty, value); }
        }

        public Brush UncheckedBackground
        {
            get { return (Brush)GetValue(UncheckedBackgroundProperty); }
            set { SetValue(UncheckedBackgroundProperty, value); }
        }

        /// <summary>
        /// The library's switch slides a thumb between its checked and unchecked contents; this
        /// stub has no thumb and shows only the current content, which ShowState copies into
        /// Content, on a plain border.
        /// </summary>
        public HorizontalToggleSwitch()
        {
            // A plain border, so the theme's checked look does not hide the chosen background.
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            border.SetValue(Border.PaddingProperty, new TemplateBindingExtension(PaddingProperty));
            border.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            Template = new ControlTemplate(typeof(HorizontalToggleSwitch)) { VisualTree = border };
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            ShowState();
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            ShowState();
        }

        private static void OnStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((HorizontalToggleSwitch)d).ShowState();
        }

        private void ShowState()
        {
            bool isChecked = IsChecked == true;
            Content = isChecked ? CheckedContent : UncheckedContent;
            Background = isChecked ? CheckedBackground : UncheckedBackground;
        }
    }
}
