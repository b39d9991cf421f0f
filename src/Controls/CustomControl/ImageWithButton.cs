/*
 * Builds a Label whose content is one grid holding three stacked layers. The first is the picture,
 * the second a black layer at zero opacity with its own image, and the third a transparent
 * five-by-five overlay. That overlay holds an icon panel in its top-left cell and an optional
 * button in its top-right cell. The three constructors differ only in the picture's source type,
 * and all of them funnel into init. When a button bitmap is given, the button shows while the
 * mouse is over the control and hides when it leaves, and its clicks are re-raised as ClickButton.
 * Model carries the caller's object alongside the control.
 */
using Common;
using StandardHelper;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace VisualApplicationFramework.Controls.CustomControl
{
    public class ImageWithButton<T> : System.Windows.Controls.Label
    {
        public WrapPanel Icons { get; set; }
        public System.Windows.Controls.Image Image{ get; set; }
        public Button Button { get; set; }


        public T Model { get; set; }

        /// <summary>
        /// Raised with this control as sender, not the inner button, together with the button's
        /// RoutedEventArgs, so handlers can reach Model through the sender.
        /// </summary>
        public event EventHandler ClickButton;
        protected virtual void OnClick(RoutedEventArgs e)
        {
            ClickButton?.Invoke(this, e);
        }

        public ImageWithButton(FrameworkElement mainObject, string fieldKey, byte[] image, System.Drawing.Bitmap bitmapButton,  T model)
        {
            this.init(mainObject, fieldKey, bitmapButton, image, null, null, model);
        }
        public ImageWithButton(FrameworkElement mainObject, string fieldKey, System.Drawing.Bitmap imageSource, System.Drawing.Bitmap bitmapButton,  T model)
        {
            this.init(mainObject, fieldKey, bitmapButton, null, imageSource,null, model);

        }
        public ImageWithButton(FrameworkElement mainObject, string fieldKey, System.Windows.Media.Imaging.BitmapSource imageSource, System.Drawing.Bitmap bitmapButton,  T model)
        {
            this.init(mainObject, fieldKey, bitmapButton, null, null, imageSource ,model);
        }
        /// <summary>
        /// The picture source is chosen in this order: byte array first, then Bitmap, then
        /// BitmapSource. When all three are null, Image stays unset.
        /// </summary>
        protected void init(FrameworkElement mainObject, string fieldKey, System.Drawing.Bitmap bitmapButton, byte[] imageArr, System.Drawing.Bitmap imageBmp, System.Windows.Media.Imaging.BitmapSource imageSource, T model)
        {
            this.Model = model;
            // Children are added in the order picture, shadow, overlay, so each later layer draws
            // above the earlier ones.
            var mainGrid = CiD.AddGrid(null, GridDictionary.GridMonitorVideo);
            this.Content = mainGrid;

            if (imageArr != null)
            {
                this.Image = CiD.AddImage(mainGrid,  imageArr, ImageDictionary.ImageTextBoxImage);
            }
            else if (imageBmp != null)
            {
                this.Image = CiD.AddImage(mainGrid, imageBmp, ImageDictionary.ImageTextBoxImage);
            }
            else
            {
                if (imageSource != null)
                {
                    this.Image = CiD.AddImage(mainGrid, imageSource, ImageDictionary.ImageTextBoxImage); 
                }
            }

            var shadowGrid = CiD.AddGrid(mainGrid, GridDictionary.GridMain);
            shadowGrid.Background = System.Windows.Media.Brushes.Black;
            // Opacity 0 keeps the black layer invisible, and nothing in this class raises it.
            shadowGrid.Opacity = 0;

            Grid overlayGrid = CiD.AddGrid(mainGrid, GridDictionary.GridMain);
            overlayGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
            overlayGrid.VerticalAlignment = VerticalAlignment.Stretch;
            overlayGrid.ShowGridLines = false;
            // Five columns and five rows are created; the third of each is sized to content and
            // the rest share the remaining space equally, so cell 0,0 is the top-left corner.
            overlayGrid.ColumnDefinitions.Add(new ColumnDefinition());
            overlayGrid.ColumnDefinitions.Add(new ColumnDefinition());
            overlayGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0, GridUnitType.Auto) });
            overlayGrid.ColumnDefinitions.Add(new ColumnDefinition());
            overlayGrid.ColumnDefinitions.Add(new ColumnDefinition());
            overlayGrid.RowDefinitions.Add(new RowDefinition());
            overlayGrid.RowDefinitions.Add(new RowDefinition());
            overlayGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0, GridUnitType.Auto) });
            overlayGrid.RowDefinitions.Add(new RowDefinition());
            overlayGrid.RowDefinitions.Add(new RowDefinition());
 
            Icons = CiD.AddWrapPanel(overlayGrid , WrapPanelDictionary.WrapPanelHorizontalOrientation);

            Icons.HorizontalAlignment = HorizontalAlignment.Left;
            Icons.Margin = (new Thickness(5));
             
            Grid.SetRow(Icons, 0);
            Grid.SetColumn(Icons, 0); 

            // The shadow layer holds its own image, built from imageSource; Image stays the picture
            // shown.
            CiD.AddImage(shadowGrid, imageSource, ImageDictionary.ImageButtonBase);

            // A transparent brush, unlike no brush, lets the empty parts of the overlay receive
            // mouse input.
            overlayGrid.Background = System.Windows.Media.Brushes.Transparent;

            // The hover handlers are attached only here, so they run only when Button exists.
            if (bitmapButton != null)
            {
                this.Button = CiD.AddButton(overlayGrid, "", bitmapButton, ButtonDictionary.ButtonTextBox, ImageDictionary.ImageButtonBase, LabelDictionary.LabelPanelButtonBase);
                this.Button.Click += Button_Click;
                
                Grid.SetRow(Button, 0);
                // Column 5 lies past the five columns, which are numbered 0 to 4; WPF places the
                // button in the last one, giving the top-right cell together with row 0.
                Grid.SetColumn(Button, 5);

                this.MouseEnter += ImageWithButton_MouseEnter;
                this.MouseLeave += ImageWithButton_MouseLeave;
            }
            CiD.AddChild(this, mainObject, false, 0);
        }

        private void ImageWithButton_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hidden keeps the button's space in the layout, so nothing shifts when it disappears.
            this.Button.Visibility = Visibility.Hidden;
        }

        private void ImageWithButton_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Button.Visibility = Visibility.Visible; 
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            OnClick(e);
        }
    }
}
