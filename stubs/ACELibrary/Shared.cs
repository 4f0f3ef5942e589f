// Replacement for the StruMIS data access library that cannot be had: the settings the plug-in
// sets before it creates a ContractMark.

namespace ACELibrary
{
    /// <summary>
    /// Connection mode and web-service settings, set by StruMISStatusPlugin from the settings file.
    /// </summary>
    public static class Shared
    {
        /// <summary>
        /// 1 = web service at WebAddress, 0 = SQL direct with the connection string given to ContractMark.
        /// </summary>
        public static int UseWebServices;
        public static string WebAddress;
        public static bool UseProxy;
        public static string ProxyUsername;
        public static string ProxyPassword;
        public static string ProxyServer;
        public static string ProxyDomain;
    }
}
