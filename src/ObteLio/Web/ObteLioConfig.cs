/*
 * Reads site settings from the web.config appSettings section, each under a key prefixed with
 * "ObteLio.", and converts them to typed values on every access. LocalDevelopment is the one
 * exception: it is read once and then cached.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Configuration;
using Privobex.Diagnostics;
using Privobex.Web;

namespace ObteLio.Web
{
    internal static class ObteLioConfig
    {
        /// <summary>
        /// Backed by the Lazy field below, so the setting is read on first access and the same
        /// value is reused for the life of the process.
        /// </summary>
        public static bool LocalDevelopment => localDevelopment.Value;
        public static bool OutputAnalytics => bool.Parse(ReadValue("OutputAnalytics"));
        public static bool DisallowIndexing => TryParseBool("DisallowIndexing") ?? false;
        /// <summary>
        /// Any trailing slashes or backslashes are trimmed and one platform separator is appended,
        /// so "C:\docs\" and "C:\docs" both give "C:\docs\".
        /// </summary>
        public static string DocumentationPath => ReadValue("DocumentationPath").TrimEnd('/','\\')+Path.DirectorySeparatorChar;
        public static string HtmlContentPath => ReadValue("HtmlContentPath").TrimEnd('/','\\')+Path.DirectorySeparatorChar;
        public static string SdkDocsPath => ReadValue("SdkDocsPath").TrimEnd('/','\\')+Path.DirectorySeparatorChar;
        public static string LogFilePath => ReadValue("LogFilePath");
        public static bool LogEnabled => TryParseBool("LogEnabled") ?? false;
        /// <summary>
        /// A missing or non-numeric setting falls back to level 0.
        /// </summary>
        public static MessageLevel MinimumLogLevel => (MessageLevel)(AH.ParseInt(ReadValue("MinimumLogLevel")) ?? 0);
        public static bool SslEnabled =>
            string.Equals("true", ReadValue("SslEnabled"), StringComparison.OrdinalIgnoreCase);
        public static string GitPath => ReadValue("GitPath");

        private static string ReadValue(string key)
        {
            return WebConfigurationManager.AppSettings["ObteLio." + key];
        }

        private static bool? TryParseBool(string key)
        {
            return string.Equals("true", ReadValue(key), StringComparison.OrdinalIgnoreCase);
        }

        private static Lazy<bool> localDevelopment = new Lazy<bool>(() => TryParseBool("LocalDevelopment") ?? false);
    }
}
