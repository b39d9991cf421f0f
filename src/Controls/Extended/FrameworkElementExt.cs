/*
 * Extension helpers for WPF elements: SetBinding passes its arguments to CiD.AddBinding,
 * defaulting to two-way mode with no converter, and TryGetColumn looks up a DataGrid column by
 * name.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using VisualApplicationFramework.Controls.CustomControl.CustomDateColums;

namespace VisualApplicationFramework.Controls.Extended
{
    public static class FrameworkElementExt
    {
        public static Binding SetBinding(
            this FrameworkElement element,
            DependencyProperty property,
            string path,
            object source,
            BindingMode bindingMode = BindingMode.TwoWay,
            IValueConverter converter = null,
            string stringFormat = "",
            UpdateSourceTrigger? updateTrigger = null)
        {
            // The arguments are passed in CiD.AddBinding's own order, with path before property,
            // and its Binding is returned to the caller.
            return CiD.AddBinding(element, path, property, source, bindingMode, converter, stringFormat, updateTrigger);
        }

        /// <summary>
        /// Try to get a datagrid column. The datagrid column needs to implement `IDataGridColumnName` to return any value
        /// </summary>
        public static bool TryGetColumn(this DataGrid datagrid, string name, out DataGridColumn col)
        {
            // Names are read through IDataGridColumnName; when names are duplicated, the earliest
            // column in Columns order wins.
            col = datagrid.Columns.Where(w => (w as IDataGridColumnName)?.Name == name).FirstOrDefault();
            // When nothing matches, col stays null and the method returns false.
            if (col != null) return true;
            return false;
        }
    }
}
