namespace Zennevia.Wpf.Net.Models
{
    /// <summary>
    /// A protocol a server can use: its prefix and its display name
    /// </summary>
    public class ServerType
    {
        public string Type { get; set; }
        public string Name { get; set; }
    }
}
