/*
 * Handles the site root and the docs path, with or without a trailing slash, by redirecting to the
 * documentation page, using the local or live host depending on the development flag.
 */
using System.Web;
using Privobex.Web;
using Privobex.Web.Handlers;
using Privobex.Web.PageFree;

namespace ObteLio.Web.SimpleHandlers
{
    [RegexUrl(@"/(docs/?)?")]
    internal sealed class RootHandler : SimpleHandler
    {
        protected override void ProcessRequest(HttpContext context)
        {
            if (ObteLioConfig.LocalDevelopment)
                context.Response.Redirect("http://privobex.localhost/support/documentation");
            else
                context.Response.Redirect("https://privobex.com/support/documentation");
        }
    }
}
