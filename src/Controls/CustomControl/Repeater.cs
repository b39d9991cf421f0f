/*
 * Wraps a DataGridCustom over an in-memory list inside a bordered dock layout. A top bar holds a
 * select-all checkbox and a total-items label, and below it sits the grid with a hidden loading
 * animation layered over it. The caller supplies the list and a callback that defines the grid's
 * columns; Refresh and Clear swap or empty the list and keep the count label in step. The item
 * count lives only in the label text, which TotalItems writes and parses back. Selection works
 * through the Selected flag of Models rows, which the checkbox sets in bulk and GetSelectedRow
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VisualApplicationFramework.Controls;
using VisualApplicationFramework.Controls.CustomControl;
using Common;
using Common.Helper;
using Common.Model;
using VisualApplicationFramework.Controls.Virtualization;
using VisualApplicationFramework.LocalResources;

namespace VisualApplicationFramework.Controls.CustomControl
{
   #region Repeater
    public class Repeater<T> : Border
    {
        private readonly DockPanel _body;
        public Label LblTotalItems;
        private Grid _gridGifImage;
        private GifImage gifImage;

        /// <summary>
        /// The list is held by reference, so Clear empties the very list passed to the constructor
        /// or to Refresh.
        /// </summary>
        private List<T> _itemSource;

        private CheckBox _selectAll;
        private InitColumnsBinding _initColumnsBinding;

        public int TotalItems
        {
            get
            {
                string value = ":0";
                Dispatcher.Invoke(() =>
                {
                    value = LblTotalItems.Content.ToString();
                });
                // Parsing takes the text after the first colon, so the formatted TotalItems
                // resource must contain one; for example, a label reading "Total: 12" yields 12.
                value = value.Split(':')[1].Trim();
                return Convert.ToInt32(value);
            }
            private set
            {
                // The write goes through the dispatcher so the count can be set from worker
                // threads.
                Dispatcher.Invoke(() =>
                {
                    string result = string.Format(VisualApplicationFramework.LocalResources.Resources.TotalItems, value);
                    LblTotalItems.Content = result;
                    return result;
                });
            }
        }
        public T CurrentItem
        {
            // Yields default(T) when nothing is current or the current row is not a T.
            get { return DataGrid.CurrentItem is T item ? item : default; }
            set { DataGrid.CurrentItem = value; }
        }

        public delegate void OnMouseDoubleClickEvent(object sender, MouseButtonEventArgs e);
        public event OnMouseDoubleClickEvent OnMouseDoubleClick;
        public delegate void OnSelectionChangedEvent(object sender, SelectionChangedEventArgs e);
        public event OnSelectionChangedEvent OnSelectionChanged;

        public DataGridCustom DataGrid;

        public delegate void InitColumnsBinding(DataGridCustom gridView);

        public Repeater(List<T> itemSource, InitColumnsBinding initColumnsBinding, bool enabledSelector)
        {
            _itemSource = itemSource;
            _initColumnsBinding = initColumnsBinding;

            // The border's single child is a dock panel; with LastChildFill, the last child added
            // (the grid container from initListView) takes the space left by the top and bottom
            // bars.
            Style = CiD.GetStyle(BorderDictionary.BorderPageNavigator.ToString());
            _body = CiD.AddDockPanel(this, DockPanelDictionary.DockPanelPageNavigator);
            _body.LastChildFill = true;

            DockPanel top = new DockPanel();
            _body.Children.Add(top);
            top.Style = CiD.GetStyle(DockPanelDictionary.DockPanelStretch.ToString());
            DockPanel.SetDock(top, Dock.Top);

            DockPanel bottom = new DockPanel();
            _body.Children.Add(bottom);
            bottom.Style = CiD.GetStyle(DockPanelDictionary.DockPanelStretch.ToString());
            DockPanel.SetDock(bottom, Dock.Bottom);

            // The grid is built before the top bar, and TotalItems is set only after initSelector
            // has created the label it writes to.
            initListView();
            initSelector(top, enabledSelector);

            TotalItems = _itemSource.Count;
        }

        public void Refresh(List<T> newList)
        {
            _itemSource = newList;
            // Clearing ItemsSource before reassigning it makes the grid re-read the rows, even
            // when the same list instance is passed.
            DataGrid.ItemsSource = null;
            DataGrid.ItemsSource = _itemSource;
            TotalItems = _itemSource.Count;
        }

        /// <summary>
        /// Returns Models rather than T, filtering ItemsSource on each row's Selected flag; an
        /// empty grid gives an empty list.
        /// </summary>
        public List<Models> GetSelectedRow()
        {
            List<Models> currList = new List<Models>();
            if (DataGrid != null && DataGrid.Items.Count > 0)
            {
                Dispatcher.Invoke(() =>
                {
                    foreach (object row in DataGrid.ItemsSource)
                    {
                        if (row is Models model && model.Selected)
                        {
                            currList.Add(model);
                        }
                    }
                });
            }

            return currList;
        }
        
        public void Clear()
        {
            Dispatcher.Invoke(() =>
            {
                TotalItems = 0;
                // Unchecking here also fires selectAll_Unchecked, and because the grid is still
                // bound at that point its rows are deselected before the source is detached.
                _selectAll.IsChecked = false;
                DataGrid.ItemsSource = null;
                _itemSource.Clear();
            });
        }

        #region gifImage
        public void ShowLoader()
        {
            Dispatcher.Invoke(() =>
            {
                gifImage.Visibility = Visibility.Visible;
            });
        }

        public void HideLoader()
        {
            Dispatcher.Invoke(() =>
            {
                gifImage.Visibility = Visibility.Hidden;
            });
        }
        #endregion

        #region Init

        private void initListView()
        {
            _gridGifImage = new Grid();
            DataGrid = new DataGridCustom();

            DataGrid.MouseDoubleClick += _dataGrid_MouseDoubleClick;
            DataGrid.SelectionChanged += _dataGrid_SelectionChanged;
            
            DataGrid.Style = CiD.GetStyle(GridDictionary.DataGridVirtualize.ToString());
            DataGrid.ItemsSource = _itemSource;
            _initColumnsBinding?.Invoke(DataGrid);

            // The grid and the loader share one Grid cell; the loader is added second so it draws
            // on top while visible.
            _body.Children.Add(_gridGifImage);
            _gridGifImage.Children.Add(DataGrid);

            gifImage = new GifImage(Common.GlobalProperties.ConfigurationSetup.Instance().DefaultLoadBitmap, true, 3);
            _gridGifImage.Children.Add(gifImage);
            gifImage.Visibility = Visibility.Hidden;
        }

        private void _dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Forwarding the grid's events lets callers subscribe on the repeater rather than on
            // the inner grid.
            OnSelectionChanged?.Invoke(sender, e);    
        }

        private void _dataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OnMouseDoubleClick?.Invoke(sender, e);
        }

        private void initSelector(DockPanel parentControl, bool enabledSelector)
        {
            LblTotalItems = CiD.AddLabel(parentControl, "", LabelDictionary.LabelRepeaterNavigator);
            LblTotalItems.HorizontalAlignment = HorizontalAlignment.Stretch;
            LblTotalItems.HorizontalContentAlignment = HorizontalAlignment.Right;
            LblTotalItems.Margin = new Thickness(10, 0, 10, 0);
            DockPanel.SetDock(LblTotalItems, Dock.Right);

            // Only the checkbox's visibility depends on enabledSelector; it is always created and
            // wired.
            _selectAll = CiD.AddCheckBox(parentControl, "", LabelDictionary.LabelAddControl, CheckBoxDictionary.CheckBoxSelectAll);
            DockPanel.SetDock(_selectAll, Dock.Left);

            _selectAll.Checked += selectAll_Checked;
            _selectAll.Unchecked += selectAll_Unchecked;

            _selectAll.Visibility = enabledSelector ? Visibility.Visible : Visibility.Hidden;

            // Added last to the top dock panel so it fills the gap between the left-docked
            // checkbox and the right-docked label.
            parentControl.Children.Add(new Label());
        }

        private void selectAll_Unchecked(object sender, RoutedEventArgs e)
        {
            // Only Models rows are walked, so the new-row placeholder is skipped.
            foreach (Models row in DataGrid.Items.OfType<Models>())
            {
                row.Selected = false;
                row.DataChanged();
            }
        }

        private void selectAll_Checked(object sender, RoutedEventArgs e)
        {
            foreach (Models row in DataGrid.Items.OfType<Models>())
            {
                // Marks every Models row currently in Items and calls DataChanged after each
                // change.
                row.Selected = true;
                row.DataChanged();
            }
        }
        #endregion Init
    }
    #endregion 
}
