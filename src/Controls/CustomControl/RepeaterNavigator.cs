/*
 * Shows a paged list of T rows with first, previous, next and last buttons, an editable page box,
 * a page-size combo, a select-all box and a loading image. Update stores a filter and runs the
 * query at page 1. Each later page move runs on a pool thread, sets CurrentPage and calls update.
 * update fills the filter's paging fields, calls the query function, recomputes the page and item
 * counts, clears the list and raises OnDataChanged with the data and the slice to show.
 * Subscribers add rows through AddItem. The counts live in labels and the page box, which are read
 * and written through the dispatcher.
 */
namespace VisualApplicationFramework.Controls.CustomControl
{
    using Common.GlobalProperties;
    using Common.Helper;
    using Common.Model.Filter;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using VisualApplicationFramework.LocalResources;

    public class RepeaterNavigator<T> : DockPanel
    {
        /// <summary>
        /// Counter for rows created through the placeholder. It starts at 0 and drops by one each
        /// time the last row is selected while CanAdd is true, so OnCreateNewRow receives -1, then
        /// -2, and so on.
        /// </summary>
        private int _addedRow;
        /// <summary>
        /// Query that returns the records for a filter; update sets the filter's page number and
        /// page size before each call.
        /// </summary>
        private readonly Func<GenericFilter, T[]> _call;
        /// <summary>
        /// When true, the last entry of Items and of the list is a placeholder row: GetModels
        /// leaves it out, and selecting it raises OnCreateNewRow.
        /// </summary>
        public bool CanAdd { get; set; }

        /// <summary>
        /// Filter from the last Update, reused and mutated by every later page move.
        /// </summary>
        private GenericFilter _lastFilter;

        public int CurrentPage
        {
            // The page box is user-editable text, so non-numeric input or an empty string reads
            // as 0, which the page moves clamp to 1. Dispatcher.Invoke lets the navigation tasks
            // read it from a pool thread.
            get => Dispatcher.Invoke(() => int.TryParse(_txtBoxSelectPage.Text, out int page) ? page : 0);
            private set => Dispatcher.Invoke(() => _txtBoxSelectPage.Text = value.ToString());
        }

        /// <summary>
        /// Stored as the text of the page-count label, which starts at "0", and parsed back on each
        /// read.
        /// </summary>
        public int TotalPages
        {
            get => Dispatcher.Invoke(() => Convert.ToInt32(_lblTotalPages.Content));
            private set => Dispatcher.Invoke(() => _lblTotalPages.Content = value.ToString());
        }

        public int TotalItems
        {
            // Parses the count back out of the label by taking the text after the first colon, so
            // it relies on the TotalItems resource format putting a colon before the number.
            get
            {
                string value = ":0";
                Dispatcher.Invoke(() => value = _lblTotalItems.Content.ToString());
                value = value.Split(':')[1].Trim();
                return Convert.ToInt32(value);
            }
            private set => Dispatcher.Invoke(() => _lblTotalItems.Content = string.Format(VisualApplicationFramework.LocalResources.Resources.TotalItems, value));
        }

        public int ItemsXpage
        {
            // The combo offers 50, 100, 200 and 300, and starts on the configured default.
            get => Dispatcher.Invoke(() => Convert.ToInt32(_cmbItemXPage.SelectedValue));
        }

        public T CurrentItem { get; set; }

        /// <summary>
        /// Records of the last query (one page in lazy mode, otherwise the whole result), plus any
        /// data added through AddItem.
        /// </summary>
        public List<T> Items { get; set; }

        /// <summary>
        /// When true, each page is fetched with the filter's page number and size. When false, the
        /// whole result is fetched on every update and only sliced locally.
        /// </summary>
        public bool IsLazy { get; set; }

        public StackPanel HeaderPanel { get; set; }

        #region Control attribute

        private ListBox _lbMain;
        private CheckBox _selectAll;

        private TextBox _txtBoxSelectPage;
        private ComboBox _cmbItemXPage;

        private Button _btnFirst;
        private Button _btnPrevius;
        private Button _btnNext;
        private Button _btnLast;

        private Grid _gridGifImage;

        private Label _lblTotalPages;
        private Label _lblTotalItems;

        #endregion Control attribute

        /// <summary>
        /// Loading image layered over the list in the same grid cell and shown while a query runs.
        /// </summary>
        private GifImage gifImage;

        /// <summary>
        /// The two docked panels are added before initListBox appends the list grid, so with
        /// LastChildFill the list takes the space left between them. The counters are reset last
        /// because their setters write to the page box and labels that initSelector and initButton
        /// create.
        /// </summary>
        public RepeaterNavigator(Func<GenericFilter, T[]> call, bool isLazy = true, bool canAdd = false)
        {
            CanAdd = canAdd;
            _call = call;
            IsLazy = isLazy;
            _addedRow = 0;

            Background = SystemColors.ControlDarkBrush;
            Style = CiD.GetStyle(DockPanelDictionary.DockPanelPageNavigator.ToString());
            LastChildFill = true;
            Items = new List<T>();

            DockPanel topDockPanel = new DockPanel();
            Children.Add(topDockPanel);
            topDockPanel.Style = CiD.GetStyle(DockPanelDictionary.DockPanelStretch.ToString());
            SetDock(topDockPanel, Dock.Top);

            DockPanel bottomDockPanel = new DockPanel();
            Children.Add(bottomDockPanel);
            bottomDockPanel.Style = CiD.GetStyle(DockPanelDictionary.DockPanelStretch.ToString());
            SetDock(bottomDockPanel, Dock.Bottom);

            initListBox();
            initSelector(topDockPanel);
            initButton(bottomDockPanel);

            CurrentPage = 0;
            TotalPages = 0;
            TotalItems = 0;
        }

        /// <summary>
        /// Entry point for a new search. It runs the query synchronously on the calling thread,
        /// starting at page 1.
        /// </summary>
        public void Update(GenericFilter filter)
        {
            _lastFilter = filter;
            CurrentPage = 1;
            update(true);
        }

        /// <summary>
        /// Collects, on the UI thread, the data of every row whose Selected flag is set, in list
        /// order. Each list entry must be a ListViewItemExt&lt;T&gt;. Returns an empty list when
        /// there are no rows.
        /// </summary>
        public List<T> GetSelectedRow()
        {
            ListViewItemExt<T> currItem;
            List<T> currList = new List<T>();

            if (_lbMain != null)
            {
                if (_lbMain.Items.Count > 0)
                {
                    Dispatcher.Invoke(() =>
                    {
                        foreach (ListBoxItem item in _lbMain.Items)
                        {
                            currItem = (ListViewItemExt<T>)item;
                            if (currItem.Selected)
                            {
                                currList.Add(currItem.Data);
                            }
                        }
                    });
                }
            }

            return currList;
        }

        public List<T> GetModels()
        {
            // When CanAdd is true, drops the last entry, the placeholder row kept at the end. On an
            // empty Items, Take(-1) returns an empty list.
            return Items.Take(CanAdd ? Items.Count - 1 : Items.Count).ToList();
        }

        /// <summary>
        /// onTop puts the row first, otherwise last. With isAdd false the row is shown but its data
        /// is not added to Items, so TotalItems, which counts Items, stays the same.
        /// </summary>
        public void AddItem(ListViewItemExt<T> item, bool onTop, bool isAdd)
        {
            if (onTop)
            {
                if (isAdd)
                {
                    Items.Insert(0, item.Data);
                }
                Dispatcher.Invoke(() => _lbMain.Items.Insert(0, item));
            }
            else
            {
                if (isAdd)
                {
                    Items.Add(item.Data);
                }
                Dispatcher.Invoke(() => _lbMain.Items.Add(item));
            }
            TotalItems = Items.Count();
        }

        public void RemoveItem(ListViewItemExt<T> item)
        {
            Items.Remove(item.Data);
            _lbMain.Items.Remove(item);
            TotalItems = Items.Count();
        }

        /// <summary>
        /// Both indexes are taken before removal, so the new row and data take the old positions.
        /// oldItem must be in both lists: a missing one gives index -1, and Insert then throws.
        /// </summary>
        public void UpdateItem(ListViewItemExt<T> oldItem, ListViewItemExt<T> newItem)
        {
            int indexLB = _lbMain.Items.IndexOf(oldItem);
            int indexList = Items.IndexOf(oldItem.Data);

            Items.Remove(oldItem.Data);
            _lbMain.Items.Remove(oldItem);

            Items.Insert(indexList, newItem.Data);
            _lbMain.Items.Insert(indexLB, newItem);
        }

        /// <summary>
        /// previous is read before the selection changes, so the event carries both rows. Setting
        /// SelectedItem also raises lbMain_SelectionChanged, which sets CurrentItem as well.
        /// </summary>
        public void SetSelectedItem(ListViewItemExt<T> item)
        {
            ListViewItemExt<T> previous = _lbMain.SelectedItem as ListViewItemExt<T>;
            _lbMain.SelectedItem = item;

            CurrentItem = item.Data;

            OnSelectRowChange?.Invoke(this, new SelectedChangeEventArgs<T>(item, previous));

            // Selecting the last row while CanAdd is true picks the placeholder, so a new row
            // number is issued.
            if (_lbMain.SelectedIndex == _lbMain.Items.Count - 1 && CanAdd)
            {
                _addedRow--;
                OnCreateNewRow?.Invoke(this, _addedRow);
            }
        }

        /// <summary>
        /// Empties the rows and the item count but leaves Items, TotalPages and the page box
        /// untouched.
        /// </summary>
        public void Clear()
        {
            CurrentItem = default(T);
            Dispatcher.Invoke(() =>
            {
                TotalItems = 0;
                _selectAll.IsChecked = false;
                _lbMain.Items.Clear();
            });
        }

        /// <summary>
        /// Shows the same loading image that enableButtons toggles around each query.
        /// </summary>
        public void ShowLoader()
        {
            Dispatcher.Invoke(() => gifImage.Visibility = Visibility.Visible);
        }

        public void HideLoader()
        {
            Dispatcher.Invoke(() => gifImage.Visibility = Visibility.Hidden);
        }

        /// <summary>
        /// Runs on a pool thread from the navigation handlers, so every UI access goes through the
        /// dispatcher. An error is logged and the buttons come back.
        /// </summary>
        private void update(bool execCall = false)
        {
            enableButtons(false);
            try
            {
                if (IsLazy)
                {
                    // Lazy mode asks the query for just this page; for example, page 2 at 50 per
                    // page sends 2 and 50.
                    _lastFilter.CurrentPage = CurrentPage;
                    _lastFilter.ItemsPerPage = ItemsXpage;
                }
                else
                {
                    // A page number and size of zero ask for the full result, which is then sliced
                    // by page below.
                    _lastFilter.CurrentPage = 0;
                    _lastFilter.ItemsPerPage = 0;
                }

                T[] data = _call(_lastFilter);

                // A null result counts as no records, so the list is cleared and the buttons come
                // back.
                if (data == null)
                {
                    data = new T[0];
                }

                Items = data.ToList();

                if (Items != null)
                {
                    // Ceiling division. For example, 230 items at 100 per page gives 2, and the
                    // remainder of 30 raises it to 3. In lazy mode Items is one page, so a full
                    // page means a following one may exist.
                    TotalPages = Items.Count / ItemsXpage;
                    if (Items.Count % ItemsXpage != 0)
                    {
                        TotalPages++;
                    }
                    if (IsLazy)
                    {
                        // Lazy example: on page 3 at 100 per page, 100 returned rows give 4 pages,
                        // while 40 rows give 3.
                        TotalPages = CurrentPage + (Items.Count == ItemsXpage ? 1 : 0);
                    }
                    TotalItems = Items.Count;
                }
                else
                {
                    TotalPages = 0;
                    TotalItems = 0;
                }

                // The list is emptied before OnDataChanged so its handlers can add the rows of the
                // new page.
                Dispatcher.Invoke(() =>
                {
                    _selectAll.IsChecked = false;
                    _lbMain.Items.Clear();
                });

                // Zero-based slice of the current page. Page 3 at 100 per page gives start 200
                // and stop 300, capped to TotalItems, such as 230. In lazy mode the returned array
                // is the page itself, so the slice starts at 0.
                int start = IsLazy ? 0 : (CurrentPage - 1) * ItemsXpage;
                int stop = start + ItemsXpage;

                if (stop > TotalItems)
                {
                    stop = TotalItems;
                }

                // Handlers receive all of Items and the slice from start up to, but not including,
                // stop to render.
                OnDataChanged?.Invoke(this, new DataRepeaterNavigatorEventArg<T>(Items.ToArray(), start, stop));
            }
            catch (Exception ex)
            {
                // A failing query, or a page move before Update set the filter, is logged, and the
                // buttons come back below.
                Logger.Error(ex);
            }

            enableButtons(true);
        }

        #region Init

        /// <summary>
        /// The list and the loading image share one grid cell, so the image sits on top of the
        /// list.
        /// </summary>
        private void initListBox()
        {
            _gridGifImage = new Grid();

            _lbMain = new ListBox();
            _lbMain.Style = CiD.GetStyle(ListBoxDictionary.ListBox.ToString());
            _lbMain.SelectionChanged += lbMain_SelectionChanged;

            Children.Add(_gridGifImage);
            _gridGifImage.Children.Add(_lbMain);

            gifImage = new GifImage(ConfigurationSetup.Instance().DefaultLoadBitmap, true);

            _gridGifImage.Children.Add(gifImage);
            gifImage.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Builds the header: the select-all box, the caller-filled HeaderPanel, and a
        /// right-aligned label holding the item count, the page-size caption and the combo.
        /// </summary>
        private void initSelector(DockPanel parentControl)
        {
            Label lbl = new Label();

            DockPanel topDockPanel = new DockPanel();
            topDockPanel.LastChildFill = true;
            parentControl.Children.Add(topDockPanel);
            SetDock(topDockPanel, Dock.Top);

            _selectAll = new CheckBox();
            _selectAll.Style = CiD.GetStyle(CheckBoxDictionary.CheckBoxSelectAll.ToString());
            parentControl.Children.Add(_selectAll);
            SetDock(_selectAll, Dock.Left);

            HeaderPanel = new StackPanel();
            HeaderPanel.Orientation = Orientation.Horizontal;
            parentControl.Children.Add(HeaderPanel);

            _selectAll.Checked += selectAll_Checked;
            _selectAll.Unchecked += selectAll_Unchecked;

            StackPanel stPanel = new StackPanel();
            stPanel.Orientation = Orientation.Horizontal;
            stPanel.HorizontalAlignment = HorizontalAlignment.Stretch;

            lbl.HorizontalAlignment = HorizontalAlignment.Stretch;
            lbl.HorizontalContentAlignment = HorizontalAlignment.Right;

            topDockPanel.Children.Add(lbl);

            _lblTotalItems = new Label();
            _lblTotalItems.Style = CiD.GetStyle(LabelDictionary.LabelRepeaterNavigator.ToString());
            stPanel.Children.Add(_lblTotalItems);
            SetDock(_lblTotalItems, Dock.Bottom);
            _lblTotalItems.HorizontalAlignment = HorizontalAlignment.Stretch;
            _lblTotalItems.HorizontalContentAlignment = HorizontalAlignment.Right;
            _lblTotalItems.Margin = new Thickness(10, 0, 10, 0);

            Label lblItemsPerPage = new Label();
            lblItemsPerPage.Style = CiD.GetStyle(LabelDictionary.LabelRepeaterNavigator.ToString());
            lblItemsPerPage.Content = VisualApplicationFramework.LocalResources.Resources.ItemsXPage;
            lblItemsPerPage.HorizontalContentAlignment = HorizontalAlignment.Right;

            lbl.Content = stPanel;

            stPanel.Children.Add(lblItemsPerPage);
            _cmbItemXPage = new ComboBox();
            _cmbItemXPage.Style = CiD.GetStyle(ComboboxDictionary.ComboBoxItemXPage.ToString());
            _cmbItemXPage.ItemsSource = new List<int>() { 50, 100, 200, 300 };
            // The handler is attached afterwards, so this assignment does not trigger a refresh.
            _cmbItemXPage.SelectedItem = ConfigurationSetup.Instance().DefaultItemXPage;
            stPanel.Children.Add(_cmbItemXPage);
            _cmbItemXPage.SelectionChanged += cmbItemXPage_SelectionChanged;
        }

        /// <summary>
        /// Builds the footer row in this order: first, previous, page box, the "of" label,
        /// page-count label, next, last.
        /// </summary>
        private void initButton(DockPanel parentControl)
        {
            StackPanel stPanel = new StackPanel();
            stPanel.Orientation = Orientation.Horizontal;
            stPanel.HorizontalAlignment = HorizontalAlignment.Center;
            parentControl.Children.Add(stPanel);
            parentControl.LastChildFill = true;
            SetDock(stPanel, Dock.Bottom);

            _btnFirst = CiD.AddButton(stPanel, "", VisualApplicationFramework.LocalResources.Resources.AllToLeft_Img, ButtonDictionary.ButtonPageNavigator, ImageDictionary.ImageButtonBase, LabelDictionary.LabelPanelButtonBase);
            _btnFirst.Click += first_Click;
            _btnPrevius = CiD.AddButton(stPanel, null, VisualApplicationFramework.LocalResources.Resources.ToLeft_Img, ButtonDictionary.ButtonPageNavigator, ImageDictionary.ImageButtonBase, LabelDictionary.LabelPanelButtonBase);
            _btnPrevius.Click += previus_Click;

            _txtBoxSelectPage = CiD.AddTextBox(null, "", TextBoxDictionary.TextBoxBase, LabelDictionary.LabelAddControl);
            _txtBoxSelectPage.MinWidth = 40;
            _txtBoxSelectPage.Width = 40;
            _txtBoxSelectPage.Margin = new Thickness(10, 0, 10, 0);

            _txtBoxSelectPage.PreviewKeyDown += _txtBoxSelectPage_PreviewKeyDown;

            stPanel.Children.Add(_txtBoxSelectPage);
            CiD.AddLabel(stPanel, VisualApplicationFramework.LocalResources.Resources.Of, LabelDictionary.LabelRepeaterNavigator);

            _lblTotalPages = CiD.AddLabel(stPanel, "0", LabelDictionary.LabelRepeaterNavigator);

            _btnNext = CiD.AddButton(stPanel, null, VisualApplicationFramework.LocalResources.Resources.ToRight_Img, ButtonDictionary.ButtonPageNavigator, ImageDictionary.ImageButtonBase, LabelDictionary.LabelPanelButtonBase);
            _btnNext.Click += next_Click;
            _btnLast = CiD.AddButton(stPanel, null, VisualApplicationFramework.LocalResources.Resources.AllToRight_Img, ButtonDictionary.ButtonPageNavigator, ImageDictionary.ImageButtonBase, LabelDictionary.LabelPanelButtonBase);
            _btnLast.Click += last_Click;
        }

        #endregion Init

        /// <summary>
        /// Return jumps to the typed page on a pool thread and raises OnNext. The input is clamped:
        /// with 4 pages, 9 becomes 4, and 0 or text that is not a number becomes 1. The key is
        /// marked handled so the box does not process it further.
        /// </summary>
        private void _txtBoxSelectPage_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Task.Run(() =>
                {
                    OnNext?.Invoke(this, new EventArgs());
                    if (CurrentPage > TotalPages) CurrentPage = TotalPages;
                    if (CurrentPage < 1) CurrentPage = 1;
                    update();
                });
                e.Handled = true;
            }
        }

        #region Events

        /// <summary>
        /// The int is the negative row counter taken from _addedRow.
        /// </summary>
        public delegate void OnCreateNewRowChangeEvent(object sender, int e);

        public delegate void OnDataChangedEvent(object sender, DataRepeaterNavigatorEventArg<T> e);

        public delegate void OnSelectChangeEvent(object sender, EventArgs e);

        public delegate void OnSelectRowChangeEvent(object sender, SelectedChangeEventArgs<T> e);

        public delegate void OnFirstClick(object sender, EventArgs e);

        public delegate void OnLastClick(object sender, EventArgs e);

        public delegate void OnLoadedItem(object sender, EventArgs e);

        public delegate void OnLoadingItems(object sender, EventArgs e);

        public delegate void OnNextClick(object sender, EventArgs e);

        public delegate void OnPreviusClick(object sender, EventArgs e);

        public event OnCreateNewRowChangeEvent OnCreateNewRow;

        public event OnDataChangedEvent OnDataChanged;

        public event OnSelectRowChangeEvent OnSelectRowChange;

        /// <summary>
        /// Raised on every page-size change, even when no refresh follows.
        /// </summary>
        public event OnSelectChangeEvent OnSelectChange;

        public event OnFirstClick OnFirst;

        public event OnPreviusClick OnPrevius;

        /// <summary>
        /// Raised by the next button and also by Return in the page box.
        /// </summary>
        public event OnNextClick OnNext;

        public event OnLastClick OnLast;

        public event OnLoadingItems OnLoading;

        public event OnLoadedItem OnLoaded;

        /// <summary>
        /// OnLoading fires before the UI is disabled and OnLoaded after it is enabled again. Invoke
        /// waits, so the page buttons and the size box are off before the query is called.
        /// </summary>
        private void enableButtons(bool enabled)
        {
            if (!enabled)
            {
                OnLoading?.Invoke(this, new EventArgs());
            }

            Dispatcher.Invoke(new Action(() =>
            {
                if (enabled)
                {
                    gifImage.Visibility = Visibility.Hidden;
                }
                else
                {
                    gifImage.Visibility = Visibility.Visible;
                }

                _btnFirst.IsEnabled = enabled;
                _btnPrevius.IsEnabled = enabled;
                _btnNext.IsEnabled = enabled;
                _btnLast.IsEnabled = enabled;
                _txtBoxSelectPage.IsEnabled = enabled;
                _cmbItemXPage.IsEnabled = enabled;
            }));

            if (enabled)
            {
                OnLoaded?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Each navigation handler runs on a pool thread so the query does not block the UI. Its
        /// event is raised before the page changes.
        /// </summary>
        private void first_Click(object sender, RoutedEventArgs e)
        {
            Task.Run(() =>
            {
                OnFirst?.Invoke(this, new EventArgs());
                CurrentPage = 1;
                update();
            });
        }

        /// <summary>
        /// In lazy mode TotalPages is at most one past the current page, so this moves forward by
        /// at most one page.
        /// </summary>
        private void last_Click(object sender, RoutedEventArgs e)
        {
            Task.Run(() =>
            {
                OnLast?.Invoke(this, new EventArgs());
                CurrentPage = TotalPages;
                update();
            });
        }

        private void next_Click(object sender, RoutedEventArgs e)
        {
            Task.Run(() =>
            {
                OnNext?.Invoke(this, new EventArgs());
                // Stays on the last page instead of going past TotalPages.
                CurrentPage = CurrentPage == TotalPages ? CurrentPage : CurrentPage + 1;
                update();
            });
        }

        private void previus_Click(object sender, RoutedEventArgs e)
        {
            Task.Run(() =>
            {
                OnPrevius?.Invoke(this, new EventArgs());
                // Stays on page 1 instead of going to 0.
                CurrentPage = CurrentPage == 1 ? CurrentPage : CurrentPage - 1;
                update();
            });
        }

        /// <summary>
        /// Returns to page 1 because the old page number may not exist at the new size. When no
        /// items are shown, nothing is requested.
        /// </summary>
        private void cmbItemXPage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Task.Run(() =>
            {
                OnSelectChange?.Invoke(this, new EventArgs());
                if (TotalItems > 0)
                {
                    CurrentPage = 1;
                    update();
                }
            });
        }

        /// <summary>
        /// Clears the check box of every row; selectAll_Checked sets them all.
        /// </summary>
        private void selectAll_Unchecked(object sender, RoutedEventArgs e)
        {
            foreach (ListViewItemExt<T> item in _lbMain.Items)
            {
                item.Selector.IsChecked = false;
            }
        }

        private void selectAll_Checked(object sender, RoutedEventArgs e)
        {
            foreach (ListViewItemExt<T> item in _lbMain.Items)
            {
                item.Selector.IsChecked = true;
            }
        }

        /// <summary>
        /// Ignores a cleared selection and entries that are not ListViewItemExt&lt;T&gt;; otherwise
        /// it tracks the selected row's data.
        /// </summary>
        private void lbMain_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_lbMain.SelectedItem == null)
            {
                return;
            }

            if (!(_lbMain.SelectedItem is ListViewItemExt<T>))
            {
                return;
            }

            ListViewItemExt<T> item = _lbMain.SelectedItem as ListViewItemExt<T>;

            CurrentItem = item.Data;
        }

        #endregion Events
    }

    /// <summary>
    /// Carries the data and the index range from Start up to, but not including, Stop that the
    /// current page covers within Data. For example, page 3 at 100 per page over 230 records gives
    /// 200 and 230.
    /// </summary>
    public class DataRepeaterNavigatorEventArg<T> : EventArgs
    {
        public T[] Data { get; private set; }

        public int Start { get; private set; }

        public int Stop { get; private set; }

        public DataRepeaterNavigatorEventArg(T[] data, int start, int stop)
        {
            Data = data;
            Start = start;
            Stop = stop;
        }
    }
}
