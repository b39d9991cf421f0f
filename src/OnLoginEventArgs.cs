/*
 * Carries the server, user name and password from a login window; the constructor sets them and
 * they are read-only afterwards.
 */
using System;

namespace VisualApplicationFramework
{
    public class OnLoginEventArgs : EventArgs
    {
        public string Server { get; private set; }

        public string Username { get; private set; }

        public string Password { get; private set; }

        public OnLoginEventArgs(string server, string username, string password)
        {
            Server = server;
            Username = username;
            Password = password;
        }
    }
}
