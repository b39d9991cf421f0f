/*
 * Shows a paged, lazily loaded collection of Models in a DataGridCustom, using the same top bar
 * and loader layout as the list-based repeater. An IItemsProvider feeds a NewVirtualCollection;
 * the collection's count event drives the total label, and its IsLoading property drives the
 * loader overlay through a binding. Row selection is tracked in two ways: SelectedItems, keyed by
 * row ID and filled by callers through SelectorHandler, and the select-all checkbox, whose state
 * GetSelectedRow consults to choose between them. Dispose tears the visual tree down and disposes
 * the collection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Common;
using Common.BindingConverter;
using Common.GlobalProperties;
using Common.Helper;
using Common.Model;
using VisualApplicationFramework.Controls.Virtualization;
using VisualApplicationFramework.LocalResources;

namespace VisualApplicationFramework.Controls.CustomControl
{
    #region VirtualRepeater
    public class VirtualRepeater<T> : Border, IDisposable  where T : Models, new()
    {
        #region Fields

        private DockPanel _body;
        
        #endregion Fields
        #region Properties

        public Label LblTotalItems;
        private Grid _gridGifImage;

        /// <summary>
        /// Kept alongside the collection's own provider; SetItemProvider updates both.
        /// </summary>
        public IItemsProvider<T> _itemProvider;
        private NewVirtualCollection<T> _virtualCollection;

        private CheckBox _selectAll;
        private GifImage _gifImage;
        private InitColumnsBinding _initColumnsBinding;

        public T CurrentItem
        {
            // This is a direct cast: a current item that is not a T throws InvalidCastException,
            // while null stays null.
            get { return (T)DataGrid.CurrentItem; }
            set { DataGrid.CurrentItem = value; }
        }

        /// <summary>
        /// Keyed by Models.ID, so a row selected twice is stored once.
        /// </summary>
        public ConcurrentDictionary<long,T> SelectedItems { get; set; }

        #endregion Properties
        #region Events
        public void SetItemProvider(IItemsProvider<T> itemProvider)
        {
            _itemProvider = itemProvider;

            // Swapping the provider does not itself reload rows or update the counter; Refresh
            // does that.
            _virtualCollection.ItemsProvider = _itemProvider;
        }
        
        #endregion Events

        #region Constructors

        public delegate void OnMouseDoubleClickEvent(object sender, MouseButtonEventArgs e);
        public event OnMouseDoubleClickEvent OnMouseDoubleClick;

        public delegate void OnSelectionChangedEvent(object sender, SelectionChangedEventArgs e);
        public event OnSelectionChangedEvent OnSelectionChanged;

        public DataGridCustom DataGrid;

        public delegate void InitColumnsBinding(DataGridCustom gridView);

        public delegate void StartingMethods();

        public VirtualRepeater(IItemsProvider<T> itemProvider, InitColumnsBinding initColumnsBinding, int itemsPage, bool enabledSelector, StartingMethods starting = null)
        {
            _itemProvider = itemProvider;
            _initColumnsBinding = initColumnsBinding;
            _virtualCollection = new NewVirtualCollection<T>(itemProvider, itemsPage);
            // Each total change reported by the collection is pushed into the count label.
            _virtualCollection.OnTotalVirtualChanged += _virtualCollection_OnTotalVirtualChanged;
            SelectedItems = new ConcurrentDictionary<long,T>();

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

            _initListView();
            // _initListView must run first because _initSelector sets DataGrid.SelectionMode.
            _initSelector(top, enabledSelector);

            Dispatcher.Invoke(() =>
            {
                string result = string.Format(VisualApplicationFramework.LocalResources.Resources.TotalItems, _virtualCollection.Count);
                LblTotalItems.Content = result;
                return result;
            });
            
            // The label shows zero until the collection raises OnTotalVirtualChanged.
            _setCounter(0);

            // starting runs on a thread-pool thread after a 20 ms pause, not on the UI thread, so
            // any UI work it does must go through a dispatcher.
            Task.Run(() =>
            {
                Thread.Sleep(20);
                starting?.Invoke();
                return;
            });
        }

        public void SelectorHandler(bool isChecked,object model)
        {
            // Objects that are not T are ignored; TryAdd skips an ID already present, and
            // TryRemove of a missing ID does nothing.
            T m = model as T;
            if (m != null)
            {
                if (isChecked)
                {
                    SelectedItems.TryAdd(m.ID, m);
                }
                else
                {
                    T result;
                    SelectedItems.TryRemove(m.ID,out result);
                }
            }
        }

        public void UpdateGrid(T old)
        {
            // The grid is detached while the collection refreshes from old's index, then
            // reattached so it re-reads the rows.
            DataGrid.ItemsSource = null;
            _virtualCollection.Refresh(_virtualCollection.IndexOf(old));
            DataGrid.ItemsSource = _virtualCollection;
        }

        public  void Refresh()
        {
            // Refresh may be called from any thread; the reset runs synchronously on the UI
            // thread.
            Dispatcher.Invoke(_refreshAll);
        }

        private void _refreshAll()
        {
            _setCounter(0);
            DataGrid.ItemsSource = null;
            _virtualCollection.RefreshAll();
            DataGrid.ItemsSource = _virtualCollection;
        }

        #endregion Constructors

        #region Methods
        public List<T> GetSelectedRow(bool lazy=false) 
        {
            List<T> currList = new List<T>();
            // With IDs collected and select-all off, the dictionary values are returned, in no
            // guaranteed order. Otherwise, with the selector visible, a non-lazy call walks every
            // row of the collection and keeps those flagged Selected (or all of them while
            // select-all is checked), and a lazy call returns an empty list. With the selector
            // hidden, the grid's own SelectedItems are returned.
            if (SelectedItems.Count>0)
            {
                if (!_selectAll.IsChecked.GetValueOrDefault())
                {
                    return SelectedItems.Values.ToList();
                }
            }
            if (DataGrid != null && DataGrid.Items != null)
            {
                if (_selectAll!=null && _selectAll.Visibility==Visibility.Visible)
                {
                    if (!lazy)
                    {
                        foreach (object row in DataGrid.ItemsSource)
                        {
                            if (row is T model)
                            {
                                // Example: with select-all checked, every T row is added
                                // regardless of its flag; when it is unchecked or indeterminate
                                // (null), only rows with Selected set pass.
                                if (!model.Selected && (_selectAll.IsChecked == null || !_selectAll.IsChecked.Value))
                                {
                                    continue;
                                }
                                currList.Add(model);
                            }
                        }
                    }
                }
                else
                {
                    foreach (object row in DataGrid.SelectedItems)
                    {
                        // Rows that are not T are added as null.
                        currList.Add(row as T);
                    }
                }
            }

            return currList;
        }

        public long[] GetSelectedIds()
        {
            try
            {
                // Returns null, not an empty array, when collecting fails; the exception is logged
                // first.
                return GetSelectedRow().Select(s => s.ID).ToArray();
            }
            catch (Exception exc)
            {
                Logger.Error(exc);
                return null;
            }
        }

        public void Clear()
        {
            Dispatcher.Invoke(() =>
            {
                _setCounter(0);
                // Unchecking fires _selectall_unchecked while the collection is still bound, so
                // loaded rows are unmarked before the clear.
                _selectAll.IsChecked = false;
                SelectedItems.Clear();
                DataGrid.ItemsSource = null;
                _virtualCollection.Clear();
            });
        }

        private void _virtualCollection_OnTotalVirtualChanged(object sender, EventArgs e)
        {
            _setCounter(_virtualCollection.Count);
        }

        private void _setCounter(int value)
        {
            Dispatcher.Invoke(() =>
            {
                string result = string.Format(VisualApplicationFramework.LocalResources.Resources.TotalItems, value);
                LblTotalItems.Content = result;
                return result;
            });
        }
        #endregion Methods

        private void _initListView()
        {
            Grid container = new Grid();
            _gridGifImage = new Grid();

            DataGrid = new DataGridCustom();

            DataGrid.MouseDoubleClick += _dataGrid_MouseDoubleClick;
            DataGrid.SelectionChanged += _dataGrid_SelectionChanged;

            DataGrid.Style = CiD.GetStyle(GridDictionary.DataGridVirtualize.ToString());
            DataGrid.ItemsSource = _virtualCollection;
            _initColumnsBinding?.Invoke(DataGrid);

            _body.Children.Add(container);
            container.Children.Add(DataGrid);
            // The loader grid is added after the DataGrid in the same cell, so it overlays the
            // rows.
            container.Children.Add(_gridGifImage);

            _gifImage = new GifImage(Common.GlobalProperties.ConfigurationSetup.Instance().DefaultLoadBitmap, true);
            _gridGifImage.Children.Add(_gifImage);

            // Loader visibility follows the collection's IsLoading through a bool-to-Visibility
            // converter; with UpdateSourceTrigger.Explicit, the target writes back to the source
            // only when UpdateSource is called.
            CiD.AddBinding(_gridGifImage, "IsLoading", UIElement.VisibilityProperty, _virtualCollection,
                           BindingMode.TwoWay,
                           new BindConvBoolToVisibility(), "", UpdateSourceTrigger.Explicit);
        }

        private void _dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // _gridGifImage is null after Dispose, so selection events are no longer forwarded
            // once the control is disposed.
            if (_gridGifImage != null)
            {
                OnSelectionChanged?.Invoke(sender, e);
            }
        }

        private void _dataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OnMouseDoubleClick?.Invoke(sender, e);
        }

        #region Init
        private void _initSelector(DockPanel parentControl, bool enabledSelector)
        {
            LblTotalItems = CiD.AddLabel(parentControl, "", LabelDictionary.LabelRepeaterNavigator);
            LblTotalItems.HorizontalAlignment = HorizontalAlignment.Stretch;
            LblTotalItems.HorizontalContentAlignment = HorizontalAlignment.Right;
            LblTotalItems.Margin = new Thickness(10, 0, 10, 0);
            DockPanel.SetDock(LblTotalItems, Dock.Right);

            _selectAll = CiD.AddCheckBox(parentControl, "", LabelDictionary.LabelAddControl, CheckBoxDictionary.CheckBoxSelectAll);
            DockPanel.SetDock(_selectAll, Dock.Left);

            _selectAll.Checked += _selectall_checked;
            _selectAll.Unchecked += _selectall_unchecked;

            _selectAll.Visibility = enabledSelector ? Visibility.Visible : Visibility.Hidden;
            // Without the selector the grid allows only single selection, which GetSelectedRow
            // then reads from DataGrid.SelectedItems.
            DataGrid.SelectionMode = enabledSelector ? DataGridSelectionMode.Extended : DataGridSelectionMode.Single;

            // Fills the space between the left-docked checkbox and the right-docked label.
            parentControl.Children.Add(new Label());
        }

        private void _selectall_unchecked(object sender, RoutedEventArgs e)
        {
            // Also drops individually collected IDs, so a later GetSelectedRow starts from no
            // selection.
            SelectedItems.Clear();
            _virtualCollection.UnCheckedLoaded();
        }

        private void _selectall_checked(object sender, RoutedEventArgs e)
        {
            // SelectedItems is not filled here; GetSelectedRow instead treats the checked box as
            // selecting every row.
            _virtualCollection.CheckedLoaded();
        }
        #endregion Init

        #region IDisposable Members

        /// <summary>
        /// true runs OnDispose; false runs OnFinalize, which does nothing.
        /// </summary>
        void dispose(bool disposing)
        {
            if (disposing)
            {
                OnDispose();
            }
            else
            {
                OnFinalize();
            }
        }

        public void Dispose()
        {
            dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void OnDispose()
        {
            // After this, most fields are null, so any further call on the control fails; the
            // collection is disposed before its reference is dropped and before the grid is
            // detached.
            _body.Children.Clear();
            _body = null;
            _itemProvider = null;
            _virtualCollection.Dispose();
            _virtualCollection = null;
            DataGrid.ItemsSource = null;
            DataGrid = null;
            _selectAll = null;
            _gridGifImage.Children.Clear();
            _gridGifImage = null;
            LblTotalItems = null;
            _gifImage = null;
            _initColumnsBinding = null;
        }

        protected void OnFinalize()
        {
        }
        #endregion
    }
    #endregion VirtualRepeater
}
