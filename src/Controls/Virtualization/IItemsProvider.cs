using System.Collections.Generic;

namespace VisualApplicationFramework.Controls.Virtualization
{
    /// <summary>
    /// Source of a NewVirtualCollection: the host tells the total and returns one page at a time.
    /// </summary>
    public interface IItemsProvider<T>
    {
        int FetchCount();

        /// <summary>
        /// Returns the items from startIndex on, at most count of them.
        /// </summary>
        IList<T> FetchRange(int startIndex, int count);
    }
}
