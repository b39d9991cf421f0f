/*
 * A DataGrid template column whose cells each hold a styled button showing an image. The
 * byte-array constructor converts the image to a Bitmap and hands off to the Bitmap constructor.
 * That constructor builds a FrameworkElementFactory for the button, with a style, an optional
 * tooltip, an optional binding and an image child, and sets it as the cell template. A click on
 * any generated button is forwarded through Click to the OnClick event.
 */
using Common.Helper.Extention;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace VisualApplicationFramework.Controls.CustomControl.CustomDateColums
{
    public class DataGridColumnButtonCustom : DataGridTemplateColumn, IDataGridColumnName
    {
        #region Events
        public delegate void OnClickEvent(object sender, RoutedEventArgs e);
        public event OnClickEvent OnClick;
        #endregion
        public FrameworkElementFactory ButtonElement { get; set; }
        /// <summary>
        /// Holds only the element from the most recent GenerateElement call, not one per row.
        /// </summary>
        public FrameworkElement ButtonEle { get; set; }

        /// <summary>
        /// Not read or written by the code here.
        /// </summary>
        public bool VisibleBtn { get; set; }
        public string Name { get; set; }
        public int Order { get; set; } = 0;
        public DataGridColumnButtonCustom(byte[] img, DataGridLength width, ButtonDictionary buttonDictionary = ButtonDictionary.ButtonDataGridColumn, bool isReadOnly = false, string path = null, DependencyProperty dependencyProperty = null, IValueConverter valueConverter = null, string tooltip = null, string name = "", int order = 0) : this(img.ToBitmap(), width, buttonDictionary, isReadOnly, path, dependencyProperty, valueConverter, tooltip, name, order)
        {
        }
        public DataGridColumnButtonCustom(Bitmap img, DataGridLength width, ButtonDictionary buttonDictionary = ButtonDictionary.ButtonDataGridColumn, bool isReadOnly = false, string path = null, DependencyProperty dependencyProperty = null, IValueConverter valueConverter = null, string tooltip = null, string name = "", int order = 0)
        {
            Order = order;
            Name = name;
            Width = width;
            IsReadOnly = isReadOnly;
            var buttonFactory = new FrameworkElementFactory(typeof(Button));
            // The handler is registered on the factory, so every button created from the template
            // reports clicks to Click and so to OnClick.
            buttonFactory.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(Click));
            buttonFactory.SetValue(FrameworkElement.StyleProperty, CiD.GetStyle(buttonDictionary.ToString()));

            if (tooltip != null)
            {
                buttonFactory.SetValue(FrameworkElement.ToolTipProperty, tooltip);
            }

            // The binding is added only when a path is given. dependencyProperty names the button
            // property that gets the bound value, passed through valueConverter when one is
            // supplied.
            if (path != null)
            {
                buttonFactory.SetBinding(dependencyProperty, new Binding(path)
                { Converter = valueConverter }
                           );
            }

            ButtonElement = buttonFactory;

            var imageFactory = new FrameworkElementFactory(typeof(System.Windows.Controls.Image));
            imageFactory.SetValue(FrameworkElement.StyleProperty, CiD.GetStyle(ImageDictionary.ImageForDatagridColumn.ToString()));
            imageFactory.SetValue(System.Windows.Controls.Image.SourceProperty, CiD.GetImageResource(img));

            buttonFactory.AppendChild(imageFactory);

            // Each cell instantiates this visual tree, so each row gets its own button and image.
            CellTemplate = new DataTemplate { VisualTree = buttonFactory };


            //Verifica se il bottone è stato toccato o meno
            Button buttonTouchDetection = new Button();
            buttonTouchDetection.Click += Click;
        }

        /// <summary>
        /// The sender is the button in the clicked cell, so subscribers can reach that row's item
        /// through its DataContext.
        /// </summary>
        void Click(object sender, RoutedEventArgs e)
        {
            OnClick?.Invoke(sender, e);
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            return base.GenerateEditingElement(cell, dataItem);
        }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            // Each call overwrites ButtonEle, so it tracks the last realized cell.
            ButtonEle = base.GenerateElement(cell, dataItem);
            return ButtonEle;
        }
        bool IDataGridColumnName.IsReadOnly
        {
            get => base.IsReadOnly;
            set => base.IsReadOnly = value;
        }
    }
}
