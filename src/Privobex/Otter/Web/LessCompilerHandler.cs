using System;
using System.Diagnostics;
using System.IO;
using System.Web;
using Privobex.Web.Handlers;

#if Otter
namespace Privobex.Otter.Web
#elif Hedgehog
namespace Privobex.Hedgehog.Web
#elif BuildMaster
namespace Privobex.BuildMaster.Web
#else
namespace ObteLio.Web.SimpleHandlers
#endif
{
    internal sealed class LessCompilerHandler : SimpleHandler
    {
        public static bool CanGetHandler(GetHandlerParams args)
        {
            if (!args.Url.EndsWith(".css", StringComparison.OrdinalIgnoreCase))
                return false;

            var cssFile = args.PathTranslated;
            var lessFile = cssFile.Substring(0, cssFile.Length - 3) + "less";

            if (File.Exists(lessFile))
                return true;

            // Method to find the corresponding less-file for a given requested css-file. This also handles language based
            // css-file requests, which is necessary for dynamic translations
            var pathInfo = new HtmlContentUrlPathInfo(args.Url);
            lessFile = pathInfo.RequestUrlFilePath.Substring(0, pathInfo.RequestUrlFilePath.Length - 3) + "less";

            if (File.Exists(lessFile))
                return true;

            return false;
        }

        protected override void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/css";

            string cssFile = context.Request.PhysicalPath;
            string lessFile = cssFile.Substring(0, cssFile.Length - 3) + "less";

            // HACK: Find the file path to the original less file by using the HtmlContentUrlPathInfo class. This step is necessary
            // for dynamic language dependend translations of the replace content which can only be handled by HtmlContentUrlPathInfo
            if (!File.Exists(cssFile) && !File.Exists(lessFile))
            {
                var pathInfo = new HtmlContentUrlPathInfo(context.Request.Url.AbsolutePath);
                cssFile = pathInfo.RequestUrlFilePath;
                lessFile = cssFile.Substring(0, cssFile.Length - 3) + "less";
            }

            using (var ps = new Process
            {
                StartInfo =
                {
                    FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Resources\LESSCompiler\LESSCompiler.exe"),
                    Arguments = "\"" + lessFile + "\"",
                    WorkingDirectory = Path.GetDirectoryName(lessFile),
                    CreateNoWindow = true,
                    UseShellExecute = false
                }
            })
            {
                ps.Start();
                ps.WaitForExit();
            }

            using (var file = new FileStream(cssFile, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Write | FileShare.Delete))
                file.CopyTo(context.Response.OutputStream);
        }
    }
}
