using System.Windows;
using System.Windows.Controls;
using StandardHelper.Enum;

namespace VisualApplicationFramework.Controls.CustomControl.CustomDateColums
{
    /// <summary>
    /// Columns carrying a name, a display order and a read-only flag for filtering.
    /// </summary>
    public interface IDataGridColumnName
    {
        /// <summary>
        /// Nome della colonna
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Ordine di visualizzazione della colonna
        /// </summary>
        int Order { get; set; }

        /// <summary>
        /// Se filtra la colonna è disabilitata alla modifica
        /// </summary>
        bool IsReadOnly { get; set; }
    }

    /// <summary>
    /// Lets callers reset a column's filter without knowing its concrete type.
    /// </summary>
    public interface IDataGridColumnFilter
    {
        void ClearFilter();
    }
}
