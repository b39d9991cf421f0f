/*
 * Provides a DataGrid column that renders a two-way bound Xceed DoubleUpDown in every cell and
 * raises column-level events when any cell's control loses focus or changes value. The handlers
 * are attached through the template factory, so each generated control calls back into this single
 * column instance. The column then re-raises OnLostFocus and OnValueChanged with the column, not
 * the control, as sender.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Common.Helper;
using Common.Helper.Extention;
using Xceed.Wpf.Toolkit;

namespace VisualApplicationFramework.Controls.CustomControl.CustomDateColums
{
    public class DataGridColumnDoubleUpDown : DataGridTemplateColumn, IDataGridColumnName
    {
        public delegate void OnValueChangedEvent(object sender, RoutedPropertyChangedEventArgs<object> e);
        public event OnValueChangedEvent OnValueChanged;
        public delegate void OnLostFocusEvent(object sender, RoutedEventArgs e);
        public event OnLostFocusEvent OnLostFocus;

        public string Name { get; set; }
        public int Order { get; set; }

        public DataGridColumnDoubleUpDown(string bindingPath, string header, int width = 80, string stringFormat = "", int order = 0)
        {
            Order = order;
            Name = bindingPath;
            Header = header;
            Width = width;

            FrameworkElementFactory factory = new FrameworkElementFactory(typeof(DoubleUpDown));
            Binding upDownBinding = new Binding(bindingPath);
            upDownBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            upDownBinding.Mode = BindingMode.TwoWay;
            factory.SetValue(DoubleUpDown.ValueProperty, upDownBinding);
            // No FormatString is set when stringFormat is empty, which leaves the control's own
            // default formatting.
            if (!stringFormat.IsNullOrEmpties())
                factory.SetValue(DoubleUpDown.FormatStringProperty, stringFormat);
            // The literal is written as a double because the factory checks the value against the
            // property's type; zero sets the control's lower bound.
            factory.SetValue(DoubleUpDown.MinimumProperty, 0d);
            factory.AddHandler(DoubleUpDown.LostFocusEvent, new RoutedEventHandler(LostFocus));
            factory.AddHandler(DoubleUpDown.ValueChangedEvent, new RoutedPropertyChangedEventHandler<object>(ValueChanged));
            DataTemplate cellTemplate = new DataTemplate();
            cellTemplate.VisualTree = factory;

            CellTemplate = cellTemplate;
        }
        private void LostFocus(object sender, RoutedEventArgs e)
        {
            OnLostFocus?.Invoke(this, e);
        }
        private void ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Puts the grid's current cell into edit mode before subscribers run. DataGridOwner
            // must already be set, which means the column must already belong to a grid.
            this.DataGridOwner.BeginEdit();
            OnValueChanged?.Invoke(this, e);
        }

        bool IDataGridColumnName.IsReadOnly
        {
            get
            {
                return IsReadOnly;
            }

            set
            {
                IsReadOnly = value;
            }
        }
    }
}
