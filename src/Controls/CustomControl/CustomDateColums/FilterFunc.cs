using StandardHelper.Enum;
using System;
using System.Linq;

namespace VisualApplicationFramework.Controls.CustomControl.CustomDateColums
{
    //Delegato generico che prende la variabile della cella di un datagrid uscita da  DataGridCell.DataContext
    //item si dovrà castare nella entity, che molto probabilmente sarà all'interno della lista che compone il datagrid.
    public delegate Func<object, bool> FilterFunction(FilterStringType filterStringType, string s);
    /// <summary>
    /// Each delegate builds a predicate over a cell's DataContext item; the predicate returns true
    /// to keep the row.
    /// </summary>
    public delegate Func<object, bool> FilterNumericFunction(FilterNumericType filterNumericType, string s);
    /// <summary>
    /// Either bound may be null, meaning that side is open.
    /// </summary>
    public delegate Func<object, bool> FilterDateFunction(FilterDateTimeType filterDateTimeType, DateTime? from, DateTime? to);
    public delegate Func<object, bool> FilterBoolFunction(bool boolean);
    public delegate Func<object, bool> FilterTimeSpanFunction(FilterTimeType filterTimeType, TimeSpan? from, TimeSpan? to);
    /// <summary>
    /// Values holds the selected ids of the value list.
    /// </summary>
    public delegate Func<object, bool> FilterComboBoxValueFunction(FilterValueListType filterValueListType, int[] values); //1 id ref

}
