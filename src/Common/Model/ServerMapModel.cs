namespace Common.Model
{
    /// <summary>
    /// Assigns the record EntityID to the slave server ServerID.
    /// </summary>
    public class ServerMapModel
    {
        public long EntityID { get; set; }

        public long ServerID { get; set; }
    }
}
