// GetRawAssemblyWithEncrypted is a stand-in: the real cipher of .data files is not part of this
// repository, so it returns the file's bytes unchanged (the same format Util.AESDecrypt reads).
using System;
using System.IO;
using System.Reflection;

namespace MarketingPlatform.Client.Common
{
    public static class AppUtil
    {
        /// <summary>
        /// The agent id the target carries, read by the exe's ProxyObject in a separate AppDomain.
        /// </summary>
        public static int GetAssemblyAgentId(string hostExe, string proxyTypeName, string targetPath)
        {
            return (int)CallProxy(hostExe, proxyTypeName, "GetAgentId", targetPath);
        }

        /// <summary>
        /// The version of the target (.dll or .data), read in a separate AppDomain so that this
        /// domain does not load it.
        /// </summary>
        public static Version GetAssemblyVersion(string hostExe, string proxyTypeName, string targetPath)
        {
            return (Version)CallProxy(hostExe, proxyTypeName, "GetVersion", targetPath);
        }

        /// <summary>
        /// Stand-in: returns the bytes of the file unchanged.
        /// </summary>
        public static byte[] GetRawAssemblyWithEncrypted(string dataPath)
        {
            return File.ReadAllBytes(dataPath);
        }

        private static object CallProxy(string hostExe, string proxyTypeName, string methodName, string targetPath)
        {
            var setup = new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(hostExe) };
            var domain = AppDomain.CreateDomain("ProxyDomain", null, setup);
            try
            {
                var proxy = domain.CreateInstanceFromAndUnwrap(hostExe, proxyTypeName);
                return proxy.GetType().InvokeMember(methodName, BindingFlags.InvokeMethod, null, proxy, new object[] { targetPath });
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }
}
