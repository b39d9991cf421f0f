/*
 * Checks that NewVirtualCollection learns its size from an items provider but loads items only in
 * pages of the given size, and only when an index is read. Refreshing a single index reloads just
 * that page. Selection helpers touch only the items already loaded. The fake provider records the
 * start index of every fetch, so each test can assert exactly which pages were loaded and in what
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Model;
using VisualApplicationFramework.Controls.Virtualization;
using Xunit;

namespace VisualApplicationFramework.Tests
{
    public class VirtualizationTests
    {
        /// <summary>
        /// Deriving from Models supplies the Selected flag and the PropertyChanged event that the
        /// selection test watches.
        /// </summary>
        public class Item : Models
        {
            public int Value { get; set; }
        }

        private class Provider : IItemsProvider<Item>
        {
            /// <summary>
            /// With 25 items and a page size of 10, the pages start at 0, 10 and 20, and the last
            /// page holds only 5 items.
            /// </summary>
            public int Total = 25;
            public List<int> Fetched = new List<int>();

            public int FetchCount() => Total;

            public IList<Item> FetchRange(int startIndex, int count)
            {
                Fetched.Add(startIndex);
                // Math.Min clips the last page: a start of 20 with a count of 10 yields 5 items,
                // 20 to 24.
                return Enumerable.Range(startIndex, Math.Min(count, Total - startIndex)).Select(v => new Item { Value = v }).ToList();
            }
        }

        [Fact]
        public void RefreshAll_ReportsTotal_AndPagesAreFetchedOnlyWhenRead()
        {
            var provider = new Provider();
            var collection = new NewVirtualCollection<Item>(provider, 10);
            int totalChanged = 0;
            collection.OnTotalVirtualChanged += (s, e) => totalChanged++;

            // Constructing the collection does not ask for the count, so it stays empty until
            // RefreshAll.
            Assert.Empty(collection);
            collection.RefreshAll();

            Assert.Equal(25, collection.Count);
            Assert.Equal(1, totalChanged);
            // RefreshAll fetched only the count, no items.
            Assert.Empty(provider.Fetched);
            Assert.Equal(24, collection[24].Value);
            Assert.Equal(21, collection[21].Value);
            // Indexes 24 and 21 both fall in the page starting at 20, so that page is fetched
            // once.
            Assert.Equal(new[] { 20 }, provider.Fetched);
            Assert.Equal(Enumerable.Range(0, 25), collection.Cast<Item>().Select(i => i.Value));
            // Enumerating in order loads pages 0 and 10, while the page at 20 is reused rather
            // than fetched again.
            Assert.Equal(new[] { 20, 0, 10 }, provider.Fetched);

            collection.Clear();
            Assert.Empty(collection);
            // Clear raises the total-changed event a second time.
            Assert.Equal(2, totalChanged);
        }

        [Fact]
        public void IndexOf_FindsLoadedItems_AndRefreshFetchesOnlyThatPageAgain()
        {
            var provider = new Provider();
            var collection = new NewVirtualCollection<Item>(provider, 10);
            collection.RefreshAll();
            Item first = collection[3];
            Item item = collection[13];

            Assert.Equal(13, collection.IndexOf(item));
            // A new instance with the same Value is not found, since only the loaded instance
            // matches.
            Assert.Equal(-1, collection.IndexOf(new Item { Value = 3 }));

            // An index of -1 reloads nothing, so the item at 3 is still the same instance.
            collection.Refresh(-1);
            Assert.Same(first, collection[3]);
            collection.Refresh(collection.IndexOf(item));
            Assert.Equal(-1, collection.IndexOf(item));
            Assert.NotSame(item, collection[13]);
            Assert.Same(first, collection[3]);
            // Only page 10 was fetched a second time.
            Assert.Equal(new[] { 0, 10, 10 }, provider.Fetched);
        }

        [Fact]
        public void CheckedLoaded_SelectsOnlyFetchedItems_AndNotifiesThem()
        {
            var collection = new NewVirtualCollection<Item>(new Provider(), 10);
            collection.RefreshAll();
            Item loaded = collection[0];
            int changed = 0;
            loaded.PropertyChanged += (s, e) => changed++;

            collection.CheckedLoaded();
            Assert.True(loaded.Selected);
            Assert.Equal(1, changed);
            // Page 10 was not loaded when CheckedLoaded ran, so reading index 10 now fetches it
            // fresh and unselected.
            Assert.False(collection[10].Selected);

            collection.UnCheckedLoaded();
            Assert.False(loaded.Selected);
            Assert.Equal(2, changed);
        }
    }
}
