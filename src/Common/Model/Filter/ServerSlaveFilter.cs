namespace Common.Model.Filter
{
    /// <summary>
    /// Asks the host for the slave servers a record can be assigned to: includeMaster false
    /// leaves the Master out, onlyActive true leaves out the servers switched off.
    /// </summary>
    public class ServerSlaveFilter
    {
        public bool IncludeMaster { get; set; }

        public bool OnlyActive { get; set; }

        public ServerSlaveFilter(bool includeMaster, bool onlyActive)
        {
            IncludeMaster = includeMaster;
            OnlyActive = onlyActive;
        }
    }
}
