using System;
using System.IO;

namespace Common.Helper
{
    public static class FolderHelper
    {
        /// <summary>
        /// Puts relativePath under the user's local application data, in a folder named after the
        /// running program: every folder type stays on this machine, apart for each program. The
        /// caller creates the folders it needs.
        /// </summary>
        public static string Combine(FolderType folderType, string relativePath)
        {
            string localData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            return Path.Combine(localData, AppDomain.CurrentDomain.FriendlyName, relativePath);
        }
    }
}
