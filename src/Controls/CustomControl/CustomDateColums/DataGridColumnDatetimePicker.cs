/*
 * Defines a DataGrid column whose cells each host an Xceed DateTimePicker bound two-way to one
 * property of the row item, so values are shown and edited inside the picker itself. It also
 * supplies the Name, Order and IsReadOnly members of IDataGridColumnName.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.Toolkit;

namespace VisualApplicationFramework.Controls.CustomControl.CustomDateColums
{
    public class DataGridColumnDatetimePicker : DataGridTemplateColumn, IDataGridColumnName
    {
        public string Name { get; set; }
        public int Order { get; set; }

        public DataGridColumnDatetimePicker(string bindingPath, string header, int width = 80, int order = 0)
        {
            Order = order;
            Name = bindingPath;
            Header = header;
            Width = width;

            FrameworkElementFactory factory = new FrameworkElementFactory(typeof(DateTimePicker));
            Binding DT_pickerBinding = new Binding(bindingPath);
            // PropertyChanged writes each change to the row item at once, rather than when the
            // picker loses focus.
            DT_pickerBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            DT_pickerBinding.Mode = BindingMode.TwoWay;
            factory.SetValue(DateTimePicker.ValueProperty, DT_pickerBinding);
            factory.SetValue(DateTimePicker.CalendarDisplayModeProperty, System.Windows.Controls.CalendarMode.Month);
            // DateTime.Now.Date is read once, when the column is constructed, so every picker in
            // this column defaults to midnight of that day.
            factory.SetValue(DateTimePicker.DefaultValueProperty, DateTime.Now.Date);
            factory.SetValue(DateTimePicker.TimeFormatProperty, DateTimeFormat.ShortTime);
            factory.SetValue(DateTimePicker.FormatProperty, DateTimeFormat.FullDateTime);
            DataTemplate cellTemplate = new DataTemplate();
            cellTemplate.VisualTree = factory;

            CellTemplate = cellTemplate;
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the inherited
        /// DataGridColumn.IsReadOnly property.
        /// </summary>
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
