namespace Common.Model.Internal
{
    /// <summary>
    /// Like KeyValue, with a null Value for the blank "nothing" entry.
    /// </summary>
    public class KeyValueNull
    {
        public string Display { get; set; }

        public int? Value { get; set; }
    }
}
