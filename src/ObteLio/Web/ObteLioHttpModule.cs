/*
 * Sets up the request pipeline of the documentation site. On the first request it starts logging,
 * initializes the documentation content manager and registers an ordered chain of dynamic
 * handlers: www removal, redirects, page-free pages, LESS compilation, canonical-URL redirects,
 * HTML content, client resources, static files and finally a 404 page. Redirect rules are loaded
 * from every redirects.xml under the documentation path. In local development they are reloaded
 * when any of those files changes. After handler mapping, a request may be sent to HTTPS, and it
 * gets its arguments bound when its handler is a ContentPage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using Privobex.Diagnostics;
using ObteLio.Web.Pages;
using ObteLio.Web.SimpleHandlers;
using Privobex.Web;
using Privobex.Web.Controls;
using Privobex.Web.HttpArgs;
using Privobex.Web.Handlers;
using Privobex.Web.PageFree;

namespace ObteLio.Web
{
    public sealed class ObteLioHttpModule : PrivobexHttpModule
    {
        protected override bool IntegratedAuthenticationEnabled => false;

        protected override async Task BeginFirstRequestAsync(HttpApplication app)
        {
            await base.BeginFirstRequestAsync(app);

            // Called before the try block, so the logger is already configured when the catch
            // below logs a startup failure.
            InitializeLogging();

            try
            {
                this.RemoveWwwFromUrl();

                PrivobexLib.ApplicationName = "PrivobexCom.NCMS.Docs";
                PrivobexLib.ApplicationVersion = typeof(ObteLioHttpModule).Assembly.GetName().Version;

                // With throwExceptionForLocal false, a failure inside the manager's initialization
                // is logged rather than thrown, even in local development, so the rest of startup
                // still runs.
                ContentManagerBase<DocumentationManager, DocumentationNode>.Instance.Initialize(throwExceptionForLocal: false);

                // The handlers are added in the order of these calls, and the 404 handler is
                // marked as lowest priority. Moving a call therefore changes which handler wins
                // when several match the same URL, such as the client-resource and static
                // handlers, which both accept "/resources/PrivobexLib/...".
                this.InitializeRedirects();
                DynamicHttpHandling.AddHandler(new PageFreeHandler(typeof(ObteLioHttpModule).Assembly));
                this.HandleLessFiles();
                this.HandleNonCanonicalUrls();
                this.HandleHtmlContent();
                this.HandleClientResources();
                this.HandleStaticContent();
                this.HandleHttpNotFound();
                this.SetControlDefaults();
            }
            catch (Exception ex)
            {
                Logger.Error("Error during first request initialization: " + ex.ToString());
                throw;
            }
        }

        private void RemoveWwwFromUrl()
        {
            DynamicHttpHandling.AddHandler(
                args => args.Context.Request.Url.Host.StartsWith("www."),
                args =>
                {
                    var u = args.Context.Request.Url;
                    return new RedirectHandler(new UriBuilder(u) { Host = u.Host.Substring("www.".Length) }.ToString(), false).GetHttpHandler(args);
                }
            );
        }
        private static void InitializeLogging()
        {
            if (ObteLioConfig.LogEnabled)
                Logger.AddMessenger(new Com.Logs.FileSystemMessenger(ObteLioConfig.LogFilePath, ObteLioConfig.MinimumLogLevel));
        }
        private void HandleLessFiles()
        {
            // The LESS handler is registered only in local development.
            if (ObteLioConfig.LocalDevelopment)
            {
                DynamicHttpHandling.AddHandler(
                    LessCompilerHandler.CanGetHandler,
                    new LessCompilerHandler()
                );
            }
        }
        private void HandleHttpNotFound()
        {
            /* lowest priority */
            DynamicHttpHandling.AddHandler(
                a => !DynamicHttpHandling.IsProcessRequestDelegatedRequest(a.Context) && !a.Url.StartsWith("/WebResource.axd", StringComparison.OrdinalIgnoreCase),
                a => new _404Page()
            );
        }
        /// <summary>
        /// Files under "/resources/" and "/files/" are served from the physical path ASP.NET maps
        /// the URL to.
        /// </summary>
        private void HandleStaticContent()
        {
            DynamicHttpHandling.AddHandler(
                args => args.Url.StartsWith("/resources/", StringComparison.OrdinalIgnoreCase) || args.Url.StartsWith("/files/", StringComparison.OrdinalIgnoreCase),
                new StaticHandler(args => args.PathTranslated)
            );
        }
        private void HandleClientResources()
        {
            DynamicHttpHandling.AddHandler(
                a => a.Url.StartsWith("/resources/PrivobexLib/", StringComparison.OrdinalIgnoreCase),
                new ClientResourceHandler(typeof(Privobex.Web.ClientResources.PrivobexLibCR).Assembly, "/resources")
            );

            DynamicHttpHandling.AddHandler(
                a => a.Url.StartsWith("/resources/PrivobexLibWeb/", StringComparison.OrdinalIgnoreCase),
                new ClientResourceHandler(typeof(Privobex.Web.ClientResources.PrivobexLibWebCR).Assembly, "/resources")
            );
        }
        private void HandleHtmlContent()
        {
            // The checks run in this order: the content page for the URL, then the default content
            // page, then a file of the same relative path inside the documentation folder, then
            // the file the request URL maps to. If none exists, null is returned, so later
            // handlers such as static content and 404 can take the request.
            DynamicHttpHandling.AddHandler(args =>
            {
                var info = new HtmlContentUrlPathInfo(args.Url);
                if (File.Exists(info.ContentPagePath))
                    return new ContentPage(info.ContentPagePath);

                if (File.Exists(info.DefaultContentPagePath))
                    return new ContentPage(info.DefaultContentPagePath);

                // The URL is turned into a relative Windows path; for example, "/img/a.png"
                // becomes "img\a.png" under DocumentationPath.
                var docsFilePath = Path.Combine(ObteLioConfig.DocumentationPath, args.Url.Replace('/', '\\').TrimStart('\\'));
                if (File.Exists(docsFilePath))
                {
                    return new StaticHandler(a => docsFilePath).GetHttpHandler(args);
                }
                else if (File.Exists(info.RequestUrlFilePath))
                {
                    return new StaticHandler(a => info.RequestUrlFilePath).GetHttpHandler(args);
                }
                else
                {
                    return null;
                }
            });
        }
        private void HandleNonCanonicalUrls()
        {
            // Strips a trailing slash and lowercases the path, keeping the query string. For
            // example, "/Docs/Intro/?x=1" redirects to "/docs/intro?x=1". The root "/" is
            // excluded, because trimming it would leave an empty URL.
            DynamicHttpHandling.AddHandler(
                args => args.Url != "/" && args.Url.EndsWith("/"),
                args => new RedirectHandler(AppendQueryString(args)).GetHttpHandler(args)
            );

            // Only extensionless URLs outside "/sdk/" that contain uppercase letters are
            // lowercased, so file requests and SDK pages keep their case.
            DynamicHttpHandling.AddHandler(
                args => !args.Url.StartsWith("/sdk/") && !Path.HasExtension(args.Url) && args.Url != args.Url.ToLower(),
                args => new RedirectHandler(AppendQueryString(args)).GetHttpHandler(args)
            );
        }
        protected override Task PostMapRequestHandlerAsync(HttpApplication app)
        {
            // The HTTPS redirect runs first, so argument binding and handler wrapping happen only
            // for requests that are not redirected.
            this.EnsureHttpsPagesServedOverSsl(app);
            this.InitializeArguments(app);

            // Any async handler is replaced with an AsyncHandlerWrapper around the original
            // handler before the base class continues.
            if (app.Context.Handler is IHttpAsyncHandler handler)
                app.Context.Handler = new AsyncHandlerWrapper(handler);

            return base.PostMapRequestHandlerAsync(app);
        }
        private void InitializeArguments(HttpApplication app)
        {
            if (app.Context.CurrentHandler is ContentPage)
                HttpArgumentProvider.InitializeArguments(app.Context.CurrentHandler, app.Context);
        }
        private void EnsureHttpsPagesServedOverSsl(HttpApplication app)
        {
            if (!ObteLioConfig.SslEnabled)
                return;

            var context = app.Context;

            // ignore non-GET (especially form posts, which should have been handled during the pre-request stage)
            if (!string.Equals(context.Request.HttpMethod, "GET", StringComparison.OrdinalIgnoreCase) && !string.Equals(context.Request.HttpMethod, "HEAD", StringComparison.OrdinalIgnoreCase))
                return;

            if (context.Request.Url.Scheme != Uri.UriSchemeHttps)
            {
                var builder = new UriBuilder(context.Request.Url);
                builder.Scheme = Uri.UriSchemeHttps;
                builder.Port = 443;
                context.Response.Redirect(builder.Uri.ToString());
            }
        }

        private void SetControlDefaults()
        {
            ValidatingTextBox.SetValidatorDefaultProperties<RequiredFieldValidator>(rfv =>
            {
                rfv.Text = "* Required";
            });
        }

        /// <summary>
        /// These three maps are replaced as a whole on every reload and read by the redirect
        /// handler on each request. redirectsLock only serializes reloads.
        /// </summary>
        private static Dictionary<string, string> permanentRedirects;
        private static Dictionary<string, string> temporaryRedirects;
        private static Dictionary<string, string> domainRedirects;
        private static readonly object redirectsLock = new object();
        private void InitializeRedirects()
        {
            // Holds the UTC time of the last load, captured by both local functions. It is
            // compared with the newest UTC write time of the redirect files to decide whether to
            // reload.
            var rebuilt = DateTime.MinValue;

            void loadRedirects()
            {
                rebuilt = DateTime.UtcNow;
                permanentRedirects = new Dictionary<string, string>();
                temporaryRedirects = new Dictionary<string, string>();
                domainRedirects = new Dictionary<string, string>();

                // All redirects.xml files in the documentation tree feed the same dictionaries. A
                // duplicate domain, or a duplicate "from" URL of the same kind, anywhere in the
                // tree throws InvalidOperationException and stops the load.
                foreach (var redirectsFile in Directory.GetFiles(ObteLioConfig.DocumentationPath, "redirects.xml", SearchOption.AllDirectories))
                {
                    var root = XDocument.Load(redirectsFile).Element("redirects");
                    // Without a baseUrl attribute, null + "/" gives "/". With baseUrl "/docs/x/",
                    // the trim-and-append gives "/docs/x/", so a relative "from" of "old" becomes
                    // "/docs/x/old".
                    var baseUrl = root.Attribute("baseUrl")?.Value?.TrimEnd('/') + "/";

                    foreach (var element in root.Elements())
                    {
                        if (element.Name == "domain")
                        {
                            var name = element.Attribute("name").Value;
                            if (domainRedirects.ContainsKey(name))
                                throw new InvalidOperationException(name + " has already been added as a domain redirect");

                            domainRedirects.Add(name, element.Attribute("to").Value);
                        }
                        else
                        {
                            var fromUrl = element.Attribute("from").Value;
                            // URLs starting with "/" or "http" are used as they are. Any other URL
                            // is resolved against the file's baseUrl.
                            if (!fromUrl.StartsWith("/") && !fromUrl.StartsWith("http"))
                                fromUrl = baseUrl + fromUrl;

                            var toUrl = element.Attribute("to").Value;
                            if (!toUrl.StartsWith("/") && !toUrl.StartsWith("http"))
                                toUrl = baseUrl + toUrl;

                            if (element.Name == "permanent")
                            {
                                if (permanentRedirects.ContainsKey(fromUrl))
                                    throw new InvalidOperationException(fromUrl + " has already been added as a permanent redirect");

                                permanentRedirects.Add(fromUrl, toUrl);
                            }
                            else if (element.Name == "temporary")
                            {
                                if (temporaryRedirects.ContainsKey(fromUrl))
                                    throw new InvalidOperationException(fromUrl + " has already been added as a temporary redirect");

                                temporaryRedirects.Add(fromUrl, toUrl);
                            }
                        }
                    }
                }
            }

            loadRedirects();

            DynamicHttpHandling.AddHandler(args =>
            {
                // The file timestamps are checked only in local development. The second check
                // inside the lock stops concurrent requests from reloading the same change twice.
                if (ObteLioConfig.LocalDevelopment && rebuilt < GetRedirectsLastWriteTime())
                {
                    lock (redirectsLock)
                    {
                        if (rebuilt < GetRedirectsLastWriteTime())
                            loadRedirects();
                    }
                }

                if (args.Url.StartsWith("/docs/hedgehog", StringComparison.OrdinalIgnoreCase))
                    return new RedirectHandler("https://blog.example/hedgehog-is-dead-long-live-buildmaster", true).GetHttpHandler(args);

                // Lookups use the exact request path, which is case-sensitive. Permanent rules are
                // checked before temporary ones, and both before domain rules, which match on the
                // host instead of the path.
                if (permanentRedirects.ContainsKey(args.Url))
                    return new RedirectHandler(AppendQueryString(permanentRedirects[args.Url], args)).GetHttpHandler(args);

                if (temporaryRedirects.ContainsKey(args.Url))
                    return new RedirectHandler(AppendQueryString(temporaryRedirects[args.Url], args), false).GetHttpHandler(args);

                var host = args.Context.Request.Url.Host;
                if (domainRedirects.ContainsKey(host))
                    return new RedirectHandler(AppendQueryString(domainRedirects[host], args)).GetHttpHandler(args);

                return null;
            });
        }
        /// <summary>
        /// Returns the newest UTC write time among all redirects.xml files, or DateTime.MinValue
        /// when none exist. In that case no reload is triggered after the first load.
        /// </summary>
        private static DateTime GetRedirectsLastWriteTime()
        {
            return Directory.GetFiles(ObteLioConfig.DocumentationPath, "redirects.xml", SearchOption.AllDirectories)
                .Select(path => File.GetLastWriteTimeUtc(path))
                .DefaultIfEmpty(DateTime.MinValue)
                .Max();
        }

        private static string AppendQueryString(string url, GetHandlerParams args)
        {
            // The raw query string is appended after "?" only when it is not blank. For example,
            // "/new" with "a=1" gives "/new?a=1".
            if (!string.IsNullOrWhiteSpace(args.Context.Request.QueryString.ToString()))
                url = url + "?" + args.Context.Request.QueryString.ToString();

            return url;
        }
        private static string AppendQueryString(GetHandlerParams args)
        {
            // Produces the canonical form used by the URL-normalizing redirects: lowercased,
            // without trailing slashes, and with the original query string kept.
            return AppendQueryString(args.Url.ToLower().TrimEnd('/'), args);
        }

        /// <summary>
        /// Both authentication hooks return null, and integrated authentication is turned off
        /// above.
        /// </summary>
        protected override string GetIntegratedAuthenticationUserName(HttpApplication app, string logonUser)
        {
            return null;
        }
        protected override string ValidateUser(HttpApplication app, string userName, string password)
        {
            return null;
        }
    }
}
