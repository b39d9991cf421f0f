namespace Common.Model.Filter
{
    /// <summary>
    /// Base of the filters the navigators pass to the host's query. A page of 0 with 0 items per
    /// page asks for every record.
    /// </summary>
    public class GenericFilter
    {
        public int CurrentPage { get; set; }

        public int ItemsPerPage { get; set; }
    }
}
