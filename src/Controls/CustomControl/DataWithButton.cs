/*
 * Builds a button whose content, made through CiD helpers, stacks a group box under the given
 * header, holding one bold label per data string, above a row with the bitmap and fieldKey as its
 * caption. mainObject is then handed to CiD.AddChild with this button. Data keeps the strings;
 * Model is not set here.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using VisualApplicationFramework.LocalResources;

namespace VisualApplicationFramework.Controls.CustomControl {
    public class DataWithButton : Button {
        public object Model { get; set; }
        public string[] Data { get; set; }

        public DataWithButton(FrameworkElement mainObject, string fieldKey, string[] data, FrameworkElement header, Bitmap bitmapButton) {
            Data = data;

            Style = CiD.GetStyle("ButtonTextBox");
            var subPanel = CiD.AddStackPanel(this, StackPanelDictionary.StackPanelVerticalList, false);
            Content = subPanel;

            var group=CiD.AddGroupBox(subPanel, header, GroupBoxDictionary.GroupBoxCard);
            var dataPanel=CiD.AddStackPanel(group, StackPanelDictionary.StackPanelVerticalList, false);

            // data must not be null; an empty array leaves the group box with no labels.
            foreach (var s in data) {
                CiD.AddLabel(dataPanel,s,LabelDictionary.LabelAddControlBold);
            }

            var buttonPanel = CiD.AddStackPanel(subPanel, StackPanelDictionary.StackPanelHorizontalList, false);
            CiD.AddImage(buttonPanel,bitmapButton,ImageDictionary.ImageButtonBase);
            CiD.AddLabel(buttonPanel,fieldKey,LabelDictionary.LabelEnrollFace);

            CiD.AddChild(this,mainObject);
        }
    }
}
