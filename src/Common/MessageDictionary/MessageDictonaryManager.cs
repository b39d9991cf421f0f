using System.Resources;
using MessageDictionary._LR_Message;

namespace Common.MessageDictionary
{
    /// <summary>
    /// Gives the display names of enum values.
    /// </summary>
    public class MessageDictonaryManager
    {
        private static readonly MessageDictonaryManager _instance = new MessageDictonaryManager();

        private MessageDictonaryManager()
        {
        }

        public static MessageDictonaryManager Instance()
        {
            return _instance;
        }

        /// <summary>
        /// Looks up the key enumName_valueName, e.g. State_OnError, in rm, or in LR_Message when rm
        /// is null, in the current UI culture. Without an entry the value's own name is shown.
        /// </summary>
        public string GetNameFromEnumValue(string enumName, string valueName, ResourceManager rm = null)
        {
            return (rm ?? LR_Message.ResourceManager).GetString(enumName + "_" + valueName) ?? valueName;
        }
    }
}
