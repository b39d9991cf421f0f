using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace VisualApplicationFramework.Controls.CustomControl
{
    /// <summary>
    /// Text box for an IPv4 address: typing accepts only digits and dots, up to the 15 characters
    /// of the longest address.
    /// </summary>
    public class IpTextBox : TextBox
    {
        public IpTextBox()
        {
            MaxLength = 15;
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            e.Handled = !e.Text.All(c => char.IsAsciiDigit(c) || c == '.');
            base.OnPreviewTextInput(e);
        }
    }
}
