/*
 * A WPF dock panel that shows a paged list of items fetched from a caller-supplied function of a
 * GenericFilter. The constructor builds three areas. A top row holds a select-all box, the
 * total-items label and the page-size combo. The middle holds the list with a loader image over
 * it. A bottom row holds first/previous/next/last buttons around an editable page box. Update
 * stores the filter and reloads, and each button runs on a worker task that moves CurrentPage and
 * calls update. update fetches or reuses Items, recomputes the totals shown in the labels, empties
 * the list and raises OnDataChanged with the range to show. Page number and totals live only in
 * control text, so every read and write goes through the Dispatcher.
 */
using Common.GlobalProperties;
using Common.Helper;
using Common.Model.Filter;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace VisualApplicationFramework.Controls.CustomControl
{
    /// <summary>
    /// Carries the whole Items array plus a half-open range [Start, Stop) into it; in lazy mode the
    /// array is already just the current page.
    /// </summary>
    public class DataChangedEventArgs<T> : EventArgs
    {
        public T[] Data { get; private set; } = null;
        public int Start { get; private set; } = 0;
        public int Stop { get; private set; } = 0;

        public DataChangedEventArgs(T[] data, int start, int stop)
        {
            Data = data;
            Start = start;
            Stop = stop;
        }
    }

    public class PageNavigator<T> : DockPanel
    {
        #region nested
        public delegate void OnDataChangedEvent(object sender, DataChangedEventArgs<T> e);
        public delegate void OnFirstClick(object sender, EventArgs e);
        public delegate void OnLastClick(object sender, EventArgs e);
        public delegate void OnLoadedItem(object sender, EventArgs e);
        public delegate void OnLoadingItems(object sender, EventArgs e);
        public delegate void OnNextClick(object sender, EventArgs e);
        public delegate void OnPreviusClick(object sender, EventArgs e);
        public delegate void OnSelectChangeEvent(object sender, EventArgs e);
        #endregion

        #region events
        /// <summary>
        /// OnFirst, OnPrevius, OnNext, OnLast and OnSelectChange are raised on a worker task before
        /// the page number changes; OnNext is also raised when Enter is pressed in the page box.
        /// </summary>
        public event OnDataChangedEvent OnDataChanged;
        public event OnFirstClick OnFirst;
        public event OnPreviusClick OnPrevius;
        public event OnNextClick OnNext;
        public event OnLastClick OnLast;
        public event OnSelectChangeEvent OnSelectChange;
        public event OnLoadingItems OnLoading;
        public event OnLoadedItem OnLoaded;
        #endregion

        /// <summary>
        /// Source of items, called by update with the stored filter; a null result sets both totals
        /// to 0.
        /// </summary>
        private readonly Func<GenericFilter, T[]> _call;
        /// <summary>
        /// Set only by Update and then mutated in place by every later page move, so callers should
        /// not rely on the filter object keeping their values.
        /// </summary>
        private GenericFilter _lastFilter;
        private ListBox _lbMain;
        private CheckBox _selectAll;
        private TextBox _txtBoxSelectPage;
        private ComboBox _cmbItemXPage;
        private Button _btnFirst;
        private Button _btnPrevius;
        private Button _btnNext;
        private Button _btnLast;
        private Grid _gridGifImage;
        /// <summary>
        /// Loader overlay in the same grid cell as the list, shown while update runs.
        /// </summary>
        private GifImage gifImage { get; set; }
        private Label _lblTotalPages;
        private Label _lblTotalItems;

        public int CurrentPage
        {
            // The page number is stored only as the text box text, so whatever the user types is
            // the value. Text that is not an integer reads as 0, which the page moves clamp to 1.
            get => Dispatcher.Invoke(() => int.TryParse(_txtBoxSelectPage.Text, out int page) ? page : 0);
            private set => Dispatcher.Invoke(() => _txtBoxSelectPage.Text = value.ToString());
        }
        public int TotalPages
        {
            // The page count is stored as label text and parsed back, so the label must only ever
            // hold an integer; its initial "1" is replaced by 0 in the constructor.
            get => Dispatcher.Invoke(() => Convert.ToInt32(_lblTotalPages.Content));
            private set => Dispatcher.Invoke(() => _lblTotalPages.Content = value.ToString());
        }
        public int TotalItems
        {
            // Reads the number back by taking the text after the first colon of the formatted
            // label, so it depends on the TotalItems resource putting the number after a colon;
            // content ending in ": 45" gives 45.
            get
            {
                string value = ":0";
                Dispatcher.Invoke(() => value = _lblTotalItems.Content.ToString());
                value = value.Split(':')[1].Trim();
                return Convert.ToInt32(value);
            }
            private set => Dispatcher.Invoke(() => _lblTotalItems.Content = string.Format(LocalResources.Resources.TotalItems, value));
        }
        public int ItemsXpage
        {
            // The combo's selected size; with nothing selected, Convert.ToInt32 of null reads 0.
            get => Dispatcher.Invoke(() => Convert.ToInt32(_cmbItemXPage.SelectedValue));
        }
        /// <summary>
        /// Set by list selection and by SetSelectedItem, and reset to default by Clear.
        /// </summary>
        public T CurrentItem { get; set; }
        /// <summary>
        /// The whole result outside lazy mode, only the current page in lazy mode.
        /// </summary>
        public T[] Items { get; private set; }

        /// <summary>
        /// When true the source is asked for one page at a time using CurrentPage and ItemsPerPage.
        /// </summary>
        public bool IsLazy { get; set; } = true;

        /// <summary>
        /// Must run on the UI thread, since it creates the controls that own this Dispatcher; the
        /// Invoke calls in the setters then run inline.
        /// </summary>
        public PageNavigator(Func<GenericFilter, T[]> call, bool isLazy = true)
        {
            _call = call;
            IsLazy = isLazy;

            Background = SystemColors.ControlDarkBrush;
            Style = CiD.GetStyle("DockPanelPageNavigator");
            LastChildFill = true;

            var topDock = new DockPanel();
            Children.Add(topDock);
            topDock.Style = CiD.GetStyle("DockPanelStretch");
            DockPanel.SetDock(topDock, Dock.Top);

            var BottomDock = new DockPanel();
            Children.Add(BottomDock);
            BottomDock.Style = CiD.GetStyle("DockPanelStretch");
            DockPanel.SetDock(BottomDock, Dock.Bottom);

            // The list grid is added after the two docks, so as the last child it fills the
            // remaining middle space under LastChildFill.
            initListBox();
            initSelector(topDock);
            initButton(BottomDock);

            // The page box shows 0 until Update sets page 1.
            CurrentPage = 0;
            TotalPages = 0;
            TotalItems = 0;
        }


        /// <summary>
        /// Runs update on the caller's thread, unlike the buttons; passing true makes the source be
        /// called even outside lazy mode.
        /// </summary>
        public void Update(GenericFilter filter)
        {
            _lastFilter = filter;
            CurrentPage = 1;
            update(true);
        }

        /// <summary>
        /// Returns the Data of every row whose Selected flag is set, or an empty list when the list
        /// is empty; every row must be an ItemNavigator&lt;T&gt;.
        /// </summary>
        public List<T> GetSelectedRow()
        {
            ItemNavigator<T> currItem;
            var currList = new List<T>();

            if (_lbMain != null && _lbMain.Items.Count > 0)
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    foreach (var item in _lbMain.Items)
                    {
                        currItem = item as ItemNavigator<T>;
                        if (currItem.Selected)
                            currList.Add(currItem.Data);
                    }
                }));
            }

            return currList;
        }

        /// <summary>
        /// update clears the list but adds no rows, so rows come in through here, marshalled onto
        /// the UI thread.
        /// </summary>
        public void AddItem(ItemNavigator<T> item)
        {
            Dispatcher.Invoke(() => _lbMain.Items.Add(item));
        }

        /// <summary>
        /// Touches the list box directly, so it must be called on the UI thread; the SelectedItem
        /// change also raises lbMain_SelectionChanged, which sets CurrentItem too.
        /// </summary>
        public void SetSelectedItem(ItemNavigator<T> item)
        {
            _lbMain.SelectedItem = item;
            CurrentItem = item.Data;
        }

        /// <summary>
        /// The property setters Invoke again inside this Invoke, which runs inline because it is
        /// already on the UI thread.
        /// </summary>
        public void Clear()
        {
            CurrentItem = default(T);
            Dispatcher.Invoke(new Action(() =>
            {
                TotalPages = 0;
                CurrentPage = 0;
                TotalItems = 0;
                _selectAll.IsChecked = false;
                _lbMain.Items.Clear();
            }));
        }

        /// <summary>
        /// update also shows and hides the same image through enableButtons, so a loader shown here
        /// is hidden when any reload ends.
        /// </summary>
        public void ShowLoader()
        {
            Dispatcher.Invoke(new Action(() => gifImage.Visibility = Visibility.Visible));
        }

        public void HideLoader()
        {
            Dispatcher.Invoke(new Action(() => gifImage.Visibility = Visibility.Hidden));
        }

        /// <summary>
        /// This runs on worker threads from the click handlers, so every control access goes
        /// through the Dispatcher. _lastFilter must already be set by Update, or the filter
        /// assignments throw and the error is logged.
        /// </summary>
        private void update(bool execCall = false)
        {
            // Raises OnLoading and turns off the page controls before the source is called, so no
            // second move can start meanwhile.
            enableButtons(false);

            try
            {
                if (IsLazy)
                {
                    _lastFilter.CurrentPage = CurrentPage;
                    _lastFilter.ItemsPerPage = ItemsXpage;
                }
                else
                {
                    _lastFilter.CurrentPage = 0;
                    _lastFilter.ItemsPerPage = 0;
                }

                // Outside lazy mode the source is called only when execCall is set, which only
                // Update does. Page and size changes reuse Items from that call, and the page count
                // follows the current page size.
                if (IsLazy || execCall)
                {
                    Items = _call(_lastFilter);
                }
                if (Items != null)
                {
                    // 45 items at 20 per page give 45 / 20 = 2 with remainder 5, so 3 pages; an
                    // empty array gives 0 pages.
                    TotalPages = Items.Length / ItemsXpage;
                    if (Items.Length % ItemsXpage != 0) TotalPages += 1;
                    // In lazy mode Items is one page, so a full page means a following one may
                    // exist.
                    if (IsLazy) TotalPages = CurrentPage + (Items.Length == ItemsXpage ? 1 : 0);
                    // In lazy mode this counts only the rows of the current page; page 2 returning
                    // 20 of 20 gives TotalPages 3 and TotalItems 20, while 7 rows gives TotalPages
                    // 2.
                    TotalItems = Items.Length;
                }
                else
                {
                    TotalPages = 0;
                    TotalItems = 0;
                }

                // The list is emptied before OnDataChanged so handlers add rows into an empty
                // list; unchecking select-all first runs selectAll_Unchecked over the old rows.
                Dispatcher.Invoke(new Action(() =>
                {
                    _selectAll.IsChecked = false;
                    _lbMain.Items.Clear();
                }));


                // A page is the half-open range [start, stop) over Items, with stop clamped to
                // TotalItems. Page 3 at 20 per page with 45 items gives start 40 and stop 45. In
                // lazy mode Items is the page itself, so start is 0. When CurrentPage is 0, start
                // goes negative, so subscribers must guard against that.
                var start = IsLazy ? 0 : (CurrentPage - 1) * ItemsXpage;
                var stop = start + ItemsXpage;
                if (stop > TotalItems) stop = TotalItems;

                // Raised on the worker or Update caller's thread, so handlers must marshal any
                // control access, for example through AddItem.
                OnDataChanged?.Invoke(this, new DataChangedEventArgs<T>(Items, start, stop));
            }
            catch (Exception ex)
            {
                // A failing source, or a page move before Update set the filter, is logged, and
                // the buttons come back below.
                Logger.Error(ex);
            }

            // Sits after the catch, so the controls come back and OnLoaded fires even when the
            // reload failed.
            enableButtons(true);
        }

        /// <summary>
        /// The list and loader share one grid cell; the loader is added second so it draws above
        /// the list, and it starts hidden.
        /// </summary>
        private void initListBox()
        {
            _gridGifImage = new Grid();
            _lbMain = new ListBox();
            _lbMain.Style = CiD.GetStyle("ListBox");
            _lbMain.SelectionChanged += lbMain_SelectionChanged;

            Children.Add(_gridGifImage);
            _gridGifImage.Children.Add(_lbMain);

            gifImage = new GifImage(ConfigurationSetup.Instance().DefaultLoadBitmap, true);
            _gridGifImage.Children.Add(gifImage);
            gifImage.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Builds the top row: select-all on the left, then a label whose content is a horizontal
        /// panel with the total-items label, the page-size caption and the page-size combo.
        /// </summary>
        private void initSelector(DockPanel parentControl)
        {
            var lblItemsXpage = new Label();
            var selDock = new DockPanel { LastChildFill = true };

            parentControl.Children.Add(selDock);
            DockPanel.SetDock(selDock, Dock.Top);

            _selectAll = new CheckBox();
            _selectAll.Style = CiD.GetStyle("CheckBoxSelectAll");
            _selectAll.Content = LocalResources.Resources.SelectAll;
            selDock.Children.Add(_selectAll);
            DockPanel.SetDock(_selectAll, Dock.Left);

            // Checking or unchecking sets the row checkboxes of the rows present at that moment.
            _selectAll.Checked += selectAll_Checked;
            _selectAll.Unchecked += selectAll_Unchecked;
            var pnl = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Stretch };

            lblItemsXpage.HorizontalAlignment = HorizontalAlignment.Stretch;
            lblItemsXpage.HorizontalContentAlignment = HorizontalAlignment.Right;
            selDock.Children.Add(lblItemsXpage);

            _lblTotalItems = new Label();
            _lblTotalItems.Style = CiD.GetStyle("LabelAddControl");
            pnl.Children.Add(_lblTotalItems);
            DockPanel.SetDock(_lblTotalItems, Dock.Bottom);
            _lblTotalItems.HorizontalAlignment = HorizontalAlignment.Stretch;
            _lblTotalItems.HorizontalContentAlignment = HorizontalAlignment.Right;
            _lblTotalItems.Margin = new Thickness(10, 0, 10, 0);
            _lblTotalItems.FontWeight = FontWeights.Bold;

            var lblItemsPerPage = new Label
            {
                Style = CiD.GetStyle("LabelAddControl"),
                Content = LocalResources.Resources.ItemsXPage,
                HorizontalContentAlignment = HorizontalAlignment.Right
            };

            lblItemsXpage.Content = pnl;
            pnl.Children.Add(lblItemsPerPage);
            _cmbItemXPage = new ComboBox();
            _cmbItemXPage.Style = CiD.GetStyle("ComboBoxBody");
            // The default size is selected before SelectionChanged is hooked below, so the initial
            // choice starts no reload; a default not in this list leaves nothing selected.
            _cmbItemXPage.ItemsSource = new List<int> { 10, 20, 50, 100, 1000 };
            _cmbItemXPage.SelectedItem = ConfigurationSetup.Instance().DefaultItemXPage;
            _cmbItemXPage.HorizontalContentAlignment = HorizontalAlignment.Right;
            _cmbItemXPage.MinWidth = 100;
            pnl.Children.Add(_cmbItemXPage);

            _cmbItemXPage.SelectionChanged += cmbItemXPage_SelectionChanged;
        }

        private void setButtonStyle(Button button)
        {
            button.Style = CiD.GetStyle("ButtonPageNavigator");
        }

        /// <summary>
        /// Builds the bottom row in this order: first, previous, page box, "of" caption, total
        /// pages, next, last.
        /// </summary>
        private void initButton(DockPanel parentControl)
        {
            var dock = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
            parentControl.Children.Add(dock);
            parentControl.LastChildFill = true;
            DockPanel.SetDock(dock, Dock.Bottom);

            _btnFirst = new Button();
            dock.Children.Add(_btnFirst);
            setButtonStyle(_btnFirst);
            _btnFirst.Click += first_Click;
            _btnFirst.Content = LocalResources.Resources.First;

            _btnPrevius = new Button();
            dock.Children.Add(_btnPrevius);
            setButtonStyle(_btnPrevius);
            _btnPrevius.Click += previus_Click;
            _btnPrevius.Content = LocalResources.Resources.Previous;

            _txtBoxSelectPage = new TextBox();
            _txtBoxSelectPage.MinWidth = 40;
            _txtBoxSelectPage.VerticalAlignment = VerticalAlignment.Center;
            dock.Children.Add(_txtBoxSelectPage);
            _txtBoxSelectPage.Margin = new Thickness(10);
            // Typing a page and pressing Enter jumps to it.
            _txtBoxSelectPage.PreviewKeyDown += _txtBoxSelectPage_PreviewKeyDown;

            var lblOf = new Label();
            lblOf.Content = LocalResources.Resources.Of;
            lblOf.VerticalContentAlignment = VerticalAlignment.Center;
            lblOf.VerticalAlignment = VerticalAlignment.Center;
            lblOf.MinWidth = 0;
            dock.VerticalAlignment = VerticalAlignment.Center;

            dock.Children.Add(lblOf);
            _lblTotalPages = new Label();
            _lblTotalPages.Content = "1";
            _lblTotalPages.VerticalContentAlignment = VerticalAlignment.Center;
            _lblTotalPages.MinWidth = 0;
            _lblTotalPages.VerticalAlignment = VerticalAlignment.Center;
            dock.Children.Add(_lblTotalPages);

            _btnNext = new Button();
            dock.Children.Add(_btnNext);
            setButtonStyle(_btnNext);
            _btnNext.Click += next_Click;
            _btnNext.Content = LocalResources.Resources.Next;

            _btnLast = new Button();
            dock.Children.Add(_btnLast);
            setButtonStyle(_btnLast);
            _btnLast.Click += last_Click;
            _btnLast.Content = LocalResources.Resources.Last;
        }

        /// <summary>
        /// Raises OnNext, then clamps the typed page into [1, TotalPages]: typed 9 with 3 pages
        /// becomes 3, and text that does not parse reads 0 and becomes 1. Handled is set at once,
        /// before the task runs.
        /// </summary>
        private void _txtBoxSelectPage_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
#pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
                System.Threading.Tasks.Task.Run(() =>
                {
                    OnNext?.Invoke(this, new EventArgs());

                    if (CurrentPage > TotalPages) CurrentPage = TotalPages;
                    if (CurrentPage < 1) CurrentPage = 1;

                    update();
                });
#pragma warning restore CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
                e.Handled = true;
            }
        }
        private void currentPage_SelectionChanged(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        /// <summary>
        /// Button and loader state changes are made through Invoke and waited on, so the page
        /// buttons and the size box are off before the source is called. OnLoading and OnLoaded
        /// fire on the caller's thread.
        /// </summary>
        private void enableButtons(bool enabled)
        {
            // OnLoading fires before the controls are disabled and OnLoaded after they are enabled
            // again, both on the caller's thread.
            if (!enabled)
                OnLoading?.Invoke(this, new EventArgs());
            Dispatcher.Invoke(new Action(() =>
            {
                if (enabled)
                    gifImage.Visibility = Visibility.Hidden;
                else
                    gifImage.Visibility = Visibility.Visible;

                _btnFirst.IsEnabled = enabled;
                _btnPrevius.IsEnabled = enabled;
                _btnNext.IsEnabled = enabled;
                _btnLast.IsEnabled = enabled;
                _txtBoxSelectPage.IsEnabled = enabled;
                _cmbItemXPage.IsEnabled = enabled;
            }

            ));

            if (enabled)
                OnLoaded?.Invoke(this, new EventArgs());
        }

        #region event
        /// <summary>
        /// Every button runs its work on a task so the UI thread stays free while the source is
        /// called; each CurrentPage and TotalPages read is a separate blocking Invoke.
        /// </summary>
        private void first_Click(object sender, System.Windows.RoutedEventArgs e)
        {
#pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
            System.Threading.Tasks.Task.Run(() =>
            {
                OnFirst?.Invoke(this, new EventArgs());
                CurrentPage = 1;
                update();
            });
#pragma warning restore CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
        }

        /// <summary>
        /// In lazy mode TotalPages is at most one past the current page, so Last moves forward at
        /// most one page per click.
        /// </summary>
        private void last_Click(object sender, System.Windows.RoutedEventArgs e)
        {
#pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
            System.Threading.Tasks.Task.Run(() =>
            {
                OnLast?.Invoke(this, new EventArgs());
                CurrentPage = TotalPages;
                update();
            });
#pragma warning restore CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
        }

        /// <summary>
        /// Stays put when already on the last counted page; otherwise advances by one.
        /// </summary>
        private void next_Click(object sender, System.Windows.RoutedEventArgs e)
        {
#pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
            System.Threading.Tasks.Task.Run(() =>
            {
                OnNext?.Invoke(this, new EventArgs());
                CurrentPage = CurrentPage == TotalPages ? CurrentPage : CurrentPage + 1;
                update();
            });
#pragma warning restore CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
        }

        /// <summary>
        /// Stays on page 1 when already there; otherwise goes back one.
        /// </summary>
        private void previus_Click(object sender, System.Windows.RoutedEventArgs e)
        {
#pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
            System.Threading.Tasks.Task.Run(() =>
            {
                OnPrevius?.Invoke(this, new EventArgs());
                CurrentPage = CurrentPage == 1 ? CurrentPage : CurrentPage - 1;
                update();
            });
#pragma warning restore CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
        }

        /// <summary>
        /// Reloads from page 1 only when something has been loaded, so a size change before any
        /// data or after an empty result does nothing; outside lazy mode the same Items are
        /// re-paged at the new size.
        /// </summary>
        private void cmbItemXPage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
#pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
            System.Threading.Tasks.Task.Run(() =>
            {
                OnSelectChange?.Invoke(this, new EventArgs());
                if (TotalItems > 0)
                {
                    CurrentPage = 1;
                    update();
                }
            });
#pragma warning restore CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
        }

        /// <summary>
        /// Clears every row's checkbox; every row must be an ItemNavigator&lt;T&gt;.
        /// </summary>
        private void selectAll_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            foreach (var item in _lbMain.Items)
            {
                (item as ItemNavigator<T>).Selector.IsChecked = false;
            }
        }

        /// <summary>
        /// Checks every row's checkbox; every row must be an ItemNavigator&lt;T&gt;.
        /// </summary>
        private void selectAll_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            foreach (var item in _lbMain.Items)
            {
                (item as ItemNavigator<T>).Selector.IsChecked = true;
            }
        }

        /// <summary>
        /// Ignores a null selection, as after Clear, and rows of any other type, so CurrentItem
        /// keeps its last value then.
        /// </summary>
        private void lbMain_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_lbMain.SelectedItem == null) return;
            if (!(_lbMain.SelectedItem is ItemNavigator<T>)) return;

            CurrentItem = (_lbMain.SelectedItem as ItemNavigator<T>).Data;
        }
        #endregion
    }
}
