/*
 * Maps a request URL path to files under the WebContent folder of the configured HTML content
 * root, and rejects paths that resolve outside it with a 404. The constructor builds three
 * candidates: the raw file path, that path with .htm appended, and a #.htm page inside it when it
 * is a folder.
 */
using System;
using System.IO;
using System.Web;

namespace ObteLio.Web
{
    internal sealed class HtmlContentUrlPathInfo
    {
        public string RequestUrlFilePath { get; }
        public string ContentPagePath { get; }
        public string DefaultContentPagePath { get; }
        public HtmlContentUrlPathInfo(string absoluteUrlPath)
        {
            string baseHtmlContentPath = Path.Combine(ObteLioConfig.HtmlContentPath, "WebContent");

            // Leading separators are trimmed because a rooted second argument would make
            // Path.Combine discard the base.
            this.RequestUrlFilePath = Path.Combine(baseHtmlContentPath, absoluteUrlPath.Replace('/', '\\').TrimStart('\\'));
            if (!IsWithin(baseHtmlContentPath, this.RequestUrlFilePath))
                throw new HttpException(404, "Not found.");

            this.ContentPagePath = this.RequestUrlFilePath + ".htm";
            this.DefaultContentPagePath = Path.Combine(this.RequestUrlFilePath, "#.htm");
        }

        private static bool IsWithin(string basePath, string path)
        {
            // GetFullPath resolves .. segments, and trailing separators are dropped so a folder
            // matches with or without one.
            var fullBase = Path.GetFullPath(basePath).TrimEnd('\\', '/');
            var fullPath = Path.GetFullPath(path).TrimEnd('\\', '/');
            // The appended separator stops a sibling folder such as WebContentX from matching
            // WebContent.
            return fullPath.Equals(fullBase, StringComparison.OrdinalIgnoreCase)
                || fullPath.StartsWith(fullBase + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }
    }
}
