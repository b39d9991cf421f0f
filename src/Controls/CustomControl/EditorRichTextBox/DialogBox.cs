/*
 * Shows modal Windows Forms dialogs from a WPF app and returns plain results: a WPF color from the
 * color picker, or the chosen path from the open or save file dialog. Each method creates, shows
 * and disposes its own dialog. A cancelled dialog gives a default value rather than an exception.
 */
using System.Windows.Forms;
using System.Windows.Media;

namespace VisualApplicationFramework.Controls.CustomControl.EditorRichTextBox
{
    public static class DialogBox 
    {
        /// <summary>
        /// Open a color dialog window
        /// </summary>
        public static Color Pick()
        {
                using (var colorDialog = new ColorDialog())
                {

                    // If the user cancels, this stays a default Color with all four channels zero.
                    var color = new Color();

                    colorDialog.AllowFullOpen = true;
                    colorDialog.FullOpen = true;

                    if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // The dialog returns a System.Drawing color but the method returns a
                        // System.Windows.Media one, so the channels are copied one at a time.
                        color.A = colorDialog.Color.A;
                        color.B = colorDialog.Color.B;
                        color.G = colorDialog.Color.G;
                        color.R = colorDialog.Color.R;
                    }

                    return color;
            }
        }

        /// <summary>
        /// Open a file diaglog
        /// </summary>
        public static string SelectFile()
        {
            using (OpenFileDialog openDlg = new OpenFileDialog())

            {
                openDlg.InitialDirectory = "C:\\";
                openDlg.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";
                // FilterIndex is 1-based, so 2 preselects the All files entry.
                openDlg.FilterIndex = 2;
                openDlg.RestoreDirectory = true;


                if ((openDlg.ShowDialog()) == System.Windows.Forms.DialogResult.OK)
                {
                    return openDlg.FileName;
                }
                // An empty string, not null, signals that the dialog was cancelled.
                return "";
            }

        }

        /// <summary>
        /// Open a save dialog
        /// </summary>
        public static string SaveFile()
        {
            using (SaveFileDialog saveDlg = new SaveFileDialog())

            {
                saveDlg.InitialDirectory = "C:\\";
                saveDlg.Filter = "htm files (*.htm)|*.htm|html files (*.html)|*.html";
                // This preselects the second filter, the .html entry.
                saveDlg.FilterIndex = 2;
                saveDlg.RestoreDirectory = true;


                if ((saveDlg.ShowDialog()) == System.Windows.Forms.DialogResult.OK)
                {
                    return saveDlg.FileName;
                }
                return "";
            }

        }
    }
}
