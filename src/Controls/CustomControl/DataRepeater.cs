/*
 * Shows rows of T in a list box under a bar that holds a select-all check box, a column header
 * panel and a total count. Update stores a GenericFilter, and update runs the supplied function
 * with it, resets Items and the list, then raises OnDataChanged with the fetched array so handlers
 * can build ListViewItemExt<T> rows and add them through AddItem. Row clicks reach
 * SetSelectedItem, which raises OnSelectChange and, for the last row, OnCreateNewRow.
 * GetSelectedRow and GetModels both leave out the last row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common.Helper;
using Common.Model.Filter;
using Common.Model.Internal;

namespace VisualApplicationFramework.Controls.CustomControl {
    public class DataRepeater<T> : DockPanel {
        public delegate void OnCreateNewRowChangeEvent(object sender, int e);
        public delegate void OnDataChangedEvent(object sender, DataRepeaterEventArgs<T> e);
        public delegate void OnLoadedItem(object sender, EventArgs e);
        public delegate void OnLoadingItems(object sender, EventArgs e);
        public delegate void OnSelectChangeEvent(object sender, SelectedChangeEventArgs<T> e);

        /// <summary>
        /// Starts at 0 and drops by one each time the last row is selected, so OnCreateNewRow
        /// receives -1, then -2, and so on.
        /// </summary>
        private int _addedRow;


        /// <summary>
        /// Data source; update calls it synchronously on the calling thread with _lastFilter, which
        /// is null until Update has run.
        /// </summary>
        private readonly Func<GenericFilter, T[]> _call;
        private GenericFilter _lastFilter;
        private ListBox _lbMain;
        private CheckBox _selectAll;
        private Grid _gridGifImage;
        private Label _lblTotalItems;
        private GifImage gifImage;

        public event OnDataChangedEvent OnDataChanged;
        public event OnSelectChangeEvent OnSelectChange;
        public event OnCreateNewRowChangeEvent OnCreateNewRow;
        public event OnLoadingItems OnLoading;
        public event OnLoadedItem OnLoaded;

        /// <summary>
        /// Reads the count back from the label text: the part after the first colon, up to any
        /// second one, is trimmed and parsed, so label text "Total: 12" gives 12. This needs the
        /// formatted TotalItems resource to put the number there.
        /// </summary>
        public int TotalItems {
            get {
                var text = this.Dispatcher.Invoke(() => _lblTotalItems.Content.ToString());
                var value = text.Split(':')[1].Trim();
                return Convert.ToInt32(value);
            }
            // Writes through the dispatcher, so it can be set from a worker thread.
            private set {
                this.Dispatcher.Invoke(() => _lblTotalItems.Content = string.Format(LocalResources.Resources.TotalItems, value));
            }
        }

        public T CurrentItem { get; set; }
        public T[] Items { get; set; }
        public StackPanel HeaderPanel { get; set; }

        /// <summary>
        /// The list grid is added last in initListBox, so with LastChildFill it takes the space
        /// left between the top and bottom panels; TotalItems is set only after initSelector has
        /// created the label it writes to.
        /// </summary>
        public DataRepeater(Func<GenericFilter, T[]> call, bool isLazy = true) {
            _call = call;
            _addedRow = 0;
            Background = SystemColors.ControlDarkBrush;
            Style = CiD.GetStyle("DockPanelPageNavigator");
            LastChildFill = true;

            var topDockPanel = new DockPanel();
            Children.Add(topDockPanel);
            topDockPanel.Style = CiD.GetStyle("DockPanelStretch");
            SetDock(topDockPanel, Dock.Top);

            var bottomDockPanel = new DockPanel();
            Children.Add(bottomDockPanel);
            bottomDockPanel.Style = CiD.GetStyle("DockPanelStretch");
            SetDock(bottomDockPanel, Dock.Bottom);

            initListBox();
            initSelector(topDockPanel);
            TotalItems = 0;
        }

        public void Update(GenericFilter filter) {
            _lastFilter = filter;

            update(true);
        }

        /// <summary>
        /// Reads each row's check box flag, not the list box selection. The counter skips the last
        /// row: with three rows, i is 1 and 2 for the first two, and for the third Count equals i,
        /// so it is left out.
        /// </summary>
        public List<T> GetSelectedRow() {
            
            var currList = new List<T>();
            if (_lbMain != null && _lbMain.Items.Count > 0) {
                this.Dispatcher.Invoke(() => {
                    var i = 1;
                    foreach (ListViewItemExt<T> item in _lbMain.Items) {
                        if (_lbMain.Items.Count != i) {
                            if (item.Selected)
                                currList.Add(item.Data);
                            i++;
                        }
                    }
                });
            }

            return currList;
        }

        /// <summary>
        /// Items gains one entry per AddItem, so dropping the last entry mirrors the row left out
        /// by GetSelectedRow; Items is null until update has run.
        /// </summary>
        public List<T> GetModels() {
            return Items.Take(Items.Length - 1).ToList();
        }

        /// <summary>
        /// Keeps Items and the list box in the same order; it touches the list box directly, so it
        /// must run on the UI thread, and each call copies the array.
        /// </summary>
        public void AddItem(ListViewItemExt<T> item) {
            Items = Items.Append(item.Data).ToArray();
            _lbMain.Items.Add(item);
        }

        /// <summary>
        /// The previous row is read before the selection changes; setting SelectedItem also fires
        /// lbMain_SelectionChanged, which sets CurrentItem too.
        /// </summary>
        public void SetSelectedItem(ListViewItemExt<T> item) {
            var previous = _lbMain.SelectedItem as ListViewItemExt<T>;
            _lbMain.SelectedItem = item;
            CurrentItem = item.Data;
            OnSelectChange?.Invoke(
                this,
                new SelectedChangeEventArgs<T>(item, previous));

            // Selecting the last row raises OnCreateNewRow with the decremented counter.
            if (_lbMain.SelectedIndex == _lbMain.Items.Count - 1) {
                _addedRow--;
                OnCreateNewRow?.Invoke(this, _addedRow);
            }
        }

        /// <summary>
        /// HeaderPanel is cleared along with the rows, so headers reappear only when new rows add
        /// controls to it with n equal to 0.
        /// </summary>
        public void Clear() {
            CurrentItem = default;
            this.Dispatcher.Invoke(() => {
                TotalItems = 0;
                _selectAll.IsChecked = false;
                _lbMain.Items.Clear();
                HeaderPanel.Children.Clear();
            });
        }

        public void ShowLoader() {
            this.Dispatcher.Invoke(() => {
                gifImage.Visibility = Visibility.Visible;
            });
        }

        public void HideLoader() {
            this.Dispatcher.Invoke(() => {
                gifImage.Visibility = Visibility.Hidden;
            });
        }

        /// <summary>
        /// OnLoading is raised and the loader is queued before the fetch; a null result counts as 0
        /// and is passed on as null; OnLoaded follows once the OnDataChanged handlers return.
        /// </summary>
        private void update(bool execCall = false) {
            enableButtons(false);
            var result = _call(_lastFilter);
            // Items starts empty and gets each row's data as the handlers add the rows.
            Items = new T[0];
            TotalItems = result?.Length ?? 0;
            this.Dispatcher.Invoke(() => {
                _selectAll.IsChecked = false;
                _lbMain.Items.Clear();
                HeaderPanel.Children.Clear();
            });


            OnDataChanged?.Invoke(this, new DataRepeaterEventArgs<T>(result));
            enableButtons(true);

        }

        /// <summary>
        /// The list box and the loader share one grid cell, so the loader image overlays the list
        /// while it is visible.
        /// </summary>
        private void initListBox() {
            _gridGifImage = new Grid();
            _lbMain = new ListBox();
            _lbMain.Style = CiD.GetStyle("ListBox");
            _lbMain.SelectionChanged += lbMain_SelectionChanged;


            Children.Add(_gridGifImage);
            _gridGifImage.Children.Add(_lbMain);
            gifImage = new GifImage(Common.GlobalProperties.ConfigurationSetup.Instance().DefaultLoadBitmap,true);
            _gridGifImage.Children.Add(gifImage);
            gifImage.Visibility = Visibility.Hidden;
        }

        private void initSelector(DockPanel parentControl) {
            _selectAll = new CheckBox();
            _selectAll.Style = CiD.GetStyle("CheckBoxSelectAll");
            parentControl.Children.Add(_selectAll);
            DockPanel.SetDock(_selectAll, Dock.Left);

            HeaderPanel = new StackPanel();
            HeaderPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;
            parentControl.Children.Add(HeaderPanel);

            _selectAll.Checked += selectAll_Checked;
            _selectAll.Unchecked += selectAll_Unchecked;

            var dockLblTotal = new StackPanel();
            dockLblTotal.Orientation = Orientation.Horizontal;
            dockLblTotal.HorizontalAlignment = HorizontalAlignment.Stretch;
            parentControl.Children.Add(dockLblTotal);

            _lblTotalItems = new Label();
            _lblTotalItems.Style = CiD.GetStyle("LabelAddControl");
            dockLblTotal.Children.Add(_lblTotalItems);
            DockPanel.SetDock(_lblTotalItems, Dock.Bottom);
            _lblTotalItems.HorizontalAlignment = HorizontalAlignment.Stretch;
            _lblTotalItems.HorizontalContentAlignment = HorizontalAlignment.Right;
            _lblTotalItems.Margin = new Thickness(10, 0, 10, 0);
            _lblTotalItems.FontWeight = FontWeights.Bold;
        }

        /// <summary>
        /// Visibility changes go through BeginInvoke, which queues them in call order without
        /// waiting, while the events run at once on the calling thread.
        /// </summary>
        private void enableButtons(bool enabled) {
            if (!enabled)
                OnLoading?.Invoke(this, new EventArgs());
            this.Dispatcher.BeginInvoke((Action)(() => {
                if (enabled) {
                    gifImage.Visibility = Visibility.Hidden;
                } else {
                    gifImage.Visibility = Visibility.Visible;
                }
            }));
            if (enabled)
                OnLoaded?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Setting each row's check box fires its Unchecked handler, which clears Selected; the
        /// inner catch lets the other rows continue if one fails, and the outer one logs a failed
        /// cast of an item that is not a ListViewItemExt&lt;T&gt;.
        /// </summary>
        private void selectAll_Unchecked(object sender, RoutedEventArgs e) {
            try {
                foreach (ListViewItemExt<T> item in _lbMain.Items) {
                    try {
                        item.Selector.IsChecked = false;
                    } catch (Exception ex) {
                        Logger.Error(ex);
                    }
                }
            } catch (Exception ex) {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Same as the unchecked handler, but it checks every row, the last one included, so each
        /// Selected becomes true.
        /// </summary>
        private void selectAll_Checked(object sender, RoutedEventArgs e) {
            try {
                foreach (ListViewItemExt<T> item in _lbMain.Items) {
                    try {
                        item.Selector.IsChecked = true;
                    } catch (Exception ex) {
                        Logger.Error(ex);
                    }
                }
            } catch (Exception ex) {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Keeps CurrentItem in step with a selection made by mouse or keyboard; a cleared
        /// selection or a foreign item leaves it unchanged.
        /// </summary>
        private void lbMain_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            try {
                if (_lbMain.SelectedItem == null)
                    return;

                if (!(_lbMain.SelectedItem is ListViewItemExt<T>))
                    return;

                CurrentItem = (_lbMain.SelectedItem as ListViewItemExt<T>).Data;
            } catch (Exception ex) {
                Logger.Error(ex);
            }
        }
    }

    /// <summary>
    /// Carries the array returned by the data source, which can be null.
    /// </summary>
    public class DataRepeaterEventArgs<T> : EventArgs {
        public T[] Data { get; private set; }

        public DataRepeaterEventArgs(T[] data) {
            Data = data;
        }
    }

    public class SelectedChangeEventArgs<T> : EventArgs {
        public ListViewItemExt<T> NewSel { get; set; }
        public ListViewItemExt<T> OldSel { get; set; }

        public SelectedChangeEventArgs(ListViewItemExt<T> newSel, ListViewItemExt<T> oldSel) {
            NewSel = newSel;
            OldSel = oldSel;
        }
    }
}
