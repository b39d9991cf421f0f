/*
 * Shows two list views of T with a column of four buttons between them that move models across.
 * Each row comes from the supplied CostructorLine delegate. A button or a double-click collects
 * the chosen rows and their models, raises the matching event with a ContinueEventArgs, and moves
 * them only if Continue is still true afterwards. moveToLeft and moveToRight change both the
 * backing lists, which are the caller's own List<T> objects, and the two list views, moving the
 * existing row objects rather than building new ones.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VisualApplicationFramework.Controls.CustomControl {
    public class DoubleList<T> : StackPanel {
        public delegate void AllToRight(T[] itemsToRight, ContinueEventArgs e);
        public delegate void ToRight(T[] itemToRight, ContinueEventArgs e);
        public delegate void AllToLeft(T[] itemsToLeft, ContinueEventArgs e);
        public delegate void ToLeft(T[] itemToLeft, ContinueEventArgs e);

        public event AllToRight OnAllToRight;
        public event AllToLeft OnAllToLeft;
        public event ToLeft OnToLeft;
        public event ToRight OnToRight;

        /// <summary>
        /// Builds one row for a model; the click handlers cast every row to
        /// ListViewItemExtended&lt;T&gt; and read its Model.
        /// </summary>
        public delegate ListViewItemExtended<T> CostructorLine(T model);

        /// <summary>
        /// These are the very lists passed to the constructor, so moves change the caller's lists,
        /// and GetLeftData returns them as they now stand.
        /// </summary>
        List<T> _left { get; set; }
        List<T> _right { get; set; }

        ListView _listViewLeft { get; set; }
        ListView _listViewRight { get; set; }

        string _headerLeft { get; set; }
        string _headerRight { get; set; }

        Button _allToRight;
        Button _allToLeft;

        Button _toLeft;
        Button _toRight;

        StackPanel stackPanelButton;
        private CostructorLine _costructorLine;

        /// <summary>
        /// The helpers each get this as parent, in the order left list, buttons, right list.
        /// </summary>
        public DoubleList(CostructorLine func, List<T> left, List<T> right, string leftHeader, string rightHeader) {

            _costructorLine = func;


            _left = left;
            _right = right;

            _headerLeft = leftHeader;
            _headerRight = rightHeader;

            Style = CiD.GetStyle("StackPanelHorizontalStretchList");

            initListViewLeft(_left, _headerLeft);
            initButton();
            initListViewRight(_right, _headerRight);
        }

        public void init() {
            
        }

        /// <summary>
        /// Both views get the same size; with no arguments each is 300 wide and 600 high.
        /// </summary>
        public void SetWidthHeight(int width = 300, int height = 600) {
            _listViewLeft.Width = width;
            _listViewRight.Width = width;

            _listViewLeft.Height = height;
            _listViewRight.Height = height;
        }

        public List<T> GetLeftData() {
            return _left;
        }

        public List<T> GetRightData() {
            return _right;
        }

        public ListView LeftListView {
            get {
                return _listViewLeft;
            }
        }

        public ListView RightListView {
            get {
                return _listViewRight;
            }
        }

        /// <summary>
        /// The buttons are image-only, with empty captions, in the order all to left, to left, to
        /// right, all to right.
        /// </summary>
        private void initButton() {
            stackPanelButton = CiD.AddStackPanel(this, StackPanelDictionary.StackPanelVerticalList, false);
            stackPanelButton.Width = 150;
            stackPanelButton.VerticalAlignment = VerticalAlignment.Center;

            _allToLeft = CiD.AddButton(stackPanelButton, "", LocalResources.Resources.AllToLeft_Img, ButtonDictionary.ButtonPopUpDoubleList, ImageDictionary.ImageButtonBase, LabelDictionary.LabelPanelButtonBase);
            _allToLeft.Click += _allToLeft_Click;

            _toLeft = CiD.AddButton(stackPanelButton, "", LocalResources.Resources.ToLeft_Img, ButtonDictionary.ButtonPopUpDoubleList, ImageDictionary.ImageButtonBase, LabelDictionary.LabelPanelButtonBase);
            _toLeft.Click += _toLeft_Click;

            _toRight = CiD.AddButton(stackPanelButton, "", LocalResources.Resources.ToRight_Img, ButtonDictionary.ButtonPopUpDoubleList, ImageDictionary.ImageButtonBase, LabelDictionary.LabelPanelButtonBase);
            _toRight.Click += _toRight_Click;

            _allToRight = CiD.AddButton(stackPanelButton, "", LocalResources.Resources.AllToRight_Img, ButtonDictionary.ButtonPopUpDoubleList, ImageDictionary.ImageButtonBase, LabelDictionary.LabelPanelButtonBase);
            _allToRight.Click += _allToRight_Click;
        }



        private void initListViewLeft(List<T> data, string header) {
            _listViewLeft = initListView(data, header);
            _listViewLeft.MouseDoubleClick += listViewLeft_MouseDoubleClick;
        }

        private void initListViewRight(List<T> data, string header) {
            _listViewRight = initListView(data, header);
            _listViewRight.MouseDoubleClick += listViewRight_MouseDoubleClick;
        }

        /// <summary>
        /// A double-click on the left view acts like the to-right button, moving the selected left
        /// rows; the right view does the reverse.
        /// </summary>
        private void listViewLeft_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            _toRight_Click(sender, e);
        }

        private void listViewRight_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            _toLeft_Click(sender, e);
        }

        /// <summary>
        /// Rows are built one per model in list order; the one-millisecond sleep per row blocks the
        /// constructing thread, so 500 rows add at least half a second.
        /// </summary>
        private ListView initListView(List<T> data, string header) {
            var viewEx = new ListViewExtended(this, header, ListViewDictionary.DoubleListHorizontal);
            foreach (var item in data) {
                viewEx.ListView.Items.Add(costrItemListView(item));
                System.Threading.Thread.Sleep(1);
            }

            return viewEx.ListView;
        }

        /// <summary>
        /// Yields null when no delegate was given.
        /// </summary>
        private ListViewItemExtended<T> costrItemListView(T model) {
            return _costructorLine?.Invoke(model);
        }

        /// <summary>
        /// Rows and models are copied into lists before anything moves, since moving rows changes
        /// SelectedItems, which must not change while it is being walked. Handlers get a separate
        /// array, so they cannot alter these lists, and with no selection no event is raised.
        /// </summary>
        private void _toRight_Click(object sender, RoutedEventArgs e) {
            var objectsListView = new List<ListViewItemExtended<T>>();
            var data = new List<T>();
            if (_listViewLeft.SelectedItems == null || _listViewLeft.SelectedItems.Count == 0)
                return;
            foreach (ListViewItemExtended<T> item in _listViewLeft.SelectedItems) {
                objectsListView.Add(item);
                data.Add(item.Model);
            }

            var ev = new ContinueEventArgs();
            OnToRight?.Invoke(data.ToArray(), ev);
            if (ev.Continue)
                moveToRight(data, objectsListView);
        }

        /// <summary>
        /// Mirror of the to-right handler: it reads the right view's selection and raises OnToLeft.
        /// </summary>
        private void _toLeft_Click(object sender, RoutedEventArgs e) {
            var objectsListView = new List<ListViewItemExtended<T>>();
            var data = new List<T>();
            if (_listViewRight.SelectedItems == null || _listViewRight.SelectedItems.Count == 0)
                return;
            foreach (ListViewItemExtended<T> item in _listViewRight.SelectedItems) {
                objectsListView.Add(item);
                data.Add(item.Model);
            }

            var ev = new ContinueEventArgs();
            OnToLeft?.Invoke(data.ToArray(), ev);
            if (ev.Continue)
                moveToLeft(data, objectsListView);
        }

        /// <summary>
        /// Takes every row of the right view, whatever is selected; an empty view returns without
        /// raising OnAllToLeft.
        /// </summary>
        private void _allToLeft_Click(object sender, RoutedEventArgs e) {
            var objectsListView = new List<ListViewItemExtended<T>>();
            var data = new List<T>();
            if (_listViewRight.Items == null || _listViewRight.Items.Count == 0)
                return;
            foreach (ListViewItemExtended<T> item in _listViewRight.Items) {
                objectsListView.Add(item);
                data.Add(item.Model);
            }

            var ev = new ContinueEventArgs();
            OnAllToLeft?.Invoke(data.ToArray(), ev);
            if (ev.Continue)
                moveToLeft(data, objectsListView);
        }

        /// <summary>
        /// Takes every row of the left view; an empty view returns without raising OnAllToRight.
        /// </summary>
        private void _allToRight_Click(object sender, RoutedEventArgs e) {
            var objectsListView = new List<ListViewItemExtended<T>>();
            var data = new List<T>();
            if (_listViewLeft.Items == null || _listViewLeft.Items.Count == 0)
                return;
            foreach (ListViewItemExtended<T> item in _listViewLeft.Items) {
                objectsListView.Add(item);
                data.Add(item.Model);
            }

            var ev = new ContinueEventArgs();
            OnAllToRight?.Invoke(data.ToArray(), ev);
            if (ev.Continue)
                moveToRight(data, objectsListView);
        }

        /// <summary>
        /// List.Remove drops the first entry equal to each model, by T's Equals, so two equal
        /// models remove two entries. Moved models and rows go to the end of the left side in
        /// collected order: moving B from a right side A, B, C leaves A, C there and appends B
        /// after the left entries.
        /// </summary>
        private void moveToLeft(List<T> listModelOfMove, List<ListViewItemExtended<T>> listItemOfMove) {
            foreach (var itemModel in listModelOfMove) {
                _right.Remove(itemModel);
            }

            foreach (var itemModel in listModelOfMove) {
                _left.Add(itemModel);
            }


            // Each row is removed from the right view before it is added to the left, since one
            // element can belong to only one items control at a time.
            foreach (var itemListView in listItemOfMove) {
                _listViewRight.Items.Remove(itemListView);
            }

            foreach (var itemListView in listItemOfMove) {
                _listViewLeft.Items.Add(itemListView);
            }
        }

        /// <summary>
        /// Mirror of moveToLeft, from the left side to the right.
        /// </summary>
        private void moveToRight(List<T> listModelOfMove, List<ListViewItemExtended<T>> listItemOfMove) {
            foreach (var itemModel in listModelOfMove) {
                _left.Remove(itemModel);
            }

            foreach (var itemModel in listModelOfMove) {
                _right.Add(itemModel);
            }


            foreach (var itemListView in listItemOfMove) {
                _listViewLeft.Items.Remove(itemListView);
            }

            foreach (var itemListView in listItemOfMove) {
                _listViewRight.Items.Add(itemListView);
            }
        }


        /// <summary>
        /// Continue starts true; all handlers of one event share this instance, so the value left
        /// after the last handler decides whether the move happens.
        /// </summary>
        public class ContinueEventArgs : EventArgs {
            public bool Continue { get; set; }

            public ContinueEventArgs() {
                Continue = true;
            }
        }
    }
}
