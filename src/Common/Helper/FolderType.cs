namespace Common.Helper
{
    /// <summary>
    /// Kinds of file the program keeps for each user; FolderHelper puts them in place.
    /// </summary>
    public enum FolderType
    {
        AutoSave,
        Log,
    }
}
