/*
 * Extension methods that put a toggle switch into an error, inactive or active look. Each method
 * sets IsChecked and then rebuilds the background brush and text block for both the checked and
 * unchecked sides. Every call creates new brushes and text blocks, which replace whatever the
 * switch showed before. The unchecked side always gets an orange background with the Inactive
 * text. The methods differ only in IsChecked and in the color and text of the checked side.
 */
using System.Windows.Media;
using ToggleSwitch;

namespace VisualApplicationFramework {
   public static class HorizontalToggleSwitchExtensions {
      /// <summary>
      /// Error state: the switch is checked, and its checked side turns red with the OnError text.
      /// </summary>
      public static void ChangeStateOnError(this HorizontalToggleSwitch toggleSwitch) {
         toggleSwitch.IsChecked=true;
         toggleSwitch.CheckedBackground=new SolidColorBrush(CiD.ToMediaColor(System.Drawing.Color.Red));
         toggleSwitch.CheckedContent=CiD.AddTextBlock(null,LocalResources.Resources.OnError,TextBlockDictionary.TextBlockToggleButton);
         toggleSwitch.UncheckedBackground=new SolidColorBrush(CiD.ToMediaColor(System.Drawing.Color.Orange));
         toggleSwitch.UncheckedContent=CiD.AddTextBlock(null,LocalResources.Resources.Inactive,TextBlockDictionary.TextBlockToggleButton);
      }
      //========================================================================
      public static void ChangeStateOnInactive(this HorizontalToggleSwitch toggleSwitch) {
         // The switch is left unchecked, but the checked side is still set to green with the
         // Active text. If the user then flips the switch, it shows the normal active look rather
         // than whatever it showed before.
         toggleSwitch.IsChecked=false;
         toggleSwitch.CheckedBackground=new SolidColorBrush(CiD.ToMediaColor(System.Drawing.Color.Green));
         toggleSwitch.CheckedContent=CiD.AddTextBlock(null,LocalResources.Resources.Active,TextBlockDictionary.TextBlockToggleButton);
         toggleSwitch.UncheckedBackground=new SolidColorBrush(CiD.ToMediaColor(System.Drawing.Color.Orange));
         toggleSwitch.UncheckedContent=CiD.AddTextBlock(null,LocalResources.Resources.Inactive,TextBlockDictionary.TextBlockToggleButton);
      }
      //========================================================================
      public static void ChangeStateOnActive(this HorizontalToggleSwitch toggleSwitch) {
         // Same brushes and texts as the inactive state, except that IsChecked is true, so the
         // green Active side is the one displayed.
         toggleSwitch.IsChecked=true;
         toggleSwitch.CheckedBackground=new SolidColorBrush(CiD.ToMediaColor(System.Drawing.Color.Green));
         toggleSwitch.CheckedContent=CiD.AddTextBlock(null,LocalResources.Resources.Active,TextBlockDictionary.TextBlockToggleButton);
         toggleSwitch.UncheckedBackground=new SolidColorBrush(CiD.ToMediaColor(System.Drawing.Color.Orange));
         toggleSwitch.UncheckedContent=CiD.AddTextBlock(null,LocalResources.Resources.Inactive,TextBlockDictionary.TextBlockToggleButton);
      }
   }
}
