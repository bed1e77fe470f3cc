using System;
using System.Linq;
using System.Reflection;

// The OEM agent id of this build: 5 = oem1, the first of OEMInfo._AgentIds.
[assembly: AssemblyMetadata("AgentId", "5")]

namespace MarketingPlatform.Client.Common
{
    /// <summary>
    /// Created by AppUtil in a separate AppDomain to read an assembly's agent id and version
    /// without loading that assembly into the launcher's domain.
    /// </summary>
    public class ProxyObject : MarshalByRefObject
    {
        /// <summary>
        /// The "AgentId" AssemblyMetadata of the assembly at path, 0 when it has none.
        /// </summary>
        public int GetAgentId(string path)
        {
            var value = Load(path).GetCustomAttributes<AssemblyMetadataAttribute>().FirstOrDefault(p => p.Key == "AgentId")?.Value;
            int.TryParse(value, out var agentId);
            return agentId;
        }

        public Version GetVersion(string path)
        {
            return Load(path).GetName().Version;
        }

        private static Assembly Load(string path)
        {
            // .data files are read through the same (stand-in) decoder as Launcher.GetAssembly.
            if (path.EndsWith(".data", StringComparison.OrdinalIgnoreCase))
            {
                return Assembly.Load(AppUtil.GetRawAssemblyWithEncrypted(path));
            }
            return Assembly.LoadFrom(path);
        }
    }
}
