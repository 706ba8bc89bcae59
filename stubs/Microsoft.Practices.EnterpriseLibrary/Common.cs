// Stand-in for Enterprise Library Common (Microsoft.Practices.EnterpriseLibrary.Common.Configuration):
// IConfigurationSource and SystemConfigurationSource, which reads the program's own configuration file.
// Works itself.
using System.Configuration;

namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration
{
    public interface IConfigurationSource
    {
        ConfigurationSection GetSection(string sectionName);
    }

    /// <summary>
    /// The sections of the application's configuration file.
    /// </summary>
    public class SystemConfigurationSource : IConfigurationSource
    {
        public ConfigurationSection GetSection(string sectionName)
        {
            return ConfigurationManager.GetSection(sectionName) as ConfigurationSection;
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Common.Properties
{
    // The code only imports this namespace. Plain.
    internal static class NamespaceMarker
    {
    }
}
