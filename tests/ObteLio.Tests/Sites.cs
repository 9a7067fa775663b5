/*
 * An xUnit collection fixture that gives the tests in the "sites" collection three shared sites,
 * each built and started only when a test first asks for it. Start creates a site's Docs and Sdk
 * folders, runs a preparation step that fills the docs, then starts the site. WriteDocs supplies
 * the common documentation tree, and the default site adds redirects and a git repository on top
 * of it. Dispose tears down only the sites that were started.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace ObteLio.Tests
{
    /// <summary>
    /// Tests tagged [Collection("sites")] share one Sites instance, which xUnit disposes after the
    /// collection finishes.
    /// </summary>
    [CollectionDefinition("sites")]
    public sealed class SitesCollection : ICollectionFixture<Sites>
    {
    }

    /// <summary>
    /// The sites the job tests share, each started on first use: the default settings with a git
    /// documentation folder, local development with every option on, and SSL.
    /// </summary>
    public sealed class Sites : IDisposable
    {
        /// <summary>
        /// Each stays null until its property is first read, which is how Dispose tells which sites
        /// were started.
        /// </summary>
        private Site defaultSite, localSite, sslSite;

        public Site Default => this.defaultSite ??= StartDefault();
        /// <summary>
        /// Same documentation tree as Default, but without redirects.xml or a git repository.
        /// </summary>
        public Site Local => this.localSite ??= Start(new Site("LocalDevelopment=true", "DisallowIndexing=true", "LogEnabled=true", "MinimumLogLevel=0", "OutputAnalytics=true"), WriteDocs);
        /// <summary>
        /// The no-op prepare step leaves the docs folder empty.
        /// </summary>
        public Site Ssl => this.sslSite ??= Start(new Site("SslEnabled=true"), s => { });

        private static Site StartDefault()
        {
            return Start(new Site(), site =>
            {
                WriteDocs(site);
                // One permanent redirect relative to the base URL, one temporary redirect to an
                // absolute URL, and one whole-domain redirect.
                site.Write(Path.Combine(site.Docs, "redirects.xml"), "<redirects baseUrl=\"/docs/buildmaster\"><permanent from=\"old-page\" to=\"new-page\" />"
                    + "<temporary from=\"/temp-page\" to=\"http://elsewhere.test/page\" /><domain name=\"olddomain.test\" to=\"http://newdomain.test/\" /></redirects>");
                // The commit passes its identity inline, so it needs no git configuration. Then
                // update-ref creates an origin/main branch at HEAD even though no remote is
                // configured. Each command is waited on, so they run in order.
                foreach (var args in new[] { "init -q -b main", "-c user.email=t@t -c user.name=t commit -q --allow-empty -m docs", "update-ref refs/remotes/origin/main HEAD" })
                    Process.Start(new ProcessStartInfo("git", args) { WorkingDirectory = site.Docs, UseShellExecute = false }).WaitForExit();
            });
        }

        /// <summary>
        /// A buildmaster documentation folder: a .md topic, a file with a directory of the same
        /// name, a directory with its own page, a zip bundle, a placeholder and a redirect.
        /// </summary>
        internal static void WriteDocs(Site site)
        {
            // Topic metadata such as sequence, placeholder and redirect is carried in the meta
            // tags built here.
            string page(string title, string metas, string body) => $"<html><head><title>{title}</title>{metas}</head><body>{body}</body></html>";
            string meta(string name, string content) => $"<meta name=\"{name}\" content=\"{content}\" />";
            var product = Path.Combine(site.Docs, "buildmaster");
            site.Write(Path.Combine(product, "#.htm"), page("BuildMaster", "", "<p>BuildMaster topics.</p>"));
            site.Write(Path.Combine(product, "getting-started.md"), "---\ntitle: Getting Started\nsubtitle: First steps\nsequence: 1\n---\n# Install\n\nRun the installer.");
            // builds.htm sits beside a builds directory whose pages carry sequences 2 and 1
            // (pipelines, then artifacts).
            site.Write(Path.Combine(product, "builds.htm"), page("Builds", meta("sequence", "2") + meta("show-headings-in-nav", "true"), "<h2 id=\"triggers\" data-title=\"Triggers\">Triggers</h2><p>About builds.</p>"));
            site.Write(Path.Combine(product, "builds", "pipelines.htm"), page("Pipelines", meta("sequence", "2"), "<p>Pipeline stages.</p>"));
            site.Write(Path.Combine(product, "builds", "artifacts.htm"), page("Artifacts", meta("sequence", "1"), "<p>Build artifacts.</p>"));
            site.Write(Path.Combine(product, "reference", "#.htm"), page("Reference", meta("sequence", "3"), "<p>Reference home.</p>"));
            site.Write(Path.Combine(product, "reference", "api.htm"), page("API", "", "<p>The API.</p>"));
            site.Write(Path.Combine(product, "future.htm"), page("Future", meta("placeholder", "true"), "<p>Soon.</p>"));
            site.Write(Path.Combine(product, "moved.htm"), page("Moved", meta("redirect", "/docs/buildmaster/builds"), "<p>Moved.</p>"));
            site.Write(Path.Combine(product, "logo.txt"), "logo");
            // Disposing the zip stream finishes the archive and closes the file. Entry text is
            // written as UTF-8 bytes.
            using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(File.Create(Path.Combine(product, "bundle.zip"))))
            {
                foreach (var (name, text) in new[] { ("#.htm", page("Bundle", meta("sequence", "4"), "<p>Bundle home.</p>")), ("part.htm", page("Bundle Part", "", "<p>Zipped page.</p>")) })
                {
                    zip.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry(name));
                    var bytes = System.Text.Encoding.UTF8.GetBytes(text);
                    zip.Write(bytes, 0, bytes.Length);
                }
            }
        }

        /// <summary>
        /// prepare runs after both folders exist and before Start, so the content is in place when
        /// the site starts.
        /// </summary>
        private static Site Start(Site site, Action<Site> prepare)
        {
            Directory.CreateDirectory(site.Docs);
            Directory.CreateDirectory(site.Sdk);
            prepare(site);
            site.Start();
            return site;
        }

        /// <summary>
        /// The null-conditional call skips sites that were never started.
        /// </summary>
        public void Dispose()
        {
            foreach (var site in new[] { this.defaultSite, this.localSite, this.sslSite })
                site?.Dispose();
        }
    }
}
