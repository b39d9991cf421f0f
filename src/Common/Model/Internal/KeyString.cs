namespace Common.Model.Internal
{
    /// <summary>
    /// A field of a model: Key is the property name, Value the text shown for it.
    /// </summary>
    public class KeyString
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
