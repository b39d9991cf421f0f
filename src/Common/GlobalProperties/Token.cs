using Common.Enum;

namespace Common.GlobalProperties
{
    /// <summary>
    /// What the host learns about the session when the user signs in.
    /// </summary>
    public class Token
    {
        public ServerType ServerType { get; set; }
    }
}
