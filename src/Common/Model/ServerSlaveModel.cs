using System;

namespace Common.Model
{
    /// <summary>
    /// A slave server of the Master. LastUpdate is when it last received the data; a record
    /// changed before that is already on the server.
    /// </summary>
    public class ServerSlaveModel
    {
        public long ID { get; set; }

        public string Name { get; set; }

        public DateTime LastUpdate { get; set; }
    }
}
