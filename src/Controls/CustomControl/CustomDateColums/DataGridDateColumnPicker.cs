/*
 * Provides a DataGrid column whose cells are CustomDateTimePicker controls, each bound two-way to
 * the row's property at the binding path. The constructor builds one element factory and gives it
 * the binding, an optional string format and focus handlers. It then wraps the factory in the cell
 * template. When a picker gets focus, the owning grid starts editing, and when it loses focus the
 * column raises OnLostFocus.
 */
using Common;
using Common.Helper.Extention;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace VisualApplicationFramework.Controls.CustomControl.CustomDateColums
{
    public class DataGridDateColumnPicker : DataGridTemplateColumn,IDataGridColumnName
    {
        #region [= EVENT =]
        public delegate void OnLostFocusEvent(object sender, RoutedEventArgs e);
        public event OnLostFocusEvent OnLostFocus;
        #endregion


        #region [= PROPERTY =]
        /// <summary>
        /// binding della colonna
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// order della colonna
        /// </summary>
        public int Order { get; set; }
        #endregion

        #region [= INIT =]
        public DataGridDateColumnPicker(string bindingPath, string header, int width = 100, string stringFormat = "", int order = 0)
        {
            Order = order;

            Name = bindingPath;
            this.Header = header;
            this.Width = width;
            FrameworkElementFactory factory = new FrameworkElementFactory(typeof(CustomDateTimePicker));

            //binding
            Binding binding = new Binding(bindingPath)
            {
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Mode = BindingMode.TwoWay
            };

            // The binding goes on the factory, so each generated picker gets its own binding to
            // its row item.
            factory.SetValue(CustomDateTimePicker.ValueProperty, binding);//aggiunta del binding proprio

            // A null or empty format leaves the picker's own default format in place.
            if (!stringFormat.IsNullOrEmpties()) factory.SetValue(CustomDateTimePicker.StringFormatProperty, stringFormat);

            factory.AddHandler(UIElement.LostFocusEvent, new RoutedEventHandler(LostFocus)); //metodo per l'evento di lostfocus

            factory.AddHandler(UIElement.GotFocusEvent, new RoutedEventHandler(GotFocus)); //metodo per l'evento di gotfocus

            this.CellTemplate = new DataTemplate() { VisualTree = factory };

        }
        #endregion

        #region [= METHOD =]
        private void LostFocus(object sender, RoutedEventArgs e)
        {
            // The column replaces the picker as sender, while the original event args pass through
            // unchanged.
            OnLostFocus?.Invoke(this, e);
        }

        private void GotFocus(object sender, RoutedEventArgs e)
        {
            this.DataGridOwner.BeginEdit();
        }

        #endregion

        /// <summary>
        /// Explicit interface implementation that forwards to the inherited
        /// DataGridColumn.IsReadOnly.
        /// </summary>
        bool IDataGridColumnName.IsReadOnly { get => IsReadOnly; set => IsReadOnly = value; }
    }
}
