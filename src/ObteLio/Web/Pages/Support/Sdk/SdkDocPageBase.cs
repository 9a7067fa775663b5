/*
 * Serves SDK reference pages under "/sdk/{product}", with paths of the form
 * [/version][/namespace[/type[/member]]]. The request path is parsed lazily into a location, and a
 * missing version means the newest version found on disk. For each product and version,
 * FillLookups builds maps in both directions between help-package file names and friendly URLs
 * from index.xml, and the result is cached in a static dictionary that all requests share.
 * InitializeAsync maps the friendly URL back to a file and loads it from the version's .upack
 * archive or from a loose file. It then rewrites the file's links into friendly URLs and renders
 * the page with a version picker and a breadcrumb. Subclasses supply only the product name.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.UI;
using System.Xml.Linq;
using ObteLio.Web.Resources;
using Privobex.Web;
using Privobex.Web.Controls;
using Privobex.Web.Controls.SimpleHtml;
using Privobex.Web.PageFree;

namespace ObteLio.Web.Pages.Support.Sdk
{
    internal abstract class SdkDocPageBase : SimplePageBase
    {
        /// <summary>
        /// \G anchors the match at the offset passed to Match, which is the end of
        /// "/sdk/{product}". Group 1 is an optional version such as "5.2" or "5.2.1", and groups 2
        /// to 4 hold the namespace, type and member segments. Example: "/1.2/Ns/T/M" yields 1.2,
        /// Ns, T and M. "/Ns" yields only the namespace, because the version group needs digits.
        /// </summary>
        private static readonly LazyRegex UrlRegex = new LazyRegex(
            @"\G(/(?<1>[0-9]+\.[0-9]+(\.[0-9]+)?))?(/(?<2>[^/]+)(/(?<3>[^/]+)(/(?<4>[^/]+))?)?)?", 
            RegexOptions.ExplicitCapture | RegexOptions.Compiled
        );
        /// <summary>
        /// For each parameter that follows "(" or ",", the pattern keeps the delimiter and the
        /// first token and drops the rest. Example: "M(int a, string b)" becomes "M(int,string)".
        /// </summary>
        private static readonly LazyRegex MemberNameMinifierRegex = new LazyRegex(@"([(,])\s*(\S+)\s[^,)]+", RegexOptions.Compiled);

        /// <summary>
        /// Holds one LookupData per product and version. A null value is stored when a version
        /// directory is missing, and nothing in this class removes entries.
        /// </summary>
        private static ConcurrentDictionary<DocumentationKey, LookupData> Lookups = new ConcurrentDictionary<DocumentationKey, LookupData>();
        /// <summary>
        /// Reads the version list of each product from disk once, on first use, across all
        /// instances.
        /// </summary>
        private static Lazy<Dictionary<string, string[]>> allSdkVersions = new Lazy<Dictionary<string, string[]>>(GetAllSdkVersions);

        private static FauxMasterPage loadFauxMasterPage() 
        {
            return FauxMasterPage.Load(Path.Combine(ObteLioConfig.HtmlContentPath, "WebContent", "#templates", "main.htm"));
        }
        /// <summary>
        /// In local development the master template is loaded from disk on every access; otherwise
        /// each page instance loads it once through the lazy field.
        /// </summary>
        protected override FauxMasterPage FauxMasterPage => ObteLioConfig.LocalDevelopment ? loadFauxMasterPage() : this.fauxMasterPageLazy.Value;
        private readonly Lazy<FauxMasterPage> fauxMasterPageLazy = new Lazy<FauxMasterPage>(loadFauxMasterPage);

        // May not be available yet
        private Lazy<DocumentationKey> getDocumentationKey;
        // AbsolutePath may not be available until after instantiated
        private readonly Lazy<CodeNavigationLocation> getNavigationLocation;
        // Lazy dependent on other data
        private readonly Lazy<LookupData> currentLookup;

        protected abstract string SdkProductName { get; }

        protected SdkDocPageBase()
        {
            // The key depends on SdkVersion, which comes from the request path, so it is built on
            // first use and not in the constructor.
            this.getDocumentationKey = new Lazy<DocumentationKey>(
                () => new DocumentationKey(this.SdkProductName, this.SdkVersion),
                LazyThreadSafetyMode.PublicationOnly
            );
            this.getNavigationLocation = new Lazy<CodeNavigationLocation>(
                () => 
                {
                    // Matching starts right after the SDK base URL. NullIf turns empty groups into
                    // null, so absent segments read as null.
                    var match = UrlRegex.Match(this.Context.Request.Url.AbsolutePath, this.SdkBaseUrl.Length);

                    return new CodeNavigationLocation(
                        AH.NullIf(match.Groups[1].Value, string.Empty),
                        AH.NullIf(match.Groups[2].Value, string.Empty),
                        AH.NullIf(match.Groups[3].Value, string.Empty),
                        AH.NullIf(match.Groups[4].Value, string.Empty)
                    );
                }
            );

            // SdkProductName is abstract and is read here in the base constructor, before any
            // subclass constructor body runs, so an override must not depend on subclass fields
            // set there.
            this.Title = this.SdkProductName + " Documentation";
            // When the directory for the requested version is missing, the cached value is null,
            // and file lookups through it return "not found".
            this.currentLookup = new Lazy<LookupData>(
                () => Lookups.GetOrAdd(this.getDocumentationKey.Value, FillLookups)
            );
        }

        private Ul CreateBreadcrumb()
        {
            // The newest version gets no version segment. Example: with 1.0 not the newest,
            // namespace Ns and type T, the links are "/sdk/foo/1.0/", ".../1.0/Ns" and
            // ".../1.0/Ns/T".
            string baseUrl = "/sdk/" + SdkProductName.ToLower() + "/";
            if (this.SdkVersion != this.AllSdkVersions.First())
                baseUrl += this.SdkVersion + "/";

            var breadcrumb = new Ul { Class = "sdk-breadcrumb" };

            Action<string, string> addLink = (title, url) =>
            {
                breadcrumb.Controls.Add(new Li(new A { Href = url, InnerText = title }));
            };

            addLink(this.SdkProductNameSdk, baseUrl);
            if (!string.IsNullOrEmpty(this.Namespace))
                addLink(this.Namespace, baseUrl + this.Namespace);
            if (!string.IsNullOrEmpty(this.Type))
                addLink(this.Type, baseUrl + this.Namespace + "/" + this.Type);
            if (!string.IsNullOrEmpty(this.Member))
                addLink(HttpUtility.UrlDecode(this.Member), baseUrl + this.Namespace + "/" + this.Type + "/" + this.Member);

            return breadcrumb;
        }

        protected virtual string SdkProductNameSdk => SdkProductName + " SDK";

        private string SdkBaseUrl => "/sdk/" + this.SdkProductName.ToLower();
        private string SdkProductDocBasePath => Path.Combine(ObteLioConfig.SdkDocsPath, this.SdkProductName);
        private string SdkProductDocPath => Path.Combine(this.SdkProductDocBasePath, this.SdkVersion);
        /// <summary>
        /// An absent version segment selects the first entry, which is the newest because
        /// GetAllSdkVersions sorts in descending order.
        /// </summary>
        private string SdkVersion => this.getNavigationLocation.Value.SdkVersion ?? this.AllSdkVersions[0];
        /// <summary>
        /// The product must have a directory under the SDK docs path, otherwise the dictionary
        /// indexer throws.
        /// </summary>
        private string[] AllSdkVersions => allSdkVersions.Value[this.SdkProductName];
        private string Namespace => this.getNavigationLocation.Value.Namespace;
        private string Type => this.getNavigationLocation.Value.Type;
        private string Member => this.getNavigationLocation.Value.Member;

        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // Joins the non-empty segments, giving "Ns/T/M" for a member page or an empty string
            // at the SDK root.
            var sdkEntryPath = string.Join("/", 
                new string[] { this.Namespace, this.Type, this.Member }.Where(s => !string.IsNullOrEmpty(s))
            );

            string fileName;
            // With no namespace, the root page serves index.html directly and skips the lookup.
            if (string.IsNullOrEmpty(this.Namespace))
                fileName = "index.html";
            else
                fileName = LookupFile(DecodeUrl(sdkEntryPath));

            // A URL that maps to no file redirects to the SDK root, and so does any URL under a
            // version whose directory is missing.
            if (string.IsNullOrEmpty(fileName))
            {
                this.Context.Response.Redirect(this.SdkBaseUrl);
                return;
            }

            this.MainContent.Add(
                new Div(new Div(this.SdkProductNameSdk + " Reference") { Class = "content" })
                {
                    Class = "content-container sdk-title-banner"
                }
            );

            var innerContainer = new Div { Class = "content" };
            innerContainer.Controls.Add(
                new Div(
                    "Version: ",
                    new Select(
                        this.AllSdkVersions
                            .Where(v => string.IsNullOrEmpty(sdkEntryPath) || HasContentForVersion(v))
                            .Select(v => new Option(v, v, v == this.SdkVersion))
                    ) { ID = "SdkVersion", ClientIDMode = ClientIDMode.Static }
                ) { Style = "float:right;" },
                new RenderJQueryDocReadyDelegator(w =>
                {
                    // The generated script navigates to the base URL, then the version segment
                    // unless it is the newest, then the same entry path. All inserted strings are
                    // JavaScript-encoded.
                    var baseUrl = this.SdkBaseUrl;
                    var postFix = sdkEntryPath;
                    if (!string.IsNullOrEmpty(postFix))
                        postFix = "/" + postFix;
                    w.Write("var s=$('#SdkVersion');");
                    w.Write("s.change(function(){");
                    // The newest version gets no version segment, matching the URL scheme used in
                    // the breadcrumb.
                    w.Write("var v = s.val() != '{0}' ?  '/'+s.val() : '';", HttpUtility.JavaScriptStringEncode(this.AllSdkVersions[0]));
                    w.Write("var u='{0}'+v+'{1}';", HttpUtility.JavaScriptStringEncode(baseUrl), HttpUtility.JavaScriptStringEncode(postFix));
                    w.Write("window.location = u;");
                    w.Write("});");
                }),
                this.CreateBreadcrumb(),
                new Div { Class = "doc-container", InnerHtml = this.ReadPageContent(fileName) }
            );

            this.MainContent.Add(
                new Div(innerContainer) { Class = "content-container" }
                );

            this.IncludeClientResource(PrivobexDotComCR.privobex_sdk_css);
        }

        private string LookupUrl(string file) => this.currentLookup.Value.FindUrl(file);
        private string LookupFile(string url) => this.currentLookup.Value?.FindFileName(url);

        /// <summary>
        /// Rebuilds the entry key by escaping each segment with EscapeUriString and joining the
        /// segments with '/'. It then checks whether that version's lookup has a file for the key,
        /// and builds and caches the lookup first if needed. A version whose directory is missing
        /// returns false.
        /// </summary>
        private bool HasContentForVersion(string version)
        {
            var baseUrlPart = this.Namespace;
            var typeUrlPart = this.Type;
            var memberUrlPart = this.Member;

            // we can't use Uri.EscapeDataString because forward slashes must not be encoded
            var url = new StringBuilder();

            if (!string.IsNullOrEmpty(baseUrlPart))
            {
                url.Append(Uri.EscapeUriString(baseUrlPart));
                url.Append('/');
            }

            if (!string.IsNullOrEmpty(typeUrlPart))
            {
                url.Append(Uri.EscapeUriString(typeUrlPart));
                url.Append('/');
            }

            if (!string.IsNullOrEmpty(memberUrlPart))
            {
                url.Append(Uri.EscapeUriString(memberUrlPart));
                url.Append('/');
            }

            // Drops the trailing slash, and stays empty when there are no segments.
            var trimmedUrl = url.Length > 0 ? url.ToString(0, url.Length - 1) : url.ToString();

            var lookup = Lookups.GetOrAdd(new DocumentationKey(this.SdkProductName, version), FillLookups);
            return lookup != null && lookup.FindFileName(trimmedUrl) != null;
        }

        /// <summary>
        /// Returns the serialized child nodes of the document's body, concatenated, after its links
        /// have been rewritten.
        /// </summary>
        private string ReadPageContent(string fileName)
        {
            var xDoc = this.LoadDocument(fileName);

            var baseUrl = "/sdk/" + this.SdkProductName.ToLower() + "/";
            if (this.SdkVersion != this.AllSdkVersions.First())
                baseUrl += this.SdkVersion + "/";

            // Update body links
            foreach (var link in xDoc.Descendants("a"))
            {
                // Example: "T_Foo.htm" becomes the base URL followed by the friendly URL stored
                // for that file.
                var href = (string)link.Attribute("href");
                // Links without an href and links to outside sites are kept; every other body link
                // is treated as a file name from the help package and rewritten to its friendly
                // URL. A file missing from the lookup leaves just the base URL.
                if (href == null || Regex.IsMatch(href, "^[a-z][a-z0-9+.-]*:", RegexOptions.IgnoreCase))
                    continue;
                href = baseUrl + this.LookupUrl(href);

                // Each segment is encoded separately so the slashes survive; HttpUtility.UrlEncode
                // turns spaces into '+'.
                link.Attribute("href").Value = EncodeUrl(href);
            }

            return string.Join(
                "",
                xDoc.Element("html").Element("body").Nodes()
            );
        }

        private XDocument LoadDocument(string fileName)
        {
            return LoadDocument(fileName, this.SdkProductDocPath, this.SdkProductName, this.SdkVersion);
        }

        /// <summary>
        /// Prefers the entry under "package/" in "{product}-{version}.upack" inside the version
        /// directory, with backslashes turned into slashes and outer slashes trimmed. When there is
        /// no archive or no entry, or when any exception occurs while reading them, the loose file
        /// in the same directory is loaded instead, and that load can still throw.
        /// </summary>
        private static XDocument LoadDocument(string fileName, string docsPath, string product, string version)
        {
            try
            {
                var upackPath = Path.Combine(docsPath, product + "-" + version + ".upack");
                if (File.Exists(upackPath))
                {
                    using (var file = ZipFile.OpenRead(upackPath))
                    {
                        var entry = file.GetEntry("package/" + fileName.Replace('\\', '/').Trim('/'));
                        if (entry != null)
                        {
                            using (var input = entry.Open())
                                return XDocument.Load(input);
                        }
                    }
                }
            }
            catch
            {
            }

            return XDocument.Load(Path.Combine(docsPath, fileName));
        }

        /// <summary>
        /// Treats each directory under the SDK docs path as a product and each subdirectory whose
        /// name parses as a Version as one of its versions. Names like "5", which Version.TryParse
        /// rejects, are skipped. The sort is numeric and descending, so "1.10" comes before "1.9".
        /// Keys ignore case, so "foo" finds "Foo".
        /// </summary>
        private static Dictionary<string, string[]> GetAllSdkVersions()
        {
            var map = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
            foreach (var baseDir in Directory.EnumerateDirectories(ObteLioConfig.SdkDocsPath))
            {
                var versions = new List<Version>();

                foreach (var dir in Directory.EnumerateDirectories(baseDir))
                {
                    Version.TryParse(Path.GetFileName(dir), out Version parsedVersion);
                    if (parsedVersion != null)
                    {
                        versions.Add(parsedVersion);
                    }
                }

                versions.Sort();
                versions.Reverse();

                map.Add(
                    Path.GetFileName(baseDir),
                    versions.Select(v => v.ToString()).ToArray()
                );
            }

            return map;
        }

        private static string GetUrl(string @namespace)
        {
            return @namespace;
        }
        private static string GetUrl(string @namespace, string type)
        {
            // Removes spaces and turns angle brackets into parentheses, so "List<T, U>" becomes
            // "List(T,U)".
            return GetUrl(@namespace) + "/" + type.Replace(" ", "").Replace('<', '(').Replace('>', ')');
        }
        private static string GetUrl(string @namespace, string type, string member)
        {
            return GetUrl(@namespace, type) + "/" + GetCompactMemberName(member);
        }
        private static string GetCompactMemberName(string fullMemberName)
        {
            // No need to disambiguate parameters using more than a name
            return MemberNameMinifierRegex.Replace(
                fullMemberName,
                m => m.Groups[1].Value + m.Groups[2].Value
            ).Replace('<', '(').Replace('>', ')')
            .Replace('?', '!'); // query part indicator aside, '?' looks odd in paths and is redundant anyway
        }
        /// <summary>
        /// Inverse of DecodeUrl.
        /// </summary>
        private static string EncodeUrl(string url)
        {
            return string.Join(
                "/",
                url.Split('/').Select(p => HttpUtility.UrlEncode(p))
            );
        }
        /// <summary>
        /// HttpUtility.UrlDecode also turns '+' into a space.
        /// </summary>
        private static string DecodeUrl(string url)
        {
            return string.Join(
                "/",
                url.Split('/').Select(p => HttpUtility.UrlDecode(p))
            );
        }

        /// <summary>
        /// Maps each namespace, type and member in index.xml from its file name to a friendly URL.
        /// When an earlier entry has already taken that URL, ignoring case, the file name itself
        /// serves as the URL. Returns null when the version directory is missing. A repeated file
        /// name makes Add throw.
        /// </summary>
        private static LookupData FillLookups(DocumentationKey lookupKey)
        {
            var usedUrls = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var urlLookup = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var fileLookup = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            var productLocation = Path.Combine(ObteLioConfig.SdkDocsPath, lookupKey.Product, lookupKey.Version);
            if (!Directory.Exists(productLocation))
                return null;

            var xDoc = LoadDocument("index.xml", productLocation, lookupKey.Product, lookupKey.Version);
            var index = xDoc.Element("Index");

            foreach (var namespaceElement in index.Elements("Namespace"))
            {
                var @namespace = (string)namespaceElement.Attribute("Name");
                var fileName = (string)namespaceElement.Attribute("Url");
                var url = GetUrl(@namespace);
                urlLookup.Add(fileName, usedUrls.Add(url) ? url : fileName);

                foreach (var typeElement in namespaceElement.Elements("Type"))
                {
                    var type = (string)typeElement.Attribute("Name");
                    fileName = (string)typeElement.Attribute("Url");
                    url = GetUrl(@namespace, type);
                    urlLookup.Add(fileName, usedUrls.Add(url) ? url : fileName);

                    foreach (var memberElement in typeElement.Elements())
                    {
                        var member = (string)memberElement.Attribute("Name");
                        fileName = (string)memberElement.Attribute("Url");
                        url = GetUrl(@namespace, type, member);
                        urlLookup.Add(fileName, usedUrls.Add(url) ? url : fileName);
                    }
                }
            }

            // Inverts the map, and throws when two files end up with the same URL, for example
            // when one file's name equals another file's friendly URL.
            foreach (var pair in urlLookup)
            {
                if (fileLookup.ContainsKey(pair.Value))
                    throw new InvalidOperationException(
                        pair.Value
                        + " has already been added as a url-lookup for " + fileLookup[pair.Value]
                        + "; cannot add it for " + pair.Key + "."
                    );

                fileLookup.Add(pair.Value, pair.Key);
            }

            return new LookupData(urlLookup, fileLookup);
        }

        private static Version TryParseVersion(string s)
        {
            if (!Version.TryParse(s, out var v))
                return null;

            return v;
        }

        /// <summary>
        /// Both maps are read-only after construction and compare keys ignoring case; a miss
        /// returns null.
        /// </summary>
        private sealed class LookupData
        {
            private readonly Dictionary<string, string> urlLookup;
            private readonly Dictionary<string, string> fileLookup;

            public LookupData(
                Dictionary<string, string> urlLookup,
                Dictionary<string, string> fileLookup
            )
            {
                this.urlLookup = urlLookup;
                this.fileLookup = fileLookup;
            }

            public string FindUrl(string fileName) => this.urlLookup.GetValueOrDefault(fileName);
            public string FindFileName(string url) => this.fileLookup.GetValueOrDefault(url);
        }

        /// <summary>
        /// Equality between product and version ignores case, and both strings are interned.
        /// </summary>
        private sealed class DocumentationKey : IEquatable<DocumentationKey>
        {
            public DocumentationKey(string product, string version)
            {
                this.Product = string.Intern(product);
                this.Version = string.Intern(version);
            }

            public string Product { get; }
            public string Version { get; }

            public bool Equals(DocumentationKey other)
            {
                if (object.ReferenceEquals(this, other))
                    return true;

                return 
                    string.Equals(this.Product, other.Product, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(this.Version, other.Version, StringComparison.OrdinalIgnoreCase);
            }
            public override bool Equals(object obj)
            {
                return this.Equals(obj as DocumentationKey);
            }
            public override int GetHashCode()
            {
                return this.Product.GetHashCode()
                    ^ this.Version.GetHashCode();
            }
        }

        /// <summary>
        /// Holds the path segments after Uri.UnescapeDataString; the version string is also
        /// interned.
        /// </summary>
        private sealed class CodeNavigationLocation
        {
            public CodeNavigationLocation(
                string sdkVersion,
                string @namespace,
                string type,
                string member
            )
            {
                if (sdkVersion != null)
                    this.SdkVersion = string.Intern(Uri.UnescapeDataString(sdkVersion));
                if (@namespace != null)
                    this.Namespace = Uri.UnescapeDataString(@namespace);
                if (type != null)
                    this.Type = Uri.UnescapeDataString(type);
                if (member != null)
                    this.Member = Uri.UnescapeDataString(member);
            }
            public string SdkVersion { get; }
            public string Namespace { get; }
            public string Type { get; }
            public string Member { get; }
        }
    }
}
