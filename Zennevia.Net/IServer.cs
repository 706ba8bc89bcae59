/*
 * Connection settings a transfer client reads to reach one server, with change notification for
 * binding. Sftp.Create uses SecurePassword over Password when it is set, and falls back to port 22
 * when Port is null.
 */
using System;
using System.ComponentModel;
using System.Security;

namespace Zennevia.Net
{
    /// <summary>
    /// Connection settings for one remote server
    /// </summary>
    public interface IServer : INotifyPropertyChanged
    {
        string Id { get; set; }
        string Name { get; set; }
        string Host { get; set; }
        string Protocol { get; set; }
        string Login { get; set; }
        string Password { get; set; }
        SecureString SecurePassword { get; set; }
        int? Port { get; set; }
        string RootFolder { get; set; }
        Uri WebSite { get; set; }
    }
}
