/*
 * A WPF DataGrid check-box column that binds two-way to a boolean path and can keep each row's
 * Models.Selected flag in step with its cell. It can also draw a header that either shows the
 * column title or a select-all check box, and can add a filter button. Cell check boxes built in
 * GenerateElement and GenerateEditingElement are wired to CheckBox_Checked and CheckBox_Unchecked,
 * which raise the public events and, for a selection column, update the row and call the
 * SelectorHandler. The header's filter button opens a yes/no popup and passes the predicate from
 * FilterBoolFunction to the DataGridCustom. The clear button undoes it, and the two buttons trade
 * places in the header.
 */
using Common.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace VisualApplicationFramework.Controls.CustomControl.CustomDateColums
{
    public class DataGridCheckBoxColumnCustom : DataGridCheckBoxColumn, IDataGridColumnName, IDataGridColumnFilter
    {
        public delegate void OnCheckedEvent(object sender, RoutedEventArgs e);
        public event OnCheckedEvent OnChecked;

        public delegate void OnUncheckedEvent(object sender, RoutedEventArgs e);
        public event OnUncheckedEvent OnUnchecked;

        public delegate void OnLostFocusEvent(object sender, RoutedEventArgs e);
        public event OnLostFocusEvent OnLostFocus;

        public string Name { get; set; }
        public int Order { get; set; }

        private readonly bool _readOnly;
        private readonly bool _selectedCol;
        private readonly bool _selectAllHeader;
        private readonly DataGrid _dataGrid;
        private readonly SelectorHandler _selectorHandler;
        private readonly DataGridCustom _dateGrid;
        private readonly FilterBoolFunction _filter;
        public ButtonCust BtnFilter { get; set; }
        public ButtonCust BtnClear { get; set; }
        public Grid ButtonGrid { get; set; }
        public DataGridCheckBoxColumnCustom(string bindingPath, string header, DataGridLength width, bool isReadOnly, bool selectedCol, DataGrid dataGrid, SelectorHandler selectorHandler = null, int order = 0, DataGridCustom dateGrid = null, FilterBoolFunction filter = null, bool selectAllHeader = false)
        {
            Name = bindingPath;
            Order = order;
            _readOnly = isReadOnly;
            _selectedCol = selectedCol;
            // The select-all header is used only on a selection column; with selectedCol false and
            // selectAllHeader true, the header falls back to the text label.
            _selectAllHeader = selectedCol && selectAllHeader;
            _dataGrid = dataGrid;
            _selectorHandler = selectorHandler;

            _dateGrid = dateGrid;
            _filter = filter;

            Header = header;
            Width = width;
            MinWidth = 35;
            IsReadOnly = _readOnly;
            // PropertyChanged pushes each click to the source at once instead of waiting for the
            // cell or row edit to commit.
            Binding = new Binding(bindingPath)
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            ElementStyle = CiD.GetStyle(CheckBoxDictionary.CheckBoxDataGridColumn.ToString());
            EditingElementStyle = CiD.GetStyle(CheckBoxDictionary.CheckBoxDataGridColumn.ToString());
            RegisterGridEvents();
            CreateHeaderTemplate();
        }
        public DataGridCheckBoxColumnCustom(string bindingPath, string header, DataGridLength width, DataGridCustom dateGrid, FilterBoolFunction filter, bool isReadOnly, bool selectedCol, DataGrid dataGrid, SelectorHandler selectorHandler = null, int order = 0, bool selectAllHeader = false)
            : this(bindingPath, header, width, isReadOnly, selectedCol, dataGrid, selectorHandler, order, dateGrid, filter, selectAllHeader)
        {
        }
        /// <summary>
        /// Without a grid no edit tracking is registered. Removing before adding keeps one
        /// subscription per handler if this runs again for the same grid.
        /// </summary>
        private void RegisterGridEvents()
        {
            if (_dataGrid == null)
            {
                return;
            }
            _dataGrid.BeginningEdit -= DataGrid_BeginningEdit;
            _dataGrid.BeginningEdit += DataGrid_BeginningEdit;
            _dataGrid.RowEditEnding -= DataGrid_RowEditEnding;
            _dataGrid.RowEditEnding += DataGrid_RowEditEnding;
        }
        /// <summary>
        /// True from BeginningEdit until RowEditEnding on the attached grid.
        /// </summary>
        private bool _isEdit;
        private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            _isEdit = true;
        }

        private void DataGrid_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            _isEdit = false;
        }
        /// <summary>
        /// The lambda assigns ButtonGrid, SelectAllCheckBox, BtnFilter and BtnClear each time it
        /// builds a header, so these properties refer to the controls from its latest call.
        /// </summary>
        private void CreateHeaderTemplate()
        {
            HeaderTemplate = TemplateGenerator.CreateDataTemplate(() =>
            {
                ButtonGrid = CiD.AddGrid(null, GridDictionary.GridHeader);
                // The binding source is this column (DataContext below), so the header grid's
                // width follows the column's ActualWidth.
                ButtonGrid.SetBinding(FrameworkElement.WidthProperty, "ActualWidth");
                ButtonGrid.DataContext = this;
                // Column 0 (star) holds the title or select-all box; column 1 (auto) holds
                // whichever of the filter or clear buttons is showing.
                ButtonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                ButtonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                ButtonGrid.Margin = new Thickness(-5);

                if (_selectAllHeader)
                {
                    SelectAllCheckBox = CiD.AddCheckBox(
       ButtonGrid, "", LabelDictionary.LabelAddControl,
       CheckBoxDictionary.CheckBoxDataGridColumn,
       true, false, false);

                    SelectAllCheckBox.Checked -= SelectAll_Checked;
                    SelectAllCheckBox.Checked += SelectAll_Checked;

                    SelectAllCheckBox.Unchecked -= SelectAll_Unchecked;
                    SelectAllCheckBox.Unchecked += SelectAll_Unchecked;

                    Grid.SetColumn(SelectAllCheckBox, 0);
                }
                else
                {
                    // The label binds to this column's Header, so later changes to Header show up
                    // in the header.
                    var headerLabel = new Label
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        HorizontalContentAlignment = HorizontalAlignment.Stretch,
                        Margin = new Thickness(0),
                        DataContext = this
                    };
                    headerLabel.SetBinding(ContentControl.ContentProperty, "Header");
                    Grid.SetColumn(headerLabel, 0);
                    ButtonGrid.Children.Add(headerLabel);
                }

                if (_filter != null) //se il filtro esiste, allora metto i bottoni
                {
                    BtnFilter = CiD.AddButton(ButtonGrid, NerpLabels._Labels.Labels.Search_Img, ButtonDictionary.ButtonGridFilter, ImageDictionary.ImageGridFilter);
                    BtnFilter.Margin = new Thickness(0);
                    BtnFilter.Click -= BtnFilter_Click;
                    BtnFilter.Click += BtnFilter_Click;
                    // BtnClear is created with no parent and stays out of the header until
                    // SetFilter swaps it in.
                    BtnClear = CiD.AddButton(null, NerpLabels._Labels.Labels.Clear_Img, ButtonDictionary.ButtonGridFilter, ImageDictionary.ImageGridFilter);
                    BtnClear.Margin = new Thickness(0);
                    BtnClear.Click -= BtnClear_Click;
                    BtnClear.Click += BtnClear_Click;
                    Grid.SetColumn(BtnFilter, 1);
                }
                return ButtonGrid;
            });
        }
        public CheckBox SelectAllCheckBox { get; private set; }

        private void SelectAll_Checked(object sender, RoutedEventArgs e)
        {
            setAllSelected(true);
        }
        private void SelectAll_Unchecked(object sender, RoutedEventArgs e)
        {
            setAllSelected(false);
        }
        /// <summary>
        /// Only items of type Models are touched, and only those whose Selected differs, so
        /// DataChanged and the handler run once per real change. Example: three rows with two
        /// already selected; checking the header updates and reports just the third.
        /// </summary>
        private void setAllSelected(bool selected)
        {
            if (_dataGrid?.ItemsSource == null)
                return;

            foreach (var item in _dataGrid.ItemsSource)
            {
                if (item is not Models model)
                    continue;



                if (model.Selected != selected)
                {
                    model.Selected = selected;
                    model.DataChanged();
                    _selectorHandler?.Invoke(selected, model);
                }
            }
        }
        private void BtnFilter_Click(object sender, RoutedEventArgs e)
        {
            SetFilter();
        }
        private void BtnClear_Click(object sender, RoutedEventArgs e)
        {
            ClearInternalFilter();
        }
        /// <summary>
        /// Opens a yes/no popup, applies the predicate built from the chosen value, then, when
        /// there is a grid to filter, swaps the filter button for the clear button.
        /// </summary>
        private void SetFilter()
        {
            if (_filter == null)
                return;
            //apro la finestra PopUp per scegliere il campo bollean neccessario al filtraggio
            PopUp popUp = new(TypePopUp.Input, NerpLabels._Labels.Labels.Filter,
                textBlockDictionary: TextBlockDictionary.TextBlockPopUp,
                labelDictionary: LabelDictionary.LabelPopUpMessage,
                windowsDictionary: WindowsDictionary.WindowsPopUpBase);
            var checkBox = CiD.AddCheckBox(popUp.ControlWrapPanel,
                    NerpLabels._Labels.Labels.Value, LabelDictionary.LabelAddControl,
                    CheckBoxDictionary.CheckBoxBody, true, false, false);
            checkBox.IsThreeState = false;
            checkBox.IsChecked = false;
            checkBox.Focus();
            popUp.ShowEx();
            // DialogResult is a nullable bool, so both a cancel (false) and a closed window (null)
            // leave the grid unfiltered.
            if (popUp.DialogResult != true)
                return;


            //setto il filtro dentro la griglia--------------------------
            if (_dateGrid != null)
            {
                // IsThreeState is off, so IsChecked is normally true or false; a null would be
                // read as false. Adding rows is switched off while the filter is on;
                // ClearInternalFilter restores it from CanAdd.
                _dateGrid.SetFilter(Name, _filter(checkBox.IsChecked.GetValueOrDefault()));
                _dateGrid.CanUserAddRows = false;
            }

            if (ButtonGrid != null && _dateGrid != null)
            {
                // The Contains check keeps a single BtnClear in the header.
                ButtonGrid.Children.Remove(BtnFilter);
                if (!ButtonGrid.Children.Contains(BtnClear))
                {
                    ButtonGrid.Children.Add(BtnClear);
                    Grid.SetColumn(BtnClear, 1);
                }
            }
        }

        private void ClearInternalFilter()
        {
            if (_filter == null || _dateGrid == null)
                return;

            // ClearFilter receives a predicate built with false. When it returns false, the
            // add-row setting and the header buttons are left as they are.
            if (!_dateGrid.ClearFilter(Name, _filter(false)))
                return;

            _dateGrid.CanUserAddRows = _dateGrid.CanAdd;

            if (ButtonGrid != null)
            {
                ButtonGrid.Children.Remove(BtnClear);
                if (!ButtonGrid.Children.Contains(BtnFilter))
                {
                    ButtonGrid.Children.Add(BtnFilter);
                    Grid.SetColumn(BtnFilter, 1);
                }
            }
        }

        /// <summary>
        /// Public entry point for clearing this column's filter from outside, with the same checks
        /// as the clear button.
        /// </summary>
        public void ClearFilter()
        {
            ClearInternalFilter();
        }
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            // The base DataGridCheckBoxColumn builds a CheckBox, so the cast holds for both
            // display and editing cells.
            var checkBox = (CheckBox)base.GenerateElement(cell, dataItem);
            ConfigureCheckBox(checkBox);
            return checkBox;
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            var checkBox = (CheckBox)base.GenerateEditingElement(cell, dataItem);
            ConfigureCheckBox(checkBox);
            return checkBox;
        }
        /// <summary>
        /// Display and editing elements both pass through here, so enabling and event wiring match
        /// in both modes. Removing before adding stops a check box that is configured again from
        /// firing a handler twice.
        /// </summary>
        private void ConfigureCheckBox(CheckBox checkBox)
        {
            if (checkBox == null)
                return;

            // Enabling follows the _readOnly value captured in the constructor.
            checkBox.IsEnabled = !_readOnly;

            checkBox.Checked -= CheckBox_Checked;
            checkBox.Checked += CheckBox_Checked;

            checkBox.Unchecked -= CheckBox_Unchecked;
            checkBox.Unchecked += CheckBox_Unchecked;

            checkBox.LostFocus -= CheckBox_LostFocus;
            checkBox.LostFocus += CheckBox_LostFocus;
        }


        /// <summary>
        /// OnChecked is raised for every column. Row selection is synced only on a selection
        /// column, and the Selected test keeps the handler from running when the row was already
        /// selected.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            OnChecked?.Invoke(sender, e);

            if (!_selectedCol)
                return;




            if (sender is CheckBox cb && cb.DataContext is Models item && !item.Selected)
            {
                item.Selected = true;
                _selectorHandler?.Invoke(true, item);
            }
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            OnUnchecked?.Invoke(sender, e);

            if (!_selectedCol)
                return;
            // Mirror of CheckBox_Checked: the handler is called with false only when the row was
            // selected.
            if (sender is CheckBox cb && cb.DataContext is Models item && item.Selected)
            {
                item.Selected = false;
                _selectorHandler?.Invoke(false, item);
            }
        }

        private void CheckBox_LostFocus(object sender, RoutedEventArgs e)
        {
            OnLostFocus?.Invoke(sender, e);
        }
        /// <summary>
        /// The interface's IsReadOnly reads and writes the base DataGridColumn.IsReadOnly directly.
        /// </summary>
        bool IDataGridColumnName.IsReadOnly
        {
            get => base.IsReadOnly;
            set => base.IsReadOnly = value;
        }
    }
}
