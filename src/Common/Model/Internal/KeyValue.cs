namespace Common.Model.Internal
{
    /// <summary>
    /// An item of an enum-filled list: Display is shown, Value is the enum's number.
    /// </summary>
    public class KeyValue
    {
        public string Display { get; set; }

        public int Value { get; set; }
    }
}
