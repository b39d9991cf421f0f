/*
 * Static helpers for WPF visuals: turning colour strings into brushes, a shared colour string, and
 * recursively rescaling font and image sizes from base values stored in each element's Tag.
 */
using System.Windows.Media;

namespace VisualApplicationFramework
{
    public static class SM
    {
        /// <summary>
        /// Parses any format BrushConverter accepts, such as "#FF0000" or a named colour, and
        /// returns a frozen brush; on a parse failure it logs and returns null, so callers have to
        /// check.
        /// </summary>
        public static Brush HexToBrush(string hexColor)
        {
            try
            {
                Brush brush = (Brush)new BrushConverter().ConvertFrom(hexColor);
                brush.Freeze(); // per performance
                return brush;
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return null;
            }
        }

        /// <summary>
        /// When parsing fails, it returns a new SolidColorBrush with its default colour,
        /// Transparent, not null.
        /// </summary>
        public static SolidColorBrush HexToSolidColorBrush(string hexColor)
        {
            try
            {
                return new SolidColorBrush((Color)ColorConverter.ConvertFromString(hexColor));
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new SolidColorBrush();
            }
        }
        
        public static string Color { get; set; } = "#004990";

        /// <summary>
        /// Walks the logical tree depth-first and sets each tagged element's size to its Tag value
        /// times scale: Tag 12.0 with scale 1.5 gives FontSize 18. Only a boxed double in Tag
        /// counts, so an int such as 12 is ignored; images get equal Width and Height.
        /// </summary>
        public static void ApplyFontSize(System.Windows.DependencyObject root, double scale)
        {
            foreach (object child in System.Windows.LogicalTreeHelper.GetChildren(root))
            {
                // Logical children can be plain objects such as strings, which are skipped.
                if (!(child is System.Windows.DependencyObject dep)) continue;

                // Element with Tag = original size
                if (dep is System.Windows.Controls.Control ctrl && ctrl.Tag is double size1)
                    ctrl.FontSize = size1 * scale;

                if (dep is System.Windows.Controls.TextBlock tb && tb.Tag is double size2)
                    tb.FontSize = size2 * scale;

                if (dep is System.Windows.Controls.Image img && img.Tag is double size3)
                {
                    img.Width = size3 * scale;
                    img.Height = size3 * scale;
                }

                // Recurses into every dependency object, tagged or not, so nested content is
                // reached.
                ApplyFontSize(dep, scale);
            }
        }
    }
}
