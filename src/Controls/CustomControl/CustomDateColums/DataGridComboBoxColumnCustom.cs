/*
 * Provides a DataGrid combo-box column whose selected value is bound to a row property. When a
 * filter function is supplied, its header also carries a filter button. Clicking that button opens
 * a popup where the user picks a FilterValueListType and values drawn from the enum in _typeEnum.
 * The filter function turns these into an object that is handed to the owning DataGridCustom under
 * the column's Name, and the header then swaps the filter button for a clear button. Clearing
 * reverses the swap only if the grid reports that the filter was removed. The header controls are
 * created inside the header template factory, so they must exist before setFilter or clearFilter
 * run.
 */
using Common.Helper;
using Common.Helper.Extention;
using NerpLabels._Labels;
using StandardHelper.Enum;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using VisualApplicationFramework.Controls.CustomControl;

namespace VisualApplicationFramework.Controls.CustomControl.CustomDateColums {
    /// <summary>
    /// DataGrid ComboBoxDataGrid列クラス
    /// </summary>
    public class DataGridComboBoxColumnCustom : DataGridComboBoxColumn, IDataGridColumnName, IDataGridColumnFilter
    {
        /// <summary>
        /// ComboBoxのValueChanged時に呼ばれるメソッド
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void OnSelectValueChangedEvent(object sender, SelectionChangedEventArgs e);
        /// <summary>
        /// ComboBoxのValueChanged時に呼ばれるメソッドを定義
        /// </summary>
        public event OnSelectValueChangedEvent OnSelectValueChanged;

        /// <summary>
        /// ComboBoxのLostFocus時に呼ばれるメソッド
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void OnLostFocusEvent(object sender, RoutedEventArgs e);
        /// <summary>
        /// ComboBoxのLostFocus時に呼ばれるメソッド
        /// </summary>
        public event OnLostFocusEvent OnLostFocus;

        /// <summary>
        /// Grid that receives the filter. When it is null, setFilter still swaps the header buttons
        /// but applies nothing, and clearFilter does nothing at all.
        /// </summary>
        DataGridCustom _dateGrid;
        /// <summary>
        /// Turns a filter type and an int array into the value passed to DataGridCustom.SetFilter
        /// and ClearFilter; when it is null, the header gets no filter button.
        /// </summary>
        FilterComboBoxValueFunction _filter;
        /// <summary>
        /// Enum whose members fill the value list in the filter popup.
        /// </summary>
        Type _typeEnum;

        /// <summary>
        /// DataGridComboBoxColumnCustomコンストラクタ
        /// </summary>
        /// <param name="bindingPath">バインディングパス</param>
        /// <param name="header">ヘッダーテキスト</param>
        /// <param name="itemSource">表示するコレクション</param>
        /// <param name="displayPath">表示の名前</param>
        /// <param name="valuePath">値の名前</param>
        /// <param name="width">サイズ</param>
        /// <param name="isReadOnly">読み取り専用</param>
        /// <param name="valueConverter">データ変換</param>
        /// <param name="bindingMode">バインディングモード</param>
        /// <param name="order"></param>
        /// <param name="updateSourceTrigger">検証方法</param>
        /// <param name="dateGrid"></param>
        /// <param name="filter"></param>
        /// <param name="typeEnum"></param>
        public DataGridComboBoxColumnCustom(string bindingPath, string header, IEnumerable itemSource, string displayPath, string valuePath,
            DataGridLength width, bool isReadOnly = false,
            IValueConverter valueConverter = null, BindingMode bindingMode = BindingMode.TwoWay, int order = 0,
            UpdateSourceTrigger updateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
            DataGridCustom dateGrid = null, FilterComboBoxValueFunction filter = null, Type typeEnum = null)
        {
            Order = order;
            // The binding path becomes Name, and Name is the key later passed to SetFilter and
            // ClearFilter.
            Name = bindingPath;
            Header = header;
            Width = width;
            _filter = filter;
            _dateGrid = dateGrid;
            // The converter, mode and trigger all come from the caller; with the defaults, each
            // selection is written back to the row item immediately.
            SelectedValueBinding = new Binding(bindingPath)
            {
                Converter = valueConverter,
                Mode = bindingMode,
                UpdateSourceTrigger = updateSourceTrigger
            };
            // SelectedValuePath picks the item member that is written to the row property, while
            // DisplayMemberPath picks the text that is shown.
            SelectedValuePath = valuePath;
            DisplayMemberPath = displayPath;
            ItemsSource = itemSource;
            IsReadOnly = isReadOnly;
            _typeEnum = typeEnum;

            // Each time this factory runs it builds a new header and reassigns ButtonGrid,
            // BtnFilter and BtnClear, so these properties refer to the header built most recently.
            HeaderTemplate = TemplateGenerator.CreateDataTemplate(() =>
            {
                ButtonGrid = CiD.AddGrid(null, GridDictionary.GridHeader);
                // The grid's DataContext is the column itself, so this binds the grid's width to
                // the column's ActualWidth and the header spans the full column.
                ButtonGrid.SetBinding(FrameworkElement.WidthProperty, "ActualWidth");
                ButtonGrid.DataContext = this;
                // Column 0 stretches to hold the label, and column 1 sizes to whichever button is
                // currently showing.
                ButtonGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                ButtonGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });

                // The negative margin lets the grid extend 5 units beyond its container on every
                // side.
                ButtonGrid.Margin = new Thickness(-5);
                Label lblHeader = new Label();
                lblHeader.SetBinding(ContentControl.ContentProperty, "Header");
                lblHeader.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                lblHeader.HorizontalAlignment = HorizontalAlignment.Stretch;
                lblHeader.DataContext = this;
                lblHeader.Margin = new Thickness(0);
                Grid.SetColumn(lblHeader, 0);
                ButtonGrid.Children.Add(lblHeader);
                if (_filter != null)
                {
                    BtnFilter = CiD.AddButton(ButtonGrid, Labels.Search_Img, ButtonDictionary.ButtonGridFilter, ImageDictionary.ImageGridFilter);
                    BtnFilter.Margin = new Thickness(0);
                    // BtnClear is created without a parent; setFilter adds it to the grid once a
                    // filter has been applied.
                    BtnClear = CiD.AddButton(null, Labels.Clear_Img, ButtonDictionary.ButtonGridFilter, ImageDictionary.ImageGridFilter);
                    BtnClear.Margin = new Thickness(0);
                    Grid.SetColumn(BtnFilter, 1);
                    BtnFilter.Click += (sender, e) =>
                    {
                        setFilter();
                    };
                    BtnClear.Click += (sender, e) =>
                    {
                        clearFilter();
                    };
                }
                return ButtonGrid;
            }
            );
        }

        /// <summary>
        /// DataGridComboBoxColumnCustomコンストラクタ
        /// </summary>
        /// <param name="bindingPath">バインディングパス</param>
        /// <param name="header">ヘッダーテキスト</param>
        /// <param name="itemSource">表示するコレクション</param>
        /// <param name="displayPath">表示の名前</param>
        /// <param name="valuePath">値の名前</param>
        /// <param name="width">サイズ</param>
        /// <param name="dateGrid"></param>
        /// <param name="filter"></param>
        /// <param name="typeEnum"></param>
        /// <param name="isReadOnly">読み取り専用</param>
        /// <param name="valueConverter">データ変換</param>
        /// <param name="bindingMode">バインディングモード</param>
        /// <param name="order"></param>
        /// <param name="updateSourceTrigger">検証方法</param>
        public DataGridComboBoxColumnCustom(string bindingPath, string header, IEnumerable itemSource, string displayPath, string valuePath,
            DataGridLength width,
            DataGridCustom dateGrid = null, FilterComboBoxValueFunction filter = null, Type typeEnum = null,
            bool isReadOnly = false,
            IValueConverter valueConverter = null,
            BindingMode bindingMode = BindingMode.TwoWay, int order = 0,
            UpdateSourceTrigger updateSourceTrigger = UpdateSourceTrigger.PropertyChanged) :
            this(bindingPath, header, itemSource, displayPath, valuePath, width, isReadOnly, valueConverter, bindingMode, order, updateSourceTrigger, dateGrid, filter, typeEnum)
        {

        }

        /// <summary>
        /// ComboBox取得
        /// </summary>
        public ComboBox ComboBox { get; set; }
        public string Name { get; set; }
        public int Order { get; set; }
        public ButtonCust BtnFilter { get; set; }
        public ButtonCust BtnClear { get; set; }
        public Grid ButtonGrid { get; set; }

        private void setFilter()
        {
            if (_filter != null)
            {
                var popup = new PopUp(TypePopUp.Input, Labels.Filter);
                ComboBox cboFilterType = popup.ControlWrapPanel.AddComboBox(Labels.Type);
                cboFilterType.AddSourceEnum(typeof(FilterValueListType));
                // The type list starts at None, and the value list is filled from _typeEnum.
                cboFilterType.SelectedValue = FilterValueListType.None.ToInt();
                var chkBox = popup.ControlWrapPanel.AddCheckComboBox(Labels.Value);
                chkBox.AddSourceEnum(_typeEnum);
                popup.ShowEx();

                // A null DialogResult counts as cancelled and leaves both the filter and the
                // header unchanged.
                if (popup.DialogResult ?? false)
                {
                    // Each checked item is read as a KeyValue and only its Value is kept; checking
                    // nothing gives an empty array.
                    int[] values = chkBox.SelectedItems.Cast<global::Common.Model.Internal.KeyValue>().Select(s => s.Value).ToArray();
                    if (_dateGrid != null)
                    {
                        // If no type is selected, or the selection cannot be read as a
                        // FilterValueListType, GetValueOrDefault supplies the enum's default
                        // value.
                        _dateGrid.SetFilter(Name, _filter(cboFilterType.SelectedValue.ToIntOrNull().ToEnumOrNull<FilterValueListType>().GetValueOrDefault(), values));
                        // Adding new rows is disabled while a filter is active; clearFilter
                        // restores the setting from CanAdd.
                        _dateGrid.CanUserAddRows = false;
                    }
                    ButtonGrid.Children.Remove(BtnFilter);
                    ButtonGrid.Children.Add(BtnClear);
                    Grid.SetColumn(BtnClear, 1);
                }
            }
        }

        private void clearFilter()
        {
            if (_filter != null)
            {
                // The filter function is called with None and null values, so it must accept a
                // null array. The header and CanUserAddRows change only when ClearFilter returns
                // true.
                if (_dateGrid != null && _dateGrid.ClearFilter(Name, _filter(FilterValueListType.None, null)))
                {
                    _dateGrid.CanUserAddRows = _dateGrid.CanAdd;
                    ButtonGrid.Children.Remove(BtnClear);
                    ButtonGrid.Children.Add(BtnFilter);
                    Grid.SetColumn(BtnFilter, 1);
                }
            }
        }
        /// <summary>
        /// ComboBox値変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void selectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Unlike the up-down columns, this passes the ComboBox that raised the event as
            // sender.
            OnSelectValueChanged?.Invoke(sender, e);
        }
        /// <summary>
        /// ComboBoxフォーカール失う
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lostFocus(object sender, RoutedEventArgs e)
        {
            OnLostFocus?.Invoke(sender, e);
        }

        /// <summary>
        /// DataGridCell生成
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="dataItem"></param>
        /// <returns></returns>
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            FrameworkElement ret = base.GenerateElement(cell, dataItem);
            ComboBox cboBox = ret as ComboBox;
            if (cboBox != null)
            {
                // The as-cast lets a non-ComboBox element through unchanged; only combo boxes get
                // the MainFont resource.
                cboBox.FontFamily = CiD.GetResource<FontFamily>("MainFont");
            }
            return ret;
        }

        /// <summary>
        /// DataGridCellの編集
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="dataItem"></param>
        /// <returns></returns>
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            // Unlike GenerateElement, this cast throws if the base returns anything other than a
            // ComboBox. The latest editing ComboBox is kept in the ComboBox property, which
            // PrepareCellForEdit later focuses.
            ComboBox = (ComboBox)base.GenerateEditingElement(cell, dataItem);
            ComboBox.FontFamily = CiD.GetResource<FontFamily>("MainFont");
            ComboBox.SelectionChanged += selectionChanged;
            ComboBox.LostFocus += lostFocus;
            // IsEditable lets the user type into the box, and text search selects the first item
            // whose text matches what has been typed.
            ComboBox.IsEditable = true;
            ComboBox.IsTextSearchEnabled = true;
            return ComboBox;
        }

        protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            // Focuses the combo box stored by GenerateEditingElement rather than the
            // editingElement argument, so that method must already have run for this cell. Both
            // logical and keyboard focus are set before the base prepares the cell.
            ComboBox.Focus();
            System.Windows.Input.Keyboard.Focus(ComboBox);
            return base.PrepareCellForEdit(editingElement, editingEventArgs);
        }

        /// <summary>
        /// Public entry point that clears the filter and restores the header in the same way the
        /// clear button does.
        /// </summary>
        public void ClearFilter()
        {
            clearFilter();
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
