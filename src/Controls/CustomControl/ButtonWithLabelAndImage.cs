/*
 * Builds a button whose content is a styled stack panel holding an image and, when the field key
 * is not empty, a text label. Each part takes its style from a dictionary enum value, turned into
 * a style key with ToString. The constructor ends by passing the finished button and mainObject to
 * CiD.AddChild.
 */
using System.Windows;
using System.Windows.Controls;

namespace VisualApplicationFramework.Controls.CustomControl
{
    public class ButtonWithLabelAndImage : Button
    {
        public Label LabelButton { get; set; }
        public Image ImageButton { get; set; }

        public ButtonWithLabelAndImage(FrameworkElement mainObject, string fieldKey, System.Drawing.Bitmap bitmapImage, ButtonDictionary buttonDictionary, LabelDictionary labelDictionary= LabelDictionary.LabelPanelButtonBase, ImageDictionary imageDictionary= ImageDictionary.ImageButtonBase)
        {
            this.Style = CiD.GetStyle(buttonDictionary.ToString());

            StackPanel stackpanel = new StackPanel();
            stackpanel.Style = CiD.GetStyle(StackPanelDictionary.StackPanelButtonBase.ToString());
            this.Content = stackpanel;

            ImageButton = new Image();
            ImageButton.Style = CiD.GetStyle(imageDictionary.ToString());
            ImageButton.Source = CiD.GetImageResource(bitmapImage);
            stackpanel.Children.Add(ImageButton);

            // An empty fieldKey gives an image-only button and leaves LabelButton null.
            if(fieldKey != "")
            {
                LabelButton = new Label();
                LabelButton.Style = CiD.GetStyle(labelDictionary.ToString());
                LabelButton.Content = fieldKey;
                // The label's FontSize is bound to the button's own FontSize. Setting FontSize on
                // the button therefore resizes the label text, and this local binding outranks any
                // font size in the label's style.
                var binding = new System.Windows.Data.Binding("FontSize");
                binding.Source = this;
                LabelButton.SetBinding(Control.FontSizeProperty, binding);
                stackpanel.Children.Add(LabelButton);
            }
            
            
            CiD.AddChild(this, mainObject, false, 0);
        }
    }

}
