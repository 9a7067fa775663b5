using System.Web;
using Privobex.Web;
using Privobex.Web.Handlers;
using Privobex.Web.PageFree;

#if Otter
namespace Privobex.Otter.Web.Handlers
#elif Hedgehog
namespace Privobex.Hedgehog.Web.Handlers
#elif BuildMaster
namespace Privobex.BuildMaster.Web.Handlers
#else
namespace ObteLio.Web.SimpleHandlers
#endif
{
    [CanonicalUrl("/robots.txt")]
    public class RobotsHandler : SimpleHandler
    {
        protected override void ProcessRequest(HttpContext context)
        {
            if (ObteLioConfig.DisallowIndexing)
            {
                context.Response.ContentType = "text/plain";
                context.Response.Cache.SetCacheability(HttpCacheability.Public);
                context.Response.Output.WriteLine("User-agent: *");
                context.Response.Output.WriteLine("Disallow: /");
            }
            else
            {
                context.Response.StatusCode = 404;
            }
        }
    }
}
