/*
 * Wraps a ComboBox around a NewVirtualCollection that is fed by an items provider and loads rows
 * in pages of the given size. The constructor attaches the collection and starts a refresh on a
 * pool thread, which runs update back on the UI thread. update keeps the selected value across
 * reloads and copies the collection count into TotalItems.
 */
namespace VisualApplicationFramework.Controls.CustomControl
{
    using Common.Model;
    using System.Threading.Tasks;
    using System.Windows.Controls;
    using VisualApplicationFramework.Controls.Virtualization;

    public class VirtualComboBox<T> : ComboBox where T : Models, new()
    {
        public delegate void InitColumnsBinding(DataGrid gridView);

        public int TotalItems { get; set; }

        public T CurrentItem => SelectedItem as T;

        public IItemsProvider<T> _itemProvider;
        private NewVirtualCollection<T> _virtualCollection;

        /// <summary>
        /// Replaces the provider both in the field and in the collection, so later refreshes read
        /// from the new one.
        /// </summary>
        public void SetItemProvider(IItemsProvider<T> itemProvider)
        {
            _itemProvider = itemProvider;
            _virtualCollection.ItemsProvider = _itemProvider;
        }

        public VirtualComboBox(IItemsProvider<T> itemProvider, int itemsPage, string displayPath, string valuePath)
        {
            _itemProvider = itemProvider;

            _virtualCollection = new NewVirtualCollection<T>(itemProvider, itemsPage);

            // Read before the background refresh; update sets it again afterwards.
            TotalItems = _virtualCollection.Count;

            DisplayMemberPath = displayPath;
            SelectedValuePath = valuePath;

            ItemsSource = _virtualCollection;

            Task.Run(() => Refresh());
        }

        /// <summary>
        /// Can be called from a pool thread, as the constructor does, because update runs through
        /// the dispatcher.
        /// </summary>
        public void Refresh()
        {
            Dispatcher.Invoke(update);
        }

        /// <summary>
        /// Leaves ItemsSource detached after emptying the collection; Refresh attaches it again.
        /// </summary>
        public void Clear()
        {
            Dispatcher.Invoke(() => {
                TotalItems = 0;
                ItemsSource = null;
                _virtualCollection.Clear();
            });
        }

        private void update() {
            // ItemsSource is detached while the collection reloads so the combo does not react to
            // a half-refreshed source, then it is reattached and the selected value set again.
            var selectedValue = SelectedValue;
            ItemsSource = null;
            _virtualCollection.RefreshAll();
            ItemsSource = _virtualCollection;
            SelectedValue = selectedValue;
            TotalItems = _virtualCollection.Count;
        }
    }
}
