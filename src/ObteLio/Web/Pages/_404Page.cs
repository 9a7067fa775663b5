/*
 * Renders the #404.htm content page with a 404 status code. Process404Request lets synchronous
 * callers run it by blocking on the async request pipeline.
 */
using System.IO;
using System.Threading.Tasks;
using System.Web;
using Privobex.Web.PageFree;

namespace ObteLio.Web.Pages
{
    internal sealed class _404Page : ContentPage
    {
        public _404Page() : base(Path.Combine(ObteLioConfig.HtmlContentPath, "WebContent", "#404.htm")) { }

        public static void Process404Request(HttpContext context)
        {
            new _404Page().ProcessRequestAsync(context).GetAwaiter().GetResult();
        }

        public override Task ProcessRequestAsync(HttpContext context)
        {
            context.Response.StatusCode = 404;
            // Stops IIS from swapping this rendered page for its own custom error page.
            context.Response.TrySkipIisCustomErrors = true;

            return base.ProcessRequestAsync(context);
        }
    }
}
