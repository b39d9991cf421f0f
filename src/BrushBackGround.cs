/*
 * Builds two diagonal WPF gradient brushes for window backgrounds. Each call returns a new brush
 * running from the top-left corner (0,0) to the bottom-right corner (1,1), with two stops at
 * offsets 0.7 and 1.0.
 */
using System.Windows.Media;

namespace VisualApplicationFramework {
   class BrushBackGround {
      public static LinearGradientBrush TitleBackground() {
         LinearGradientBrush linearGradientBrush=new LinearGradientBrush {
            StartPoint=new System.Windows.Point(0,0),
            EndPoint =new System.Windows.Point(1,1)
         };
         // Both stops use the same RGB color, so the brush paints one uniform fill. Offsets before
         // 0.7 take the first stop's color, and the same color holds from there to the corner.
         GradientStop gradientStop=new GradientStop();
         gradientStop.Color=Color.FromRgb(0,73,144);
         gradientStop.Offset=0.7;
         linearGradientBrush.GradientStops.Add(gradientStop);
         gradientStop=new GradientStop();
         gradientStop.Color=Color.FromRgb(0,73,144);
         gradientStop.Offset=1.0;
         linearGradientBrush.GradientStops.Add(gradientStop);
         return linearGradientBrush;
      }

      public static LinearGradientBrush LeftBorderBackground() {
         LinearGradientBrush linearGradientBrush=new LinearGradientBrush {
            StartPoint=new System.Windows.Point(0,0),
            EndPoint =new System.Windows.Point(1,1)
         };
         // Solid blue covers the first 70% of the diagonal, then the fill blends to white at the
         // bottom-right corner.
         GradientStop gradientStop=new GradientStop();
         gradientStop.Color=Colors.Blue;
         gradientStop.Offset=0.7;
         linearGradientBrush.GradientStops.Add(gradientStop);
         gradientStop=new GradientStop();
         gradientStop.Color=Colors.White;
         gradientStop.Offset=1.0;
         linearGradientBrush.GradientStops.Add(gradientStop);
         return linearGradientBrush;
      }
   }
}
