using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Common.Model;

namespace VisualApplicationFramework.Controls.Virtualization
{
    /// <summary>
    /// Read-only list over an IItemsProvider for a virtualizing ItemsSource: Count is the total the
    /// provider gave on the last RefreshAll (0 before it and after Clear), and a page of pageSize
    /// items is fetched the first time one of its items is read. Callers detach and reattach
    /// ItemsSource around RefreshAll, Refresh and Clear, so no collection change is raised.
    /// </summary>
    public class NewVirtualCollection<T> : IList, INotifyPropertyChanged, IDisposable where T : Models
    {
        #region Fields

        private readonly int _pageSize;
        private readonly Dictionary<int, IList<T>> _pages = new Dictionary<int, IList<T>>();
        private int _count;
        private bool _isLoading;

        #endregion Fields
        #region Properties

        public IItemsProvider<T> ItemsProvider { get; set; }

        public int Count => _count;

        /// <summary>
        /// True while the provider is being asked. The setter is public only because the loader
        /// binds to it two-way.
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsLoading)));
            }
        }

        public T this[int index]
        {
            get
            {
                IList<T> page;
                if (!_pages.TryGetValue(index / _pageSize, out page))
                {
                    page = _loadPage(index / _pageSize);
                }
                return page[index % _pageSize];
            }
        }

        #endregion Properties
        #region Events

        public event EventHandler OnTotalVirtualChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Events
        #region Constructors

        public NewVirtualCollection(IItemsProvider<T> provider, int pageSize)
        {
            ItemsProvider = provider;
            _pageSize = pageSize;
        }

        #endregion Constructors
        #region Methods

        /// <summary>
        /// Forgets every page and asks the provider for the total again.
        /// </summary>
        public void RefreshAll()
        {
            _pages.Clear();
            IsLoading = true;
            _count = ItemsProvider.FetchCount();
            IsLoading = false;
            OnTotalVirtualChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Forgets the page that holds index, so it is fetched again when next read. A negative
        /// index, an item not among the fetched pages, refreshes nothing.
        /// </summary>
        public void Refresh(int index)
        {
            if (index < 0)
                return;
            _pages.Remove(index / _pageSize);
        }

        public void Clear()
        {
            _pages.Clear();
            _count = 0;
            OnTotalVirtualChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Looks only in the pages already fetched; -1 for an item not among them.
        /// </summary>
        public int IndexOf(T item)
        {
            foreach (KeyValuePair<int, IList<T>> page in _pages)
            {
                int index = page.Value.IndexOf(item);
                if (index >= 0)
                {
                    return page.Key * _pageSize + index;
                }
            }
            return -1;
        }

        /// <summary>
        /// Sets Selected on every item fetched so far; items of pages fetched later keep their own.
        /// </summary>
        public void CheckedLoaded()
        {
            _setSelected(true);
        }

        public void UnCheckedLoaded()
        {
            _setSelected(false);
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < _count; i++)
            {
                yield return this[i];
            }
        }

        public void Dispose()
        {
            _pages.Clear();
            ItemsProvider = null;
        }

        private IList<T> _loadPage(int page)
        {
            IsLoading = true;
            IList<T> items = ItemsProvider.FetchRange(page * _pageSize, _pageSize);
            IsLoading = false;
            _pages[page] = items;
            return items;
        }

        private void _setSelected(bool selected)
        {
            foreach (IList<T> page in _pages.Values)
            {
                foreach (T item in page)
                {
                    item.Selected = selected;
                    item.DataChanged();
                }
            }
        }

        #endregion Methods
        #region IList

        object IList.this[int index]
        {
            get { return this[index]; }
            set { throw new NotSupportedException(); }
        }

        bool IList.IsFixedSize => true;

        bool IList.IsReadOnly => true;

        bool ICollection.IsSynchronized => false;

        object ICollection.SyncRoot => this;

        int IList.IndexOf(object value) => value is T item ? IndexOf(item) : -1;

        bool IList.Contains(object value) => ((IList)this).IndexOf(value) >= 0;

        void ICollection.CopyTo(Array array, int index)
        {
            for (int i = 0; i < _count; i++)
            {
                array.SetValue(this[i], index + i);
            }
        }

        int IList.Add(object value) => throw new NotSupportedException();

        void IList.Insert(int index, object value) => throw new NotSupportedException();

        void IList.Remove(object value) => throw new NotSupportedException();

        void IList.RemoveAt(int index) => throw new NotSupportedException();

        #endregion IList
    }
}
