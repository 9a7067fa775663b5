/*
 * Provides static helpers for a web site. It reports the assembly version and the commit and
 * branch of the documentation checkout, found once by running git and then cached. It turns
 * Markdown into HTML through two fixed Markdig pipelines, one for public text and one for
 * documentation pages. It loads XML through a private XmlTextReader subclass, which turns entity
 * references into plain text and reads names without namespace processing. It then reads meta tag
 * content from the loaded XDocument or XmlDocument. All shared state is static and read-only: two
 * lazily built values, two pipelines and an entity table.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Privobex.Diagnostics;
using ObteLio.Web.Pages;
using Markdig;

namespace ObteLio.Web
{
    /// <summary>
    /// Groups unrelated static helpers. The nested classes share nothing except that the XDoc and
    /// Xml loaders both build HackyXmlTextReader instances.
    /// </summary>
    public static class IUtil
    {
        /// <summary>
        /// Lazy&lt;T&gt; with its default thread-safety mode runs LoadDocsCommit at most once, on
        /// the first read of DocsGitHubCommit. LoadDocsCommit catches its own exceptions and
        /// returns a fallback, so an "unknown" result is cached for the life of the process and
        /// never retried.
        /// </summary>
        private static readonly Lazy<GitInfo> getDocsCommit = new(LoadDocsCommit);
        /// <summary>
        /// Picks the branch out of git's ref decoration: group 1 captures the run of allowed
        /// characters after the first "origin/". For example, "(HEAD -&gt; main, origin/main)"
        /// yields "main", because the comma and the closing parenthesis are outside the character
        /// class.
        /// </summary>
        private static readonly LazyRegex GitLogRegex = new("origin/(?<1>[a-z0-9-_ ]+)", RegexOptions.Compiled | RegexOptions.ExplicitCapture | RegexOptions.IgnoreCase);

        public static string GetSiteVersionNumber() => typeof(IUtil).Assembly.GetName().Version.ToString(2);

        /// <summary>
        /// Reading this property triggers the one-time git call. Later reads return the same cached
        /// GitInfo instance.
        /// </summary>
        public static GitInfo DocsGitHubCommit => getDocsCommit.Value;

        /// <summary>
        /// Runs git log in the documentation directory and splits its one-line output into a full
        /// hash and a branch name. Any failure along the way ends in the catch block, which gives
        /// GitInfo("unknown", "unknown").
        /// </summary>
        private static GitInfo LoadDocsCommit()
        {
            // The try covers starting the process, reading its streams and parsing, so a missing
            // git executable, a bad working directory or short output all take the same fallback
            // path.
            try
            {
                // Declared outside the using block because the output is parsed only after the
                // process object has been disposed.
                string output, commitHash;

                // Stdout and stderr are redirected so both can be read here, which requires
                // UseShellExecute to be false. The format "%H %d" prints the full commit hash, a
                // space and the ref decoration, for example a 40-character hash followed by "
                // (HEAD -> main, origin/main)".
                using (var proc = Process.Start(
                    new ProcessStartInfo
                    {
                        FileName = AH.CoalesceString(ObteLioConfig.GitPath, "git.exe"),
                        WorkingDirectory = ObteLioConfig.DocumentationPath,
                        Arguments = "log -1 --format=\"%H %d\"",
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true
                    }
                    )
                )
                {
                    proc.Start();
                    // Reads until git closes stdout. With "-1" the output is a single commit line.
                    output = proc.StandardOutput.ReadToEnd();
                    // Any text git writes to stderr, including warnings on an otherwise successful
                    // run, becomes an InvalidOperationException. The catch below then turns it
                    // into the "unknown" pair.
                    string errors = proc.StandardError.ReadToEnd();
                    if (!string.IsNullOrWhiteSpace(errors)) throw new InvalidOperationException(errors);
                    // The exit code is not read. Success is judged only from stderr and from
                    // parsing stdout below.
                    proc.WaitForExit();
                }

                // %H is the full hash, 40 hex characters for a SHA-1 repository, and it starts the
                // output. If the output is shorter than 40 characters, for example when it is
                // empty, Substring throws and the catch block returns "unknown".
                commitHash = output.Substring(0, 40);
                // If no "origin/" ref appears in the decoration, for example on a detached
                // checkout with no remote branch at that commit, the match fails and
                // Groups[1].Value is an empty string. The branch is then empty rather than
                // "unknown".
                string branch = GitLogRegex.Match(output).Groups[1].Value;

                return new GitInfo(branch, commitHash);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, at debug level. The stack trace is
                // dropped.
                Logger.Debug("Error determining git commit ID and branch: " + ex.Message);
                // Both parts use the same placeholder so callers get a GitInfo whatever went
                // wrong.
                return new GitInfo("unknown", "unknown");
            }
        }

        /// <summary>
        /// Passes the request straight to _404Page.Process404Request. Nothing is done here before
        /// or after.
        /// </summary>
        public static void Process404NotFound(HttpContext context) => _404Page.Process404Request(context);

        /// <summary>
        /// String helpers for file names. They work on the text only and never touch the file
        /// system.
        /// </summary>
        public static class Files
        {
            /// <summary>
            /// Given a path that has a dot, returns everything but the final dot and everything after it, i.e. 'something.txt' gets 'something'
            /// </summary>
            public static string ReturnEverythingExceptWhatsAfterTheLastDot(string fileName)
            {
                // LastIndexOf finds the dot nearest the end, so only the final extension is
                // removed: "archive.tar.gz" gives "archive.tar". A null argument throws
                // NullReferenceException here.
                int dotPosition = fileName.LastIndexOf('.');
                // A name with no dot, such as "README", comes back unchanged.
                if (dotPosition == -1)
                    return fileName;

                // The dot itself is excluded. A name that starts with its only dot, such as
                // ".gitignore", becomes an empty string. A dot in a directory part also counts:
                // "dir.v2/file" gives "dir".
                return fileName.Substring(0, dotPosition);
            }
        }

        /// <summary>
        /// Holds the two Markdig pipelines. Each pipeline is built once and reused for every
        /// conversion.
        /// </summary>
        public static class Markdown
        {
            /// <summary>
            /// Pipeline for public text. DisableHtml stops raw HTML in the input from being passed
            /// through as markup. Single line breaks render as &lt;br /&gt;, and links get
            /// rel="nofollow".
            /// </summary>
            private static readonly global::Markdig.MarkdownPipeline PublicPipeline = new global::Markdig.MarkdownPipelineBuilder().DisableHtml().UseSoftlineBreakAsHardlineBreak().UseNoFollowLinks().Build();
            /// <summary>
            /// Pipeline for documentation pages. It enables Markdig's advanced extensions and hard
            /// line breaks, and parses YAML front matter into a block that ConvertDocumentation
            /// reads for its head elements.
            /// </summary>
            private static readonly global::Markdig.MarkdownPipeline DocumentationPipeline = new global::Markdig.MarkdownPipelineBuilder().UseAdvancedExtensions().UseSoftlineBreakAsHardlineBreak().UseYamlFrontMatter().Build();

            /// <summary>
            /// A null input is treated as empty, so the result is an empty string rather than an
            /// exception.
            /// </summary>
            public static string ConvertPublic(string input) => global::Markdig.Markdown.ToHtml(input ?? string.Empty, PublicPipeline);

            /// <summary>
            /// Returns a documentation page as one XHTML document: the front matter's "title" key
            /// becomes the title, its other "key: value" lines meta tags, and the Markdown the body.
            /// </summary>
            public static string ConvertDocumentation(string input)
            {
                // Parses once into a MarkdownDocument, which is used twice: its front matter block
                // is read for the head, and the same document is then rendered for the body.
                var document = global::Markdig.Markdown.Parse(input ?? string.Empty, DocumentationPipeline);
                // Built as an XElement so that titles and attribute values are escaped when the
                // element is turned into a string.
                var head = new XElement("head");
                // Only the first front matter block is used. Without one, frontMatter is null and
                // the loop below runs over an empty array, giving an empty <head/>.
                var frontMatter = document.OfType<global::Markdig.Extensions.Yaml.YamlFrontMatterBlock>().FirstOrDefault();
                // Front matter is handled as simple "key: value" lines, not parsed as YAML, so
                // nested structures or lists become meta tags with whatever text follows the first
                // colon. Splitting on '\n' leaves any '\r' at the end of a line, which the Trim
                // below removes.
                foreach (var line in frontMatter?.Lines.ToString().Split('\n') ?? new string[0])
                {
                    int colon = line.IndexOf(':');
                    // A line with no colon, or one that starts with a colon, has no usable key and
                    // is skipped.
                    if (colon <= 0)
                        continue;

                    // Keys keep their case, so only the exact lowercase key "title" becomes a
                    // <title> element.
                    var key = line.Substring(0, colon).Trim();
                    // Trim removes whitespace first. Trim('"', '\'') then removes every leading
                    // and trailing quote of either kind: the line title: "Getting Started" yields
                    // the value Getting Started.
                    var value = line.Substring(colon + 1).Trim().Trim('"', '\'');
                    // For example, "title: Intro" adds <title>Intro</title>, and "tags: a, b" adds
                    // <meta name="tags" content="a, b" />. A repeated title key adds a second
                    // <title> element.
                    head.Add(key == "title" ? new XElement("title", value) : new XElement("meta", new XAttribute("name", key), new XAttribute("content", value)));
                }

                // The head is written through XElement.ToString and the body through the
                // documentation pipeline, all wrapped in one html element. The body text is placed
                // between the literal tags without further escaping.
                return "<html>" + head + "<body>" + global::Markdig.Markdown.ToHtml(document, DocumentationPipeline) + "</body></html>";
            }
        }

        /// <summary>
        /// An XmlTextReader that reads names without namespace processing, skips external
        /// resolution, and turns entity reference nodes into text nodes using entDic. The loaders
        /// in XDoc and Xml consume it, so documents with HTML-style named entities and unbound
        /// prefixes can still be loaded.
        /// </summary>
        private class HackyXmlTextReader : XmlTextReader
        {
            /// <summary>
            /// Maps entity names to replacement text and is read only by DoRead. Lookups use the
            /// default comparer and are case-sensitive, so "Aacute" and "aacute" are separate
            /// entries. In a collection initializer with indexers, a name that is assigned twice
            /// keeps its last value and no exception is thrown.
            /// </summary>
            private static readonly Dictionary<string, string> entDic = new Dictionary<string, string>
            {
                ["Aacute"] = "Á", ["Aacute"] = "Á", ["aacute"] = "á", ["aacute"] = "á", ["Abreve"] = "Ă", ["abreve"] = "ă", ["ac"] = "∾", ["acd"] = "∿", ["acE"] = "∾", ["Acirc"] = "Â", ["Acirc"] = "Â", ["acirc"] = "â", ["acirc"] = "â", ["acute"] = "´", ["acute"] = "´", ["Acy"] = "А", ["acy"] = "а", ["AElig"] = "Æ", ["AElig"] = "Æ", ["aelig"] = "æ", ["aelig"] = "æ", ["af"] = "\u2061", ["Afr"] = "\uD835", ["afr"] = "\uD835", ["Agrave"] = "À", ["Agrave"] = "À", ["agrave"] = "à", ["agrave"] = "à",
                ["alefsym"] = "ℵ", ["aleph"] = "ℵ", ["Alpha"] = "Α", ["alpha"] = "α", ["Amacr"] = "Ā", ["amacr"] = "ā", ["amalg"] = "⨿", ["AMP"] = "&", ["AMP"] = "&", ["amp"] = "&", ["amp"] = "&", ["And"] = "⩓", ["and"] = "∧", ["andand"] = "⩕", ["andd"] = "⩜", ["andslope"] = "⩘", ["andv"] = "⩚", ["ang"] = "∠", ["ange"] = "⦤",
                ["angle"] = "∠", ["angmsd"] = "∡", ["angmsdaa"] = "⦨", ["angmsdab"] = "⦩", ["angmsdac"] = "⦪", ["angmsdad"] = "⦫", ["angmsdae"] = "⦬", ["angmsdaf"] = "⦭", ["angmsdag"] = "⦮", ["angmsdah"] = "⦯", ["angrt"] = "∟", ["angrtvb"] = "⊾", ["angrtvbd"] = "⦝", ["angsph"] = "∢", ["angst"] = "Å", ["angzarr"] = "⍼", ["Aogon"] = "Ą",
                ["aogon"] = "ą", ["Aopf"] = "\uD835", ["aopf"] = "\uD835", ["ap"] = "≈", ["apacir"] = "⩯", ["apE"] = "⩰", ["ape"] = "≊", ["apid"] = "≋", ["apos"] = "'", ["ApplyFunction"] = "\u2061", ["approx"] = "≈", ["approxeq"] = "≊", ["Aring"] = "Å", ["Aring"] = "Å", ["aring"] = "å", ["aring"] = "å", ["Ascr"] = "\uD835", ["ascr"] = "\uD835",
                ["Assign"] = "≔", ["ast"] = "*", ["asymp"] = "≈", ["asympeq"] = "≍", ["Atilde"] = "Ã", ["Atilde"] = "Ã", ["atilde"] = "ã", ["atilde"] = "ã", ["Auml"] = "Ä", ["Auml"] = "Ä", ["auml"] = "ä", ["auml"] = "ä", ["awconint"] = "∳", ["awint"] = "⨑", ["backcong"] = "≌", ["backepsilon"] = "϶", ["backprime"] = "‵", ["backsim"] = "∽", ["backsimeq"] = "⋍", ["Backslash"] = "∖",
                ["Barv"] = "⫧", ["barvee"] = "⊽", ["Barwed"] = "⌆", ["barwed"] = "⌅", ["barwedge"] = "⌅", ["bbrk"] = "⎵", ["bbrktbrk"] = "⎶", ["bcong"] = "≌", ["Bcy"] = "Б", ["bcy"] = "б", ["bdquo"] = "„", ["becaus"] = "∵", ["Because"] = "∵", ["because"] = "∵", ["bemptyv"] = "⦰", ["bepsi"] = "϶", ["bernou"] = "ℬ", ["Bernoullis"] = "ℬ", ["Beta"] = "Β",
                ["beta"] = "β", ["beth"] = "ℶ", ["between"] = "≬", ["Bfr"] = "\uD835", ["bfr"] = "\uD835", ["bigcap"] = "⋂", ["bigcirc"] = "◯", ["bigcup"] = "⋃", ["bigodot"] = "⨀", ["bigoplus"] = "⨁", ["bigotimes"] = "⨂", ["bigsqcup"] = "⨆", ["bigstar"] = "★", ["bigtriangledown"] = "▽", ["bigtriangleup"] = "△", ["biguplus"] = "⨄", ["bigvee"] = "⋁", ["bigwedge"] = "⋀", ["bkarow"] = "⤍",
                ["blacklozenge"] = "⧫", ["blacksquare"] = "▪", ["blacktriangle"] = "▴", ["blacktriangledown"] = "▾", ["blacktriangleleft"] = "◂", ["blacktriangleright"] = "▸", ["blank"] = "␣", ["blk12"] = "▒", ["blk14"] = "░", ["blk34"] = "▓", ["block"] = "█", ["bne"] = "=", ["bnequiv"] = "≡", ["bNot"] = "⫭", ["bnot"] = "⌐", ["Bopf"] = "\uD835", ["bopf"] = "\uD835", ["bot"] = "⊥", ["bottom"] = "⊥", ["bowtie"] = "⋈",
                ["boxbox"] = "⧉", ["boxDL"] = "╗", ["boxDl"] = "╖", ["boxdL"] = "╕", ["boxdl"] = "┐", ["boxDR"] = "╔", ["boxDr"] = "╓", ["boxdR"] = "╒", ["boxdr"] = "┌", ["boxH"] = "═", ["boxh"] = "─", ["boxHD"] = "╦", ["boxHd"] = "╤", ["boxhD"] = "╥", ["boxhd"] = "┬", ["boxHU"] = "╩", ["boxHu"] = "╧", ["boxhU"] = "╨", ["boxhu"] = "┴", ["boxminus"] = "⊟", ["boxplus"] = "⊞", ["boxtimes"] = "⊠", ["boxUL"] = "╝",
                ["boxUl"] = "╜", ["boxuL"] = "╛", ["boxul"] = "┘", ["boxUR"] = "╚", ["boxUr"] = "╙", ["boxuR"] = "╘", ["boxur"] = "└", ["boxV"] = "║", ["boxv"] = "│", ["boxVH"] = "╬", ["boxVh"] = "╫", ["boxvH"] = "╪", ["boxvh"] = "┼", ["boxVL"] = "╣", ["boxVl"] = "╢", ["boxvL"] = "╡", ["boxvl"] = "┤", ["boxVR"] = "╠", ["boxVr"] = "╟", ["boxvR"] = "╞", ["boxvr"] = "├", ["bprime"] = "‵", ["Breve"] = "˘", ["breve"] = "˘",
                ["brvbar"] = "¦", ["brvbar"] = "¦", ["Bscr"] = "ℬ", ["bscr"] = "\uD835", ["bsemi"] = "⁏", ["bsim"] = "∽", ["bsime"] = "⋍", ["bsol"] = "\\", ["bsolb"] = "⧅", ["bsolhsub"] = "⟈", ["bull"] = "•", ["bullet"] = "•", ["bump"] = "≎", ["bumpE"] = "⪮", ["bumpe"] = "≏", ["Bumpeq"] = "≎", ["bumpeq"] = "≏", ["Cacute"] = "Ć", ["cacute"] = "ć", ["Cap"] = "⋒",
                ["cap"] = "∩", ["capand"] = "⩄", ["capbrcup"] = "⩉", ["capcap"] = "⩋", ["capcup"] = "⩇", ["capdot"] = "⩀", ["CapitalDifferentialD"] = "ⅅ", ["caps"] = "∩", ["caret"] = "⁁", ["caron"] = "ˇ", ["Cayleys"] = "ℭ", ["ccaps"] = "⩍", ["Ccaron"] = "Č", ["ccaron"] = "č", ["Ccedil"] = "Ç", ["Ccedil"] = "Ç", ["ccedil"] = "ç", ["ccedil"] = "ç", ["Ccirc"] = "Ĉ", ["ccirc"] = "ĉ", ["Cconint"] = "∰",
                ["ccups"] = "⩌", ["ccupssm"] = "⩐", ["Cdot"] = "Ċ", ["cdot"] = "ċ", ["cedil"] = "¸", ["cedil"] = "¸", ["Cedilla"] = "¸", ["cemptyv"] = "⦲", ["cent"] = "¢", ["cent"] = "¢", ["CenterDot"] = "·", ["centerdot"] = "·", ["Cfr"] = "ℭ", ["cfr"] = "\uD835", ["CHcy"] = "Ч", ["chcy"] = "ч", ["check"] = "✓", ["checkmark"] = "✓", ["Chi"] = "Χ",
                ["chi"] = "χ", ["cir"] = "○", ["circ"] = "ˆ", ["circeq"] = "≗", ["circlearrowleft"] = "↺", ["circlearrowright"] = "↻", ["circledast"] = "⊛", ["circledcirc"] = "⊚", ["circleddash"] = "⊝", ["CircleDot"] = "⊙", ["circledR"] = "®", ["circledS"] = "Ⓢ", ["CircleMinus"] = "⊖", ["CirclePlus"] = "⊕", ["CircleTimes"] = "⊗", ["cirE"] = "⧃", ["cire"] = "≗", ["cirfnint"] = "⨐", ["cirmid"] = "⫯",
                ["cirscir"] = "⧂", ["ClockwiseContourIntegral"] = "∲", ["CloseCurlyDoubleQuote"] = "”", ["CloseCurlyQuote"] = "’", ["clubs"] = "♣", ["clubsuit"] = "♣", ["Colon"] = "∷", ["colon"] = ":", ["Colone"] = "⩴", ["colone"] = "≔", ["coloneq"] = "≔", ["comma"] = ",", ["commat"] = "@", ["comp"] = "∁", ["compfn"] = "∘", ["complement"] = "∁", ["complexes"] = "ℂ", ["cong"] = "≅", ["congdot"] = "⩭",
                ["Congruent"] = "≡", ["Conint"] = "∯", ["conint"] = "∮", ["ContourIntegral"] = "∮", ["Copf"] = "ℂ", ["copf"] = "\uD835", ["coprod"] = "∐", ["Coproduct"] = "∐", ["COPY"] = "©", ["COPY"] = "©", ["copy"] = "©", ["copy"] = "©", ["copysr"] = "℗", ["CounterClockwiseContourIntegral"] = "∳", ["crarr"] = "↵", ["Cross"] = "⨯", ["cross"] = "✗", ["Cscr"] = "\uD835", ["cscr"] = "\uD835", ["csub"] = "⫏",
                ["csube"] = "⫑", ["csup"] = "⫐", ["csupe"] = "⫒", ["ctdot"] = "⋯", ["cudarrl"] = "⤸", ["cudarrr"] = "⤵", ["cuepr"] = "⋞", ["cuesc"] = "⋟", ["cularr"] = "↶", ["cularrp"] = "⤽", ["Cup"] = "⋓", ["cup"] = "∪", ["cupbrcap"] = "⩈", ["CupCap"] = "≍", ["cupcap"] = "⩆", ["cupcup"] = "⩊", ["cupdot"] = "⊍", ["cupor"] = "⩅", ["cups"] = "∪", ["curarr"] = "↷", ["curarrm"] = "⤼",
                ["curlyeqprec"] = "⋞", ["curlyeqsucc"] = "⋟", ["curlyvee"] = "⋎", ["curlywedge"] = "⋏", ["curren"] = "¤", ["curren"] = "¤", ["curvearrowleft"] = "↶", ["curvearrowright"] = "↷", ["cuvee"] = "⋎", ["cuwed"] = "⋏", ["cwconint"] = "∲", ["cwint"] = "∱", ["cylcty"] = "⌭", ["Dagger"] = "‡", ["dagger"] = "†", ["daleth"] = "ℸ", ["Darr"] = "↡", ["dArr"] = "⇓", ["darr"] = "↓", ["dash"] = "‐",
                ["Dashv"] = "⫤", ["dashv"] = "⊣", ["dbkarow"] = "⤏", ["dblac"] = "˝", ["Dcaron"] = "Ď", ["dcaron"] = "ď", ["Dcy"] = "Д", ["dcy"] = "д", ["DD"] = "ⅅ", ["dd"] = "ⅆ", ["ddagger"] = "‡", ["ddarr"] = "⇊", ["DDotrahd"] = "⤑", ["ddotseq"] = "⩷", ["deg"] = "°", ["deg"] = "°", ["Del"] = "∇", ["Delta"] = "Δ", ["delta"] = "δ", ["demptyv"] = "⦱",
                ["dfisht"] = "⥿", ["Dfr"] = "\uD835", ["dfr"] = "\uD835", ["dHar"] = "⥥", ["dharl"] = "⇃", ["dharr"] = "⇂", ["DiacriticalAcute"] = "´", ["DiacriticalDot"] = "˙", ["DiacriticalDoubleAcute"] = "˝", ["DiacriticalGrave"] = "`", ["DiacriticalTilde"] = "˜", ["diam"] = "⋄", ["Diamond"] = "⋄", ["diamond"] = "⋄", ["diamondsuit"] = "♦", ["diams"] = "♦", ["die"] = "¨", ["DifferentialD"] = "ⅆ",
                ["digamma"] = "ϝ", ["disin"] = "⋲", ["div"] = "÷", ["divide"] = "÷", ["divide"] = "÷", ["divideontimes"] = "⋇", ["divonx"] = "⋇", ["DJcy"] = "Ђ", ["djcy"] = "ђ", ["dlcorn"] = "⌞", ["dlcrop"] = "⌍", ["dollar"] = "$", ["Dopf"] = "\uD835", ["dopf"] = "\uD835", ["Dot"] = "¨", ["dot"] = "˙", ["DotDot"] = "⃜", ["doteq"] = "≐", ["doteqdot"] = "≑",
                ["DotEqual"] = "≐", ["dotminus"] = "∸", ["dotplus"] = "∔", ["dotsquare"] = "⊡", ["doublebarwedge"] = "⌆", ["DoubleContourIntegral"] = "∯", ["DoubleDot"] = "¨", ["DoubleDownArrow"] = "⇓", ["DoubleLeftArrow"] = "⇐", ["DoubleLeftRightArrow"] = "⇔", ["DoubleLeftTee"] = "⫤", ["DoubleLongLeftArrow"] = "⟸", ["DoubleLongLeftRightArrow"] = "⟺", ["DoubleLongRightArrow"] = "⟹",
                ["DoubleRightArrow"] = "⇒", ["DoubleRightTee"] = "⊨", ["DoubleUpArrow"] = "⇑", ["DoubleUpDownArrow"] = "⇕", ["DoubleVerticalBar"] = "∥", ["DownArrow"] = "↓", ["Downarrow"] = "⇓", ["downarrow"] = "↓", ["DownArrowBar"] = "⤓", ["DownArrowUpArrow"] = "⇵", ["DownBreve"] = "̑", ["downdownarrows"] = "⇊", ["downharpoonleft"] = "⇃", ["downharpoonright"] = "⇂",
                ["DownLeftRightVector"] = "⥐", ["DownLeftTeeVector"] = "⥞", ["DownLeftVector"] = "↽", ["DownLeftVectorBar"] = "⥖", ["DownRightTeeVector"] = "⥟", ["DownRightVector"] = "⇁", ["DownRightVectorBar"] = "⥗", ["DownTee"] = "⊤", ["DownTeeArrow"] = "↧", ["drbkarow"] = "⤐", ["drcorn"] = "⌟", ["drcrop"] = "⌌", ["Dscr"] = "\uD835", ["dscr"] = "\uD835", ["DScy"] = "Ѕ", ["dscy"] = "ѕ", ["dsol"] = "⧶",
                ["Dstrok"] = "Đ", ["dstrok"] = "đ", ["dtdot"] = "⋱", ["dtri"] = "▿", ["dtrif"] = "▾", ["duarr"] = "⇵", ["duhar"] = "⥯", ["dwangle"] = "⦦", ["DZcy"] = "Џ", ["dzcy"] = "џ", ["dzigrarr"] = "⟿", ["Eacute"] = "É", ["Eacute"] = "É", ["eacute"] = "é", ["eacute"] = "é", ["easter"] = "⩮", ["Ecaron"] = "Ě", ["ecaron"] = "ě", ["ecir"] = "≖", ["Ecirc"] = "Ê",
                ["Ecirc"] = "Ê", ["ecirc"] = "ê", ["ecirc"] = "ê", ["ecolon"] = "≕", ["Ecy"] = "Э", ["ecy"] = "э", ["eDDot"] = "⩷", ["Edot"] = "Ė", ["eDot"] = "≑", ["edot"] = "ė", ["ee"] = "ⅇ", ["efDot"] = "≒", ["Efr"] = "\uD835", ["efr"] = "\uD835", ["eg"] = "⪚", ["Egrave"] = "È", ["Egrave"] = "È", ["egrave"] = "è", ["egrave"] = "è", ["egs"] = "⪖",
                ["egsdot"] = "⪘", ["el"] = "⪙", ["Element"] = "∈", ["elinters"] = "⏧", ["ell"] = "ℓ", ["els"] = "⪕", ["elsdot"] = "⪗", ["Emacr"] = "Ē", ["emacr"] = "ē", ["empty"] = "∅", ["emptyset"] = "∅", ["EmptySmallSquare"] = "◻", ["emptyv"] = "∅", ["EmptyVerySmallSquare"] = "▫", ["emsp"] = "\u2003", ["emsp13"] = "\u2004", ["emsp14"] = "\u2005", ["ENG"] = "Ŋ", ["eng"] = "ŋ", ["ensp"] = "\u2002",
                ["Eogon"] = "Ę", ["eogon"] = "ę", ["Eopf"] = "\uD835", ["eopf"] = "\uD835", ["epar"] = "⋕", ["eparsl"] = "⧣", ["eplus"] = "⩱", ["epsi"] = "ε", ["Epsilon"] = "Ε", ["epsilon"] = "ε", ["epsiv"] = "ϵ", ["eqcirc"] = "≖", ["eqcolon"] = "≕", ["eqsim"] = "≂", ["eqslantgtr"] = "⪖", ["eqslantless"] = "⪕", ["Equal"] = "⩵", ["equals"] = "=",
                ["EqualTilde"] = "≂", ["equest"] = "≟", ["Equilibrium"] = "⇌", ["equiv"] = "≡", ["equivDD"] = "⩸", ["eqvparsl"] = "⧥", ["erarr"] = "⥱", ["erDot"] = "≓", ["Escr"] = "ℰ", ["escr"] = "ℯ", ["esdot"] = "≐", ["Esim"] = "⩳", ["esim"] = "≂", ["Eta"] = "Η", ["eta"] = "η", ["ETH"] = "Ð", ["ETH"] = "Ð", ["eth"] = "ð", ["eth"] = "ð", ["Euml"] = "Ë",
                ["Euml"] = "Ë", ["euml"] = "ë", ["euml"] = "ë", ["euro"] = "€", ["excl"] = "!", ["exist"] = "∃", ["Exists"] = "∃", ["expectation"] = "ℰ", ["ExponentialE"] = "ⅇ", ["exponentiale"] = "ⅇ", ["fallingdotseq"] = "≒", ["Fcy"] = "Ф", ["fcy"] = "ф", ["female"] = "♀", ["ffilig"] = "ﬃ", ["fflig"] = "ﬀ", ["ffllig"] = "ﬄ", ["Ffr"] = "\uD835", ["ffr"] = "\uD835", ["filig"] = "ﬁ",
                ["FilledSmallSquare"] = "◼", ["FilledVerySmallSquare"] = "▪", ["fjlig"] = "f", ["flat"] = "♭", ["fllig"] = "ﬂ", ["fltns"] = "▱", ["fnof"] = "ƒ", ["Fopf"] = "\uD835", ["fopf"] = "\uD835", ["ForAll"] = "∀", ["forall"] = "∀", ["fork"] = "⋔", ["forkv"] = "⫙", ["Fouriertrf"] = "ℱ", ["fpartint"] = "⨍", ["frac12"] = "½", ["frac12"] = "½", ["frac13"] = "⅓", ["frac14"] = "¼",
                ["frac14"] = "¼", ["frac15"] = "⅕", ["frac16"] = "⅙", ["frac18"] = "⅛", ["frac23"] = "⅔", ["frac25"] = "⅖", ["frac34"] = "¾", ["frac34"] = "¾", ["frac35"] = "⅗", ["frac38"] = "⅜", ["frac45"] = "⅘", ["frac56"] = "⅚", ["frac58"] = "⅝", ["frac78"] = "⅞", ["frasl"] = "⁄", ["frown"] = "⌢", ["Fscr"] = "ℱ", ["fscr"] = "\uD835", ["gacute"] = "ǵ",
                ["Gamma"] = "Γ", ["gamma"] = "γ", ["Gammad"] = "Ϝ", ["gammad"] = "ϝ", ["gap"] = "⪆", ["Gbreve"] = "Ğ", ["gbreve"] = "ğ", ["Gcedil"] = "Ģ", ["Gcirc"] = "Ĝ", ["gcirc"] = "ĝ", ["Gcy"] = "Г", ["gcy"] = "г", ["Gdot"] = "Ġ", ["gdot"] = "ġ", ["gE"] = "≧", ["ge"] = "≥", ["gEl"] = "⪌", ["gel"] = "⋛", ["geq"] = "≥", ["geqq"] = "≧",
                ["geqslant"] = "⩾", ["ges"] = "⩾", ["gescc"] = "⪩", ["gesdot"] = "⪀", ["gesdoto"] = "⪂", ["gesdotol"] = "⪄", ["gesl"] = "⋛", ["gesles"] = "⪔", ["Gfr"] = "\uD835", ["gfr"] = "\uD835", ["Gg"] = "⋙", ["gg"] = "≫", ["ggg"] = "⋙", ["gimel"] = "ℷ", ["GJcy"] = "Ѓ", ["gjcy"] = "ѓ", ["gl"] = "≷", ["gla"] = "⪥", ["glE"] = "⪒", ["glj"] = "⪤", ["gnap"] = "⪊",
                ["gnapprox"] = "⪊", ["gnE"] = "≩", ["gne"] = "⪈", ["gneq"] = "⪈", ["gneqq"] = "≩", ["gnsim"] = "⋧", ["Gopf"] = "\uD835", ["gopf"] = "\uD835", ["grave"] = "`", ["GreaterEqual"] = "≥", ["GreaterEqualLess"] = "⋛", ["GreaterFullEqual"] = "≧", ["GreaterGreater"] = "⪢", ["GreaterLess"] = "≷", ["GreaterSlantEqual"] = "⩾", ["GreaterTilde"] = "≳",
                ["Gscr"] = "\uD835", ["gscr"] = "ℊ", ["gsim"] = "≳", ["gsime"] = "⪎", ["gsiml"] = "⪐", ["GT"] = ">", ["GT"] = ">", ["Gt"] = "≫", ["gt"] = ">", ["gt"] = ">", ["gtcc"] = "⪧", ["gtcir"] = "⩺", ["gtdot"] = "⋗", ["gtlPar"] = "⦕", ["gtquest"] = "⩼", ["gtrapprox"] = "⪆", ["gtrarr"] = "⥸", ["gtrdot"] = "⋗", ["gtreqless"] = "⋛",
                ["gtreqqless"] = "⪌", ["gtrless"] = "≷", ["gtrsim"] = "≳", ["gvertneqq"] = "≩", ["gvnE"] = "≩", ["Hacek"] = "ˇ", ["hairsp"] = "\u200A", ["half"] = "½", ["hamilt"] = "ℋ", ["HARDcy"] = "Ъ", ["hardcy"] = "ъ", ["hArr"] = "⇔", ["harr"] = "↔", ["harrcir"] = "⥈", ["harrw"] = "↭", ["Hat"] = "^", ["hbar"] = "ℏ", ["Hcirc"] = "Ĥ", ["hcirc"] = "ĥ",
                ["hearts"] = "♥", ["heartsuit"] = "♥", ["hellip"] = "…", ["hercon"] = "⊹", ["Hfr"] = "ℌ", ["hfr"] = "\uD835", ["HilbertSpace"] = "ℋ", ["hksearow"] = "⤥", ["hkswarow"] = "⤦", ["hoarr"] = "⇿", ["homtht"] = "∻", ["hookleftarrow"] = "↩", ["hookrightarrow"] = "↪", ["Hopf"] = "ℍ", ["hopf"] = "\uD835", ["horbar"] = "―", ["HorizontalLine"] = "─", ["Hscr"] = "ℋ",
                ["hscr"] = "\uD835", ["hslash"] = "ℏ", ["Hstrok"] = "Ħ", ["hstrok"] = "ħ", ["HumpDownHump"] = "≎", ["HumpEqual"] = "≏", ["hybull"] = "⁃", ["hyphen"] = "‐", ["Iacute"] = "Í", ["Iacute"] = "Í", ["iacute"] = "í", ["iacute"] = "í", ["ic"] = "\u2063", ["Icirc"] = "Î", ["Icirc"] = "Î", ["icirc"] = "î", ["icirc"] = "î", ["Icy"] = "И", ["icy"] = "и", ["Idot"] = "İ",
                ["IEcy"] = "Е", ["iecy"] = "е", ["iexcl"] = "¡", ["iexcl"] = "¡", ["iff"] = "⇔", ["Ifr"] = "ℑ", ["ifr"] = "\uD835", ["Igrave"] = "Ì", ["Igrave"] = "Ì", ["igrave"] = "ì", ["igrave"] = "ì", ["ii"] = "ⅈ", ["iiiint"] = "⨌", ["iiint"] = "∭", ["iinfin"] = "⧜", ["iiota"] = "℩", ["IJlig"] = "Ĳ", ["ijlig"] = "ĳ", ["Im"] = "ℑ", ["Imacr"] = "Ī", ["imacr"] = "ī", ["image"] = "ℑ",
                ["ImaginaryI"] = "ⅈ", ["imagline"] = "ℐ", ["imagpart"] = "ℑ", ["imath"] = "ı", ["imof"] = "⊷", ["imped"] = "Ƶ", ["Implies"] = "⇒", ["in"] = "∈", ["incare"] = "℅", ["infin"] = "∞", ["infintie"] = "⧝", ["inodot"] = "ı", ["Int"] = "∬", ["int"] = "∫", ["intcal"] = "⊺", ["integers"] = "ℤ", ["Integral"] = "∫", ["intercal"] = "⊺", ["Intersection"] = "⋂",
                ["intlarhk"] = "⨗", ["intprod"] = "⨼", ["InvisibleComma"] = "\u2063", ["InvisibleTimes"] = "\u2062", ["IOcy"] = "Ё", ["iocy"] = "ё", ["Iogon"] = "Į", ["iogon"] = "į", ["Iopf"] = "\uD835", ["iopf"] = "\uD835", ["Iota"] = "Ι", ["iota"] = "ι", ["iprod"] = "⨼", ["iquest"] = "¿", ["iquest"] = "¿", ["Iscr"] = "ℐ", ["iscr"] = "\uD835", ["isin"] = "∈", ["isindot"] = "⋵",
                ["isinE"] = "⋹", ["isins"] = "⋴", ["isinsv"] = "⋳", ["isinv"] = "∈", ["it"] = "\u2062", ["Itilde"] = "Ĩ", ["itilde"] = "ĩ", ["Iukcy"] = "І", ["iukcy"] = "і", ["Iuml"] = "Ï", ["Iuml"] = "Ï", ["iuml"] = "ï", ["iuml"] = "ï", ["Jcirc"] = "Ĵ", ["jcirc"] = "ĵ", ["Jcy"] = "Й", ["jcy"] = "й", ["Jfr"] = "\uD835", ["jfr"] = "\uD835", ["jmath"] = "ȷ", ["Jopf"] = "\uD835", ["jopf"] = "\uD835", ["Jscr"] = "\uD835",
                ["jscr"] = "\uD835", ["Jsercy"] = "Ј", ["jsercy"] = "ј", ["Jukcy"] = "Є", ["jukcy"] = "є", ["Kappa"] = "Κ", ["kappa"] = "κ", ["kappav"] = "ϰ", ["Kcedil"] = "Ķ", ["kcedil"] = "ķ", ["Kcy"] = "К", ["kcy"] = "к", ["Kfr"] = "\uD835", ["kfr"] = "\uD835", ["kgreen"] = "ĸ", ["KHcy"] = "Х", ["khcy"] = "х", ["KJcy"] = "Ќ", ["kjcy"] = "ќ", ["Kopf"] = "\uD835", ["kopf"] = "\uD835", ["Kscr"] = "\uD835", ["kscr"] = "\uD835",
                ["lAarr"] = "⇚", ["Lacute"] = "Ĺ", ["lacute"] = "ĺ", ["laemptyv"] = "⦴", ["lagran"] = "ℒ", ["Lambda"] = "Λ", ["lambda"] = "λ", ["Lang"] = "⟪", ["lang"] = "⟨", ["langd"] = "⦑", ["langle"] = "⟨", ["lap"] = "⪅", ["Laplacetrf"] = "ℒ", ["laquo"] = "«", ["laquo"] = "«", ["Larr"] = "↞", ["lArr"] = "⇐", ["larr"] = "←", ["larrb"] = "⇤", ["larrbfs"] = "⤟", ["larrfs"] = "⤝", ["larrhk"] = "↩",
                ["larrlp"] = "↫", ["larrpl"] = "⤹", ["larrsim"] = "⥳", ["larrtl"] = "↢", ["lat"] = "⪫", ["lAtail"] = "⤛", ["latail"] = "⤙", ["late"] = "⪭", ["lates"] = "⪭", ["lBarr"] = "⤎", ["lbarr"] = "⤌", ["lbbrk"] = "❲", ["lbrace"] = "{", ["lbrack"] = "[", ["lbrke"] = "⦋", ["lbrksld"] = "⦏", ["lbrkslu"] = "⦍", ["Lcaron"] = "Ľ", ["lcaron"] = "ľ", ["Lcedil"] = "Ļ",
                ["lcedil"] = "ļ", ["lceil"] = "⌈", ["lcub"] = "{", ["Lcy"] = "Л", ["lcy"] = "л", ["ldca"] = "⤶", ["ldquo"] = "“", ["ldquor"] = "„", ["ldrdhar"] = "⥧", ["ldrushar"] = "⥋", ["ldsh"] = "↲", ["lE"] = "≦", ["le"] = "≤", ["LeftAngleBracket"] = "⟨", ["LeftArrow"] = "←", ["Leftarrow"] = "⇐", ["leftarrow"] = "←", ["LeftArrowBar"] = "⇤", ["LeftArrowRightArrow"] = "⇆", ["leftarrowtail"] = "↢",
                ["LeftCeiling"] = "⌈", ["LeftDoubleBracket"] = "⟦", ["LeftDownTeeVector"] = "⥡", ["LeftDownVector"] = "⇃", ["LeftDownVectorBar"] = "⥙", ["LeftFloor"] = "⌊", ["leftharpoondown"] = "↽", ["leftharpoonup"] = "↼", ["leftleftarrows"] = "⇇", ["LeftRightArrow"] = "↔", ["Leftrightarrow"] = "⇔", ["leftrightarrow"] = "↔", ["leftrightarrows"] = "⇆", ["leftrightharpoons"] = "⇋",
                ["leftrightsquigarrow"] = "↭", ["LeftRightVector"] = "⥎", ["LeftTee"] = "⊣", ["LeftTeeArrow"] = "↤", ["LeftTeeVector"] = "⥚", ["leftthreetimes"] = "⋋", ["LeftTriangle"] = "⊲", ["LeftTriangleBar"] = "⧏", ["LeftTriangleEqual"] = "⊴", ["LeftUpDownVector"] = "⥑", ["LeftUpTeeVector"] = "⥠", ["LeftUpVector"] = "↿", ["LeftUpVectorBar"] = "⥘", ["LeftVector"] = "↼", ["LeftVectorBar"] = "⥒",
                ["lEg"] = "⪋", ["leg"] = "⋚", ["leq"] = "≤", ["leqq"] = "≦", ["leqslant"] = "⩽", ["les"] = "⩽", ["lescc"] = "⪨", ["lesdot"] = "⩿", ["lesdoto"] = "⪁", ["lesdotor"] = "⪃", ["lesg"] = "⋚", ["lesges"] = "⪓", ["lessapprox"] = "⪅", ["lessdot"] = "⋖", ["lesseqgtr"] = "⋚", ["lesseqqgtr"] = "⪋", ["LessEqualGreater"] = "⋚", ["LessFullEqual"] = "≦", ["LessGreater"] = "≶",
                ["lessgtr"] = "≶", ["LessLess"] = "⪡", ["lesssim"] = "≲", ["LessSlantEqual"] = "⩽", ["LessTilde"] = "≲", ["lfisht"] = "⥼", ["lfloor"] = "⌊", ["Lfr"] = "\uD835", ["lfr"] = "\uD835", ["lg"] = "≶", ["lgE"] = "⪑", ["lHar"] = "⥢", ["lhard"] = "↽", ["lharu"] = "↼", ["lharul"] = "⥪", ["lhblk"] = "▄", ["LJcy"] = "Љ", ["ljcy"] = "љ", ["Ll"] = "⋘", ["ll"] = "≪", ["llarr"] = "⇇",
                ["llcorner"] = "⌞", ["Lleftarrow"] = "⇚", ["llhard"] = "⥫", ["lltri"] = "◺", ["Lmidot"] = "Ŀ", ["lmidot"] = "ŀ", ["lmoust"] = "⎰", ["lmoustache"] = "⎰", ["lnap"] = "⪉", ["lnapprox"] = "⪉", ["lnE"] = "≨", ["lne"] = "⪇", ["lneq"] = "⪇", ["lneqq"] = "≨", ["lnsim"] = "⋦", ["loang"] = "⟬", ["loarr"] = "⇽", ["lobrk"] = "⟦", ["LongLeftArrow"] = "⟵", ["Longleftarrow"] = "⟸",
                ["longleftarrow"] = "⟵", ["LongLeftRightArrow"] = "⟷", ["Longleftrightarrow"] = "⟺", ["longleftrightarrow"] = "⟷", ["longmapsto"] = "⟼", ["LongRightArrow"] = "⟶", ["Longrightarrow"] = "⟹", ["longrightarrow"] = "⟶", ["looparrowleft"] = "↫", ["looparrowright"] = "↬", ["lopar"] = "⦅", ["Lopf"] = "\uD835", ["lopf"] = "\uD835", ["loplus"] = "⨭", ["lotimes"] = "⨴", ["lowast"] = "∗",
                ["lowbar"] = "_", ["LowerLeftArrow"] = "↙", ["LowerRightArrow"] = "↘", ["loz"] = "◊", ["lozenge"] = "◊", ["lozf"] = "⧫", ["lpar"] = "(", ["lparlt"] = "⦓", ["lrarr"] = "⇆", ["lrcorner"] = "⌟", ["lrhar"] = "⇋", ["lrhard"] = "⥭", ["lrm"] = "\u200E", ["lrtri"] = "⊿", ["lsaquo"] = "‹", ["Lscr"] = "ℒ", ["lscr"] = "\uD835", ["Lsh"] = "↰", ["lsh"] = "↰", ["lsim"] = "≲",
                ["lsime"] = "⪍", ["lsimg"] = "⪏", ["lsqb"] = "[", ["lsquo"] = "‘", ["lsquor"] = "‚", ["Lstrok"] = "Ł", ["lstrok"] = "ł", ["LT"] = "<", ["LT"] = "<", ["Lt"] = "≪", ["lt"] = "<", ["lt"] = "<", ["ltcc"] = "⪦", ["ltcir"] = "⩹", ["ltdot"] = "⋖", ["lthree"] = "⋋", ["ltimes"] = "⋉", ["ltlarr"] = "⥶", ["ltquest"] = "⩻", ["ltri"] = "◃", ["ltrie"] = "⊴", ["ltrif"] = "◂",
                ["ltrPar"] = "⦖", ["lurdshar"] = "⥊", ["luruhar"] = "⥦", ["lvertneqq"] = "≨", ["lvnE"] = "≨", ["macr"] = "¯", ["macr"] = "¯", ["male"] = "♂", ["malt"] = "✠", ["maltese"] = "✠", ["Map"] = "⤅", ["map"] = "↦", ["mapsto"] = "↦", ["mapstodown"] = "↧", ["mapstoleft"] = "↤", ["mapstoup"] = "↥", ["marker"] = "▮", ["mcomma"] = "⨩", ["Mcy"] = "М", ["mcy"] = "м", ["mdash"] = "—",
                ["mDDot"] = "∺", ["measuredangle"] = "∡", ["MediumSpace"] = "\u205F", ["Mellintrf"] = "ℳ", ["Mfr"] = "\uD835", ["mfr"] = "\uD835", ["mho"] = "℧", ["micro"] = "µ", ["micro"] = "µ", ["mid"] = "∣", ["midast"] = "*", ["midcir"] = "⫰", ["middot"] = "·", ["middot"] = "·", ["minus"] = "−", ["minusb"] = "⊟", ["minusd"] = "∸", ["minusdu"] = "⨪", ["MinusPlus"] = "∓", ["mlcp"] = "⫛",
                ["mldr"] = "…", ["mnplus"] = "∓", ["models"] = "⊧", ["Mopf"] = "\uD835", ["mopf"] = "\uD835", ["mp"] = "∓", ["Mscr"] = "ℳ", ["mscr"] = "\uD835", ["mstpos"] = "∾", ["Mu"] = "Μ", ["mu"] = "μ", ["multimap"] = "⊸", ["mumap"] = "⊸", ["nabla"] = "∇", ["Nacute"] = "Ń", ["nacute"] = "ń", ["nang"] = "∠", ["nap"] = "≉", ["napE"] = "⩰", ["napid"] = "≋", ["napos"] = "ŉ",
                ["napprox"] = "≉", ["natur"] = "♮", ["natural"] = "♮", ["naturals"] = "ℕ", ["nbsp"] = "\u00A0", ["nbsp"] = "\u00A0", ["nbump"] = "≎", ["nbumpe"] = "≏", ["ncap"] = "⩃", ["Ncaron"] = "Ň", ["ncaron"] = "ň", ["Ncedil"] = "Ņ", ["ncedil"] = "ņ", ["ncong"] = "≇", ["ncongdot"] = "⩭", ["ncup"] = "⩂", ["Ncy"] = "Н", ["ncy"] = "н", ["ndash"] = "–", ["ne"] = "≠",
                ["nearhk"] = "⤤", ["neArr"] = "⇗", ["nearr"] = "↗", ["nearrow"] = "↗", ["nedot"] = "≐", ["NegativeMediumSpace"] = "\u200B", ["NegativeThickSpace"] = "\u200B", ["NegativeThinSpace"] = "\u200B", ["NegativeVeryThinSpace"] = "\u200B", ["nequiv"] = "≢", ["nesear"] = "⤨", ["nesim"] = "≂", ["NestedGreaterGreater"] = "≫", ["NestedLessLess"] = "≪", ["NewLine"] = "\n", ["nexist"] = "∄", ["nexists"] = "∄", ["Nfr"] = "\uD835",
                ["nfr"] = "\uD835", ["ngE"] = "≧", ["nge"] = "≱", ["ngeq"] = "≱", ["ngeqq"] = "≧", ["ngeqslant"] = "⩾", ["nges"] = "⩾", ["nGg"] = "⋙", ["ngsim"] = "≵", ["nGt"] = "≫", ["ngt"] = "≯", ["ngtr"] = "≯", ["nGtv"] = "≫", ["nhArr"] = "⇎", ["nharr"] = "↮", ["nhpar"] = "⫲", ["ni"] = "∋", ["nis"] = "⋼", ["nisd"] = "⋺", ["niv"] = "∋", ["NJcy"] = "Њ", ["njcy"] = "њ",
                ["nlArr"] = "⇍", ["nlarr"] = "↚", ["nldr"] = "‥", ["nlE"] = "≦", ["nle"] = "≰", ["nLeftarrow"] = "⇍", ["nleftarrow"] = "↚", ["nLeftrightarrow"] = "⇎", ["nleftrightarrow"] = "↮", ["nleq"] = "≰", ["nleqq"] = "≦", ["nleqslant"] = "⩽", ["nles"] = "⩽", ["nless"] = "≮", ["nLl"] = "⋘", ["nlsim"] = "≴", ["nLt"] = "≪", ["nlt"] = "≮", ["nltri"] = "⋪", ["nltrie"] = "⋬", ["nLtv"] = "≪", ["nmid"] = "∤",
                ["NoBreak"] = "\u2060", ["NonBreakingSpace"] = "\u00A0", ["Nopf"] = "ℕ", ["nopf"] = "\uD835", ["Not"] = "⫬", ["not"] = "¬", ["not"] = "¬", ["NotCongruent"] = "≢", ["NotCupCap"] = "≭", ["NotDoubleVerticalBar"] = "∦", ["NotElement"] = "∉", ["NotEqual"] = "≠", ["NotEqualTilde"] = "≂", ["NotExists"] = "∄", ["NotGreater"] = "≯", ["NotGreaterEqual"] = "≱", ["NotGreaterFullEqual"] = "≧", ["NotGreaterGreater"] = "≫",
                ["NotGreaterLess"] = "≹", ["NotGreaterSlantEqual"] = "⩾", ["NotGreaterTilde"] = "≵", ["NotHumpDownHump"] = "≎", ["NotHumpEqual"] = "≏", ["notin"] = "∉", ["notindot"] = "⋵", ["notinE"] = "⋹", ["notinva"] = "∉", ["notinvb"] = "⋷", ["notinvc"] = "⋶", ["NotLeftTriangle"] = "⋪", ["NotLeftTriangleBar"] = "⧏", ["NotLeftTriangleEqual"] = "⋬", ["NotLess"] = "≮", ["NotLessEqual"] = "≰", ["NotLessGreater"] = "≸",
                ["NotLessLess"] = "≪", ["NotLessSlantEqual"] = "⩽", ["NotLessTilde"] = "≴", ["NotNestedGreaterGreater"] = "⪢", ["NotNestedLessLess"] = "⪡", ["notni"] = "∌", ["notniva"] = "∌", ["notnivb"] = "⋾", ["notnivc"] = "⋽", ["NotPrecedes"] = "⊀", ["NotPrecedesEqual"] = "⪯", ["NotPrecedesSlantEqual"] = "⋠", ["NotReverseElement"] = "∌", ["NotRightTriangle"] = "⋫", ["NotRightTriangleBar"] = "⧐", ["NotRightTriangleEqual"] = "⋭",
                ["NotSquareSubset"] = "⊏", ["NotSquareSubsetEqual"] = "⋢", ["NotSquareSuperset"] = "⊐", ["NotSquareSupersetEqual"] = "⋣", ["NotSubset"] = "⊂", ["NotSubsetEqual"] = "⊈", ["NotSucceeds"] = "⊁", ["NotSucceedsEqual"] = "⪰", ["NotSucceedsSlantEqual"] = "⋡", ["NotSucceedsTilde"] = "≿", ["NotSuperset"] = "⊃", ["NotSupersetEqual"] = "⊉", ["NotTilde"] = "≁", ["NotTildeEqual"] = "≄",
                ["NotTildeFullEqual"] = "≇", ["NotTildeTilde"] = "≉", ["NotVerticalBar"] = "∤", ["npar"] = "∦", ["nparallel"] = "∦", ["nparsl"] = "⫽", ["npart"] = "∂", ["npolint"] = "⨔", ["npr"] = "⊀", ["nprcue"] = "⋠", ["npre"] = "⪯", ["nprec"] = "⊀", ["npreceq"] = "⪯", ["nrArr"] = "⇏", ["nrarr"] = "↛", ["nrarrc"] = "⤳", ["nrarrw"] = "↝", ["nRightarrow"] = "⇏",
                ["nrightarrow"] = "↛", ["nrtri"] = "⋫", ["nrtrie"] = "⋭", ["nsc"] = "⊁", ["nsccue"] = "⋡", ["nsce"] = "⪰", ["Nscr"] = "\uD835", ["nscr"] = "\uD835", ["nshortmid"] = "∤", ["nshortparallel"] = "∦", ["nsim"] = "≁", ["nsime"] = "≄", ["nsimeq"] = "≄", ["nsmid"] = "∤", ["nspar"] = "∦", ["nsqsube"] = "⋢", ["nsqsupe"] = "⋣", ["nsub"] = "⊄", ["nsubE"] = "⫅",
                ["nsube"] = "⊈", ["nsubset"] = "⊂", ["nsubseteq"] = "⊈", ["nsubseteqq"] = "⫅", ["nsucc"] = "⊁", ["nsucceq"] = "⪰", ["nsup"] = "⊅", ["nsupE"] = "⫆", ["nsupe"] = "⊉", ["nsupset"] = "⊃", ["nsupseteq"] = "⊉", ["nsupseteqq"] = "⫆", ["ntgl"] = "≹", ["Ntilde"] = "Ñ", ["Ntilde"] = "Ñ", ["ntilde"] = "ñ", ["ntilde"] = "ñ", ["ntlg"] = "≸", ["ntriangleleft"] = "⋪",
                ["ntrianglelefteq"] = "⋬", ["ntriangleright"] = "⋫", ["ntrianglerighteq"] = "⋭", ["Nu"] = "Ν", ["nu"] = "ν", ["num"] = "#", ["numero"] = "№", ["numsp"] = "\u2007", ["nvap"] = "≍", ["nVDash"] = "⊯", ["nVdash"] = "⊮", ["nvDash"] = "⊭", ["nvdash"] = "⊬", ["nvge"] = "≥", ["nvgt"] = ">", ["nvHarr"] = "⤄", ["nvinfin"] = "⧞", ["nvlArr"] = "⤂", ["nvle"] = "≤",
                ["nvlt"] = "<", ["nvltrie"] = "⊴", ["nvrArr"] = "⤃", ["nvrtrie"] = "⊵", ["nvsim"] = "∼", ["nwarhk"] = "⤣", ["nwArr"] = "⇖", ["nwarr"] = "↖", ["nwarrow"] = "↖", ["nwnear"] = "⤧", ["Oacute"] = "Ó", ["Oacute"] = "Ó", ["oacute"] = "ó", ["oacute"] = "ó", ["oast"] = "⊛", ["ocir"] = "⊚", ["Ocirc"] = "Ô", ["Ocirc"] = "Ô", ["ocirc"] = "ô", ["ocirc"] = "ô", ["Ocy"] = "О",
                ["ocy"] = "о", ["odash"] = "⊝", ["Odblac"] = "Ő", ["odblac"] = "ő", ["odiv"] = "⨸", ["odot"] = "⊙", ["odsold"] = "⦼", ["OElig"] = "Œ", ["oelig"] = "œ", ["ofcir"] = "⦿", ["Ofr"] = "\uD835", ["ofr"] = "\uD835", ["ogon"] = "˛", ["Ograve"] = "Ò", ["Ograve"] = "Ò", ["ograve"] = "ò", ["ograve"] = "ò", ["ogt"] = "⧁", ["ohbar"] = "⦵", ["ohm"] = "Ω", ["oint"] = "∮", ["olarr"] = "↺", ["olcir"] = "⦾",
                ["olcross"] = "⦻", ["oline"] = "‾", ["olt"] = "⧀", ["Omacr"] = "Ō", ["omacr"] = "ō", ["Omega"] = "Ω", ["omega"] = "ω", ["Omicron"] = "Ο", ["omicron"] = "ο", ["omid"] = "⦶", ["ominus"] = "⊖", ["Oopf"] = "\uD835", ["oopf"] = "\uD835", ["opar"] = "⦷", ["OpenCurlyDoubleQuote"] = "“", ["OpenCurlyQuote"] = "‘", ["operp"] = "⦹", ["oplus"] = "⊕", ["Or"] = "⩔", ["or"] = "∨", ["orarr"] = "↻", ["ord"] = "⩝",
                ["order"] = "ℴ", ["orderof"] = "ℴ", ["ordf"] = "ª", ["ordf"] = "ª", ["ordm"] = "º", ["ordm"] = "º", ["origof"] = "⊶", ["oror"] = "⩖", ["orslope"] = "⩗", ["orv"] = "⩛", ["oS"] = "Ⓢ", ["Oscr"] = "\uD835", ["oscr"] = "ℴ", ["Oslash"] = "Ø", ["Oslash"] = "Ø", ["oslash"] = "ø", ["oslash"] = "ø", ["osol"] = "⊘", ["Otilde"] = "Õ", ["Otilde"] = "Õ", ["otilde"] = "õ", ["otilde"] = "õ", ["Otimes"] = "⨷", ["otimes"] = "⊗",
                ["otimesas"] = "⨶", ["Ouml"] = "Ö", ["Ouml"] = "Ö", ["ouml"] = "ö", ["ouml"] = "ö", ["ovbar"] = "⌽", ["OverBar"] = "‾", ["OverBrace"] = "⏞", ["OverBracket"] = "⎴", ["OverParenthesis"] = "⏜", ["par"] = "∥", ["para"] = "¶", ["para"] = "¶", ["parallel"] = "∥", ["parsim"] = "⫳", ["parsl"] = "⫽", ["part"] = "∂", ["PartialD"] = "∂", ["Pcy"] = "П", ["pcy"] = "п",
                ["percnt"] = "%", ["period"] = ".", ["permil"] = "‰", ["perp"] = "⊥", ["pertenk"] = "‱", ["Pfr"] = "\uD835", ["pfr"] = "\uD835", ["Phi"] = "Φ", ["phi"] = "φ", ["phiv"] = "ϕ", ["phmmat"] = "ℳ", ["phone"] = "☎", ["Pi"] = "Π", ["pi"] = "π", ["pitchfork"] = "⋔", ["piv"] = "ϖ", ["planck"] = "ℏ", ["planckh"] = "ℎ", ["plankv"] = "ℏ", ["plus"] = "+",
                ["plusacir"] = "⨣", ["plusb"] = "⊞", ["pluscir"] = "⨢", ["plusdo"] = "∔", ["plusdu"] = "⨥", ["pluse"] = "⩲", ["PlusMinus"] = "±", ["plusmn"] = "±", ["plusmn"] = "±", ["plussim"] = "⨦", ["plustwo"] = "⨧", ["pm"] = "±", ["Poincareplane"] = "ℌ", ["pointint"] = "⨕", ["Popf"] = "ℙ", ["popf"] = "\uD835", ["pound"] = "£", ["pound"] = "£", ["Pr"] = "⪻", ["pr"] = "≺", ["prap"] = "⪷", ["prcue"] = "≼", ["prE"] = "⪳", ["pre"] = "⪯",
                ["prec"] = "≺", ["precapprox"] = "⪷", ["preccurlyeq"] = "≼", ["Precedes"] = "≺", ["PrecedesEqual"] = "⪯", ["PrecedesSlantEqual"] = "≼", ["PrecedesTilde"] = "≾", ["preceq"] = "⪯", ["precnapprox"] = "⪹", ["precneqq"] = "⪵", ["precnsim"] = "⋨", ["precsim"] = "≾", ["Prime"] = "″", ["prime"] = "′", ["primes"] = "ℙ", ["prnap"] = "⪹", ["prnE"] = "⪵", ["prnsim"] = "⋨", ["prod"] = "∏", ["Product"] = "∏",
                ["profalar"] = "⌮", ["profline"] = "⌒", ["profsurf"] = "⌓", ["prop"] = "∝", ["Proportion"] = "∷", ["Proportional"] = "∝", ["propto"] = "∝", ["prsim"] = "≾", ["prurel"] = "⊰", ["Pscr"] = "\uD835", ["pscr"] = "\uD835", ["Psi"] = "Ψ", ["psi"] = "ψ", ["puncsp"] = "\u2008", ["Qfr"] = "\uD835", ["qfr"] = "\uD835", ["qint"] = "⨌", ["Qopf"] = "ℚ", ["qopf"] = "\uD835", ["qprime"] = "⁗", ["Qscr"] = "\uD835", ["qscr"] = "\uD835",
                ["quaternions"] = "ℍ", ["quatint"] = "⨖", ["quest"] = "?", ["questeq"] = "≟", ["QUOT"] = "\"", ["QUOT"] = "\"", ["quot"] = "\"", ["quot"] = "\"", ["rAarr"] = "⇛", ["race"] = "∽", ["Racute"] = "Ŕ", ["racute"] = "ŕ", ["radic"] = "√", ["raemptyv"] = "⦳", ["Rang"] = "⟫", ["rang"] = "⟩", ["rangd"] = "⦒", ["range"] = "⦥", ["rangle"] = "⟩", ["raquo"] = "»", ["raquo"] = "»", ["Rarr"] = "↠",
                ["rArr"] = "⇒", ["rarr"] = "→", ["rarrap"] = "⥵", ["rarrb"] = "⇥", ["rarrbfs"] = "⤠", ["rarrc"] = "⤳", ["rarrfs"] = "⤞", ["rarrhk"] = "↪", ["rarrlp"] = "↬", ["rarrpl"] = "⥅", ["rarrsim"] = "⥴", ["Rarrtl"] = "⤖", ["rarrtl"] = "↣", ["rarrw"] = "↝", ["rAtail"] = "⤜", ["ratail"] = "⤚", ["ratio"] = "∶", ["rationals"] = "ℚ", ["RBarr"] = "⤐", ["rBarr"] = "⤏", ["rbarr"] = "⤍", ["rbbrk"] = "❳", ["rbrace"] = "}", ["rbrack"] = "]",
                ["rbrke"] = "⦌", ["rbrksld"] = "⦎", ["rbrkslu"] = "⦐", ["Rcaron"] = "Ř", ["rcaron"] = "ř", ["Rcedil"] = "Ŗ", ["rcedil"] = "ŗ", ["rceil"] = "⌉", ["rcub"] = "}", ["Rcy"] = "Р", ["rcy"] = "р", ["rdca"] = "⤷", ["rdldhar"] = "⥩", ["rdquo"] = "”", ["rdquor"] = "”", ["rdsh"] = "↳", ["Re"] = "ℜ", ["real"] = "ℜ", ["realine"] = "ℛ", ["realpart"] = "ℜ", ["reals"] = "ℝ",
                ["rect"] = "▭", ["REG"] = "®", ["REG"] = "®", ["reg"] = "®", ["reg"] = "®", ["ReverseElement"] = "∋", ["ReverseEquilibrium"] = "⇋", ["ReverseUpEquilibrium"] = "⥯", ["rfisht"] = "⥽", ["rfloor"] = "⌋", ["Rfr"] = "ℜ", ["rfr"] = "\uD835", ["rHar"] = "⥤", ["rhard"] = "⇁", ["rharu"] = "⇀", ["rharul"] = "⥬", ["Rho"] = "Ρ", ["rho"] = "ρ", ["rhov"] = "ϱ", ["RightAngleBracket"] = "⟩",
                ["RightArrow"] = "→", ["Rightarrow"] = "⇒", ["rightarrow"] = "→", ["RightArrowBar"] = "⇥", ["RightArrowLeftArrow"] = "⇄", ["rightarrowtail"] = "↣", ["RightCeiling"] = "⌉", ["RightDoubleBracket"] = "⟧", ["RightDownTeeVector"] = "⥝", ["RightDownVector"] = "⇂", ["RightDownVectorBar"] = "⥕", ["RightFloor"] = "⌋", ["rightharpoondown"] = "⇁", ["rightharpoonup"] = "⇀", ["rightleftarrows"] = "⇄",
                ["rightleftharpoons"] = "⇌", ["rightrightarrows"] = "⇉", ["rightsquigarrow"] = "↝", ["RightTee"] = "⊢", ["RightTeeArrow"] = "↦", ["RightTeeVector"] = "⥛", ["rightthreetimes"] = "⋌", ["RightTriangle"] = "⊳", ["RightTriangleBar"] = "⧐", ["RightTriangleEqual"] = "⊵", ["RightUpDownVector"] = "⥏", ["RightUpTeeVector"] = "⥜", ["RightUpVector"] = "↾", ["RightUpVectorBar"] = "⥔", ["RightVector"] = "⇀", ["RightVectorBar"] = "⥓",
                ["ring"] = "˚", ["risingdotseq"] = "≓", ["rlarr"] = "⇄", ["rlhar"] = "⇌", ["rlm"] = "\u200F", ["rmoust"] = "⎱", ["rmoustache"] = "⎱", ["rnmid"] = "⫮", ["roang"] = "⟭", ["roarr"] = "⇾", ["robrk"] = "⟧", ["ropar"] = "⦆", ["Ropf"] = "ℝ", ["ropf"] = "\uD835", ["roplus"] = "⨮", ["rotimes"] = "⨵", ["RoundImplies"] = "⥰", ["rpar"] = ")", ["rpargt"] = "⦔", ["rppolint"] = "⨒", ["rrarr"] = "⇉", ["Rrightarrow"] = "⇛",
                ["rsaquo"] = "›", ["Rscr"] = "ℛ", ["rscr"] = "\uD835", ["Rsh"] = "↱", ["rsh"] = "↱", ["rsqb"] = "]", ["rsquo"] = "’", ["rsquor"] = "’", ["rthree"] = "⋌", ["rtimes"] = "⋊", ["rtri"] = "▹", ["rtrie"] = "⊵", ["rtrif"] = "▸", ["rtriltri"] = "⧎", ["RuleDelayed"] = "⧴", ["ruluhar"] = "⥨", ["rx"] = "℞", ["Sacute"] = "Ś", ["sacute"] = "ś",
                ["sbquo"] = "‚", ["Sc"] = "⪼", ["sc"] = "≻", ["scap"] = "⪸", ["Scaron"] = "Š", ["scaron"] = "š", ["sccue"] = "≽", ["scE"] = "⪴", ["sce"] = "⪰", ["Scedil"] = "Ş", ["scedil"] = "ş", ["Scirc"] = "Ŝ", ["scirc"] = "ŝ", ["scnap"] = "⪺", ["scnE"] = "⪶", ["scnsim"] = "⋩", ["scpolint"] = "⨓", ["scsim"] = "≿", ["Scy"] = "С", ["scy"] = "с", ["sdot"] = "⋅",
                ["sdotb"] = "⊡", ["sdote"] = "⩦", ["searhk"] = "⤥", ["seArr"] = "⇘", ["searr"] = "↘", ["searrow"] = "↘", ["sect"] = "§", ["sect"] = "§", ["semi"] = ";", ["seswar"] = "⤩", ["setminus"] = "∖", ["setmn"] = "∖", ["sext"] = "✶", ["Sfr"] = "\uD835", ["sfr"] = "\uD835", ["sfrown"] = "⌢", ["sharp"] = "♯", ["SHCHcy"] = "Щ", ["shchcy"] = "щ", ["SHcy"] = "Ш",
                ["shcy"] = "ш", ["ShortDownArrow"] = "↓", ["ShortLeftArrow"] = "←", ["shortmid"] = "∣", ["shortparallel"] = "∥", ["ShortRightArrow"] = "→", ["ShortUpArrow"] = "↑", ["shy"] = "\u00AD", ["shy"] = "\u00AD", ["Sigma"] = "Σ", ["sigma"] = "σ", ["sigmaf"] = "ς", ["sigmav"] = "ς", ["sim"] = "∼", ["simdot"] = "⩪", ["sime"] = "≃", ["simeq"] = "≃", ["simg"] = "⪞", ["simgE"] = "⪠",
                ["siml"] = "⪝", ["simlE"] = "⪟", ["simne"] = "≆", ["simplus"] = "⨤", ["simrarr"] = "⥲", ["slarr"] = "←", ["SmallCircle"] = "∘", ["smallsetminus"] = "∖", ["smashp"] = "⨳", ["smeparsl"] = "⧤", ["smid"] = "∣", ["smile"] = "⌣", ["smt"] = "⪪", ["smte"] = "⪬", ["smtes"] = "⪬", ["SOFTcy"] = "Ь", ["softcy"] = "ь", ["sol"] = "/", ["solb"] = "⧄",
                ["solbar"] = "⌿", ["Sopf"] = "\uD835", ["sopf"] = "\uD835", ["spades"] = "♠", ["spadesuit"] = "♠", ["spar"] = "∥", ["sqcap"] = "⊓", ["sqcaps"] = "⊓", ["sqcup"] = "⊔", ["sqcups"] = "⊔", ["Sqrt"] = "√", ["sqsub"] = "⊏", ["sqsube"] = "⊑", ["sqsubset"] = "⊏", ["sqsubseteq"] = "⊑", ["sqsup"] = "⊐", ["sqsupe"] = "⊒", ["sqsupset"] = "⊐", ["sqsupseteq"] = "⊒",
                ["squ"] = "□", ["Square"] = "□", ["square"] = "□", ["SquareIntersection"] = "⊓", ["SquareSubset"] = "⊏", ["SquareSubsetEqual"] = "⊑", ["SquareSuperset"] = "⊐", ["SquareSupersetEqual"] = "⊒", ["SquareUnion"] = "⊔", ["squarf"] = "▪", ["squf"] = "▪", ["srarr"] = "→", ["Sscr"] = "\uD835", ["sscr"] = "\uD835", ["ssetmn"] = "∖", ["ssmile"] = "⌣", ["sstarf"] = "⋆", ["Star"] = "⋆", ["star"] = "☆", ["starf"] = "★",
                ["straightepsilon"] = "ϵ", ["straightphi"] = "ϕ", ["strns"] = "¯", ["Sub"] = "⋐", ["sub"] = "⊂", ["subdot"] = "⪽", ["subE"] = "⫅", ["sube"] = "⊆", ["subedot"] = "⫃", ["submult"] = "⫁", ["subnE"] = "⫋", ["subne"] = "⊊", ["subplus"] = "⪿", ["subrarr"] = "⥹", ["Subset"] = "⋐", ["subset"] = "⊂", ["subseteq"] = "⊆", ["subseteqq"] = "⫅", ["SubsetEqual"] = "⊆", ["subsetneq"] = "⊊",
                ["subsetneqq"] = "⫋", ["subsim"] = "⫇", ["subsub"] = "⫕", ["subsup"] = "⫓", ["succ"] = "≻", ["succapprox"] = "⪸", ["succcurlyeq"] = "≽", ["Succeeds"] = "≻", ["SucceedsEqual"] = "⪰", ["SucceedsSlantEqual"] = "≽", ["SucceedsTilde"] = "≿", ["succeq"] = "⪰", ["succnapprox"] = "⪺", ["succneqq"] = "⪶", ["succnsim"] = "⋩", ["succsim"] = "≿", ["SuchThat"] = "∋", ["Sum"] = "∑", ["sum"] = "∑",
                ["sung"] = "♪", ["Sup"] = "⋑", ["sup"] = "⊃", ["sup1"] = "¹", ["sup1"] = "¹", ["sup2"] = "²", ["sup2"] = "²", ["sup3"] = "³", ["sup3"] = "³", ["supdot"] = "⪾", ["supdsub"] = "⫘", ["supE"] = "⫆", ["supe"] = "⊇", ["supedot"] = "⫄", ["Superset"] = "⊃", ["SupersetEqual"] = "⊇", ["suphsol"] = "⟉", ["suphsub"] = "⫗", ["suplarr"] = "⥻", ["supmult"] = "⫂", ["supnE"] = "⫌",
                ["supne"] = "⊋", ["supplus"] = "⫀", ["Supset"] = "⋑", ["supset"] = "⊃", ["supseteq"] = "⊇", ["supseteqq"] = "⫆", ["supsetneq"] = "⊋", ["supsetneqq"] = "⫌", ["supsim"] = "⫈", ["supsub"] = "⫔", ["supsup"] = "⫖", ["swarhk"] = "⤦", ["swArr"] = "⇙", ["swarr"] = "↙", ["swarrow"] = "↙", ["swnwar"] = "⤪", ["szlig"] = "ß", ["szlig"] = "ß",
                ["Tab"] = "\t", ["target"] = "⌖", ["Tau"] = "Τ", ["tau"] = "τ", ["tbrk"] = "⎴", ["Tcaron"] = "Ť", ["tcaron"] = "ť", ["Tcedil"] = "Ţ", ["tcedil"] = "ţ", ["Tcy"] = "Т", ["tcy"] = "т", ["tdot"] = "⃛", ["telrec"] = "⌕", ["Tfr"] = "\uD835", ["tfr"] = "\uD835", ["there4"] = "∴", ["Therefore"] = "∴", ["therefore"] = "∴", ["Theta"] = "Θ", ["theta"] = "θ",
                ["thetasym"] = "ϑ", ["thetav"] = "ϑ", ["thickapprox"] = "≈", ["thicksim"] = "∼", ["ThickSpace"] = "\u205F", ["thinsp"] = "\u2009", ["ThinSpace"] = "\u2009", ["thkap"] = "≈", ["thksim"] = "∼", ["THORN"] = "Þ", ["THORN"] = "Þ", ["thorn"] = "þ", ["thorn"] = "þ", ["Tilde"] = "∼", ["tilde"] = "˜", ["TildeEqual"] = "≃", ["TildeFullEqual"] = "≅", ["TildeTilde"] = "≈", ["times"] = "×",
                ["times"] = "×", ["timesb"] = "⊠", ["timesbar"] = "⨱", ["timesd"] = "⨰", ["tint"] = "∭", ["toea"] = "⤨", ["top"] = "⊤", ["topbot"] = "⌶", ["topcir"] = "⫱", ["Topf"] = "\uD835", ["topf"] = "\uD835", ["topfork"] = "⫚", ["tosa"] = "⤩", ["tprime"] = "‴", ["TRADE"] = "™", ["trade"] = "™", ["triangle"] = "▵", ["triangledown"] = "▿", ["triangleleft"] = "◃", ["trianglelefteq"] = "⊴", ["triangleq"] = "≜",
                ["triangleright"] = "▹", ["trianglerighteq"] = "⊵", ["tridot"] = "◬", ["trie"] = "≜", ["triminus"] = "⨺", ["TripleDot"] = "⃛", ["triplus"] = "⨹", ["trisb"] = "⧍", ["tritime"] = "⨻", ["trpezium"] = "⏢", ["Tscr"] = "\uD835", ["tscr"] = "\uD835", ["TScy"] = "Ц", ["tscy"] = "ц", ["TSHcy"] = "Ћ", ["tshcy"] = "ћ", ["Tstrok"] = "Ŧ", ["tstrok"] = "ŧ", ["twixt"] = "≬", ["twoheadleftarrow"] = "↞",
                ["twoheadrightarrow"] = "↠", ["Uacute"] = "Ú", ["Uacute"] = "Ú", ["uacute"] = "ú", ["uacute"] = "ú", ["Uarr"] = "↟", ["uArr"] = "⇑", ["uarr"] = "↑", ["Uarrocir"] = "⥉", ["Ubrcy"] = "Ў", ["ubrcy"] = "ў", ["Ubreve"] = "Ŭ", ["ubreve"] = "ŭ", ["Ucirc"] = "Û", ["Ucirc"] = "Û", ["ucirc"] = "û", ["ucirc"] = "û", ["Ucy"] = "У", ["ucy"] = "у", ["udarr"] = "⇅", ["Udblac"] = "Ű",
                ["udblac"] = "ű", ["udhar"] = "⥮", ["ufisht"] = "⥾", ["Ufr"] = "\uD835", ["ufr"] = "\uD835", ["Ugrave"] = "Ù", ["Ugrave"] = "Ù", ["ugrave"] = "ù", ["ugrave"] = "ù", ["uHar"] = "⥣", ["uharl"] = "↿", ["uharr"] = "↾", ["uhblk"] = "▀", ["ulcorn"] = "⌜", ["ulcorner"] = "⌜", ["ulcrop"] = "⌏", ["ultri"] = "◸", ["Umacr"] = "Ū", ["umacr"] = "ū", ["uml"] = "¨", ["uml"] = "¨",
                ["UnderBar"] = "_", ["UnderBrace"] = "⏟", ["UnderBracket"] = "⎵", ["UnderParenthesis"] = "⏝", ["Union"] = "⋃", ["UnionPlus"] = "⊎", ["Uogon"] = "Ų", ["uogon"] = "ų", ["Uopf"] = "\uD835", ["uopf"] = "\uD835", ["UpArrow"] = "↑", ["Uparrow"] = "⇑", ["uparrow"] = "↑", ["UpArrowBar"] = "⤒", ["UpArrowDownArrow"] = "⇅", ["UpDownArrow"] = "↕", ["Updownarrow"] = "⇕", ["updownarrow"] = "↕",
                ["UpEquilibrium"] = "⥮", ["upharpoonleft"] = "↿", ["upharpoonright"] = "↾", ["uplus"] = "⊎", ["UpperLeftArrow"] = "↖", ["UpperRightArrow"] = "↗", ["Upsi"] = "ϒ", ["upsi"] = "υ", ["upsih"] = "ϒ", ["Upsilon"] = "Υ", ["upsilon"] = "υ", ["UpTee"] = "⊥", ["UpTeeArrow"] = "↥", ["upuparrows"] = "⇈", ["urcorn"] = "⌝", ["urcorner"] = "⌝", ["urcrop"] = "⌎", ["Uring"] = "Ů", ["uring"] = "ů",
                ["urtri"] = "◹", ["Uscr"] = "\uD835", ["uscr"] = "\uD835", ["utdot"] = "⋰", ["Utilde"] = "Ũ", ["utilde"] = "ũ", ["utri"] = "▵", ["utrif"] = "▴", ["uuarr"] = "⇈", ["Uuml"] = "Ü", ["Uuml"] = "Ü", ["uuml"] = "ü", ["uuml"] = "ü", ["uwangle"] = "⦧", ["vangrt"] = "⦜", ["varepsilon"] = "ϵ", ["varkappa"] = "ϰ", ["varnothing"] = "∅", ["varphi"] = "ϕ",
                ["varpi"] = "ϖ", ["varpropto"] = "∝", ["vArr"] = "⇕", ["varr"] = "↕", ["varrho"] = "ϱ", ["varsigma"] = "ς", ["varsubsetneq"] = "⊊", ["varsubsetneqq"] = "⫋", ["varsupsetneq"] = "⊋", ["varsupsetneqq"] = "⫌", ["vartheta"] = "ϑ", ["vartriangleleft"] = "⊲", ["vartriangleright"] = "⊳", ["Vbar"] = "⫫", ["vBar"] = "⫨", ["vBarv"] = "⫩", ["Vcy"] = "В", ["vcy"] = "в", ["VDash"] = "⊫",
                ["Vdash"] = "⊩", ["vDash"] = "⊨", ["vdash"] = "⊢", ["Vdashl"] = "⫦", ["Vee"] = "⋁", ["vee"] = "∨", ["veebar"] = "⊻", ["veeeq"] = "≚", ["vellip"] = "⋮", ["Verbar"] = "‖", ["verbar"] = "|", ["Vert"] = "‖", ["vert"] = "|", ["VerticalBar"] = "∣", ["VerticalLine"] = "|", ["VerticalSeparator"] = "❘", ["VerticalTilde"] = "≀", ["VeryThinSpace"] = "\u200A", ["Vfr"] = "\uD835", ["vfr"] = "\uD835",
                ["vltri"] = "⊲", ["vnsub"] = "⊂", ["vnsup"] = "⊃", ["Vopf"] = "\uD835", ["vopf"] = "\uD835", ["vprop"] = "∝", ["vrtri"] = "⊳", ["Vscr"] = "\uD835", ["vscr"] = "\uD835", ["vsubnE"] = "⫋", ["vsubne"] = "⊊", ["vsupnE"] = "⫌", ["vsupne"] = "⊋", ["Vvdash"] = "⊪", ["vzigzag"] = "⦚", ["Wcirc"] = "Ŵ", ["wcirc"] = "ŵ", ["wedbar"] = "⩟", ["Wedge"] = "⋀", ["wedge"] = "∧", ["wedgeq"] = "≙",
                ["weierp"] = "℘", ["Wfr"] = "\uD835", ["wfr"] = "\uD835", ["Wopf"] = "\uD835", ["wopf"] = "\uD835", ["wp"] = "℘", ["wr"] = "≀", ["wreath"] = "≀", ["Wscr"] = "\uD835", ["wscr"] = "\uD835", ["xcap"] = "⋂", ["xcirc"] = "◯", ["xcup"] = "⋃", ["xdtri"] = "▽", ["Xfr"] = "\uD835", ["xfr"] = "\uD835", ["xhArr"] = "⟺", ["xharr"] = "⟷", ["Xi"] = "Ξ", ["xi"] = "ξ", ["xlArr"] = "⟸",
                ["xlarr"] = "⟵", ["xmap"] = "⟼", ["xnis"] = "⋻", ["xodot"] = "⨀", ["Xopf"] = "\uD835", ["xopf"] = "\uD835", ["xoplus"] = "⨁", ["xotime"] = "⨂", ["xrArr"] = "⟹", ["xrarr"] = "⟶", ["Xscr"] = "\uD835", ["xscr"] = "\uD835", ["xsqcup"] = "⨆", ["xuplus"] = "⨄", ["xutri"] = "△", ["xvee"] = "⋁", ["xwedge"] = "⋀", ["Yacute"] = "Ý", ["Yacute"] = "Ý", ["yacute"] = "ý",
                ["yacute"] = "ý", ["YAcy"] = "Я", ["yacy"] = "я", ["Ycirc"] = "Ŷ", ["ycirc"] = "ŷ", ["Ycy"] = "Ы", ["ycy"] = "ы", ["yen"] = "¥", ["yen"] = "¥", ["Yfr"] = "\uD835", ["yfr"] = "\uD835", ["YIcy"] = "Ї", ["yicy"] = "ї", ["Yopf"] = "\uD835", ["yopf"] = "\uD835", ["Yscr"] = "\uD835", ["yscr"] = "\uD835", ["YUcy"] = "Ю", ["yucy"] = "ю", ["Yuml"] = "Ÿ", ["yuml"] = "ÿ", ["yuml"] = "ÿ",
                ["Zacute"] = "Ź", ["zacute"] = "ź", ["Zcaron"] = "Ž", ["zcaron"] = "ž", ["Zcy"] = "З", ["zcy"] = "з", ["Zdot"] = "Ż", ["zdot"] = "ż", ["zeetrf"] = "ℨ", ["ZeroWidthSpace"] = "\u200B", ["Zeta"] = "Ζ", ["zeta"] = "ζ", ["Zfr"] = "ℨ", ["zfr"] = "\uD835", ["ZHcy"] = "Ж", ["zhcy"] = "ж", ["zigrarr"] = "⇝", ["Zopf"] = "ℤ", ["zopf"] = "\uD835", ["Zscr"] = "\uD835", ["zscr"] = "\uD835",
                ["zwj"] = "\u200D", ["zwnj"] = "\u200C",
            };

            /// <summary>
            /// Replacement text for the current node. It is non-null only while the node the base
            /// reader last produced was an entity reference, and DoRead resets it on every read.
            /// </summary>
            private string entityUnincluser;

            /// <summary>
            /// Shared by all three constructors so every instance gets the same settings before the
            /// first Read.
            /// </summary>
            private static void init(HackyXmlTextReader tr)
            {
                // With namespace processing off, a colon is an ordinary name character, so names
                // such as "dc:title" with no declared prefix do not cause namespace errors.
                // LocalName below then strips the prefix.
                tr.Namespaces = false;
                // A null resolver means external DTDs and entities are not fetched. Entity names
                // therefore reach DoRead as references, to be looked up in entDic.
                tr.XmlResolver = null;
            }


            /// <summary>
            /// The string is passed to XmlTextReader as a URL or file path. The XDoc and Xml
            /// loaders call this with paths they have already checked with File.Exists.
            /// </summary>
            public HackyXmlTextReader(string url) : base(url) { init(this); }
            /// <summary>
            /// Used by Xml.LoadFromStringWithoutNamespaces with a StringReader.
            /// </summary>
            public HackyXmlTextReader(TextReader tr) : base(tr) { init(this); }
            /// <summary>
            /// Used by XDoc.LoadFromFileWithoutNamespaces(Stream).
            /// </summary>
            public HackyXmlTextReader(Stream stream) : base(stream) { init(this); }

            /// <summary>
            /// Wraps both read methods so that each advance first clears the previous replacement
            /// and then, if the new node is an entity reference, stores its replacement text.
            /// </summary>
            private bool DoRead(Func<bool> readFunc)
            {
                // Cleared before reading so a replacement never carries over to the next node,
                // including when the read returns false at the end of input.
                this.entityUnincluser = null;
                // At the end of the data this returns false with the field already null, so
                // NodeType and Value fall back to the base reader.
                if (!readFunc.Invoke()) return false;
                // For "&copy;" the base reader reports a reference named "copy", and entDic
                // supplies "©". A name missing from entDic, such as "&foo;", becomes its bare name
                // "foo" as text rather than an error at this point.
                if (base.NodeType == XmlNodeType.EntityReference)
                    this.entityUnincluser = entDic.GetValueOrDefault(base.Name) ?? base.Name;
                // Reports success even after a substitution, so the caller reads the replacement
                // as the current text node.
                return true;
            }

            /// <summary>
            /// Attribute values are read through ReadAttributeValue, so entity references inside
            /// attribute values are replaced the same way as in element content.
            /// </summary>
            public override bool ReadAttributeValue() => this.DoRead(base.ReadAttributeValue);
            /// <summary>
            /// Element content goes through the same path as attribute values.
            /// </summary>
            public override bool Read() => this.DoRead(base.Read);

            /// <summary>
            /// Callers such as XDocument.Load and XmlDocument.Load see a Text node where the base
            /// reader has an entity reference, so they take its Value as content and do not try to
            /// resolve the entity.
            /// </summary>
            public override XmlNodeType NodeType => this.entityUnincluser != null ? XmlNodeType.Text : base.NodeType;
            /// <summary>
            /// Returns the stored replacement while one is active. Otherwise it returns the base
            /// value unchanged.
            /// </summary>
            public override string Value => this.entityUnincluser ?? base.Value;
            /// <summary>
            /// Keeps only the part after the last colon: "dc:title" gives "title", and a name with
            /// no colon stays as it is. Name is not overridden and still includes the prefix.
            /// </summary>
            public override string LocalName => base.LocalName.Split(':').Last();
        }

        /// <summary>
        /// Loaders and meta tag readers for LINQ to XML. Both load overloads send their input
        /// through HackyXmlTextReader and the shared LoadFromReader.
        /// </summary>
        public static class XDoc
        {
            /// <summary>
            /// Takes the stream itself. The stream is disposed together with the reader when
            /// loading ends.
            /// </summary>
            public static XDocument LoadFromFileWithoutNamespaces(Stream stream)
            {
                // Checked here because the reader constructor would otherwise get a null stream.
                if (stream == null)
                    throw new ArgumentNullException(nameof(stream));

                // The reader takes the stream as it is. Encoding detection is left to
                // XmlTextReader.
                var xtr = new HackyXmlTextReader(stream);
                // LoadFromReader disposes the reader whether loading succeeds or throws.
                return LoadFromReader(xtr);
            }

            /// <summary>
            /// Fails early with a message naming the path when the file is missing. Other I/O
            /// errors come from the reader itself.
            /// </summary>
            public static XDocument LoadFromFileWithoutNamespaces(string filepath)
            {
                // There is a short gap between this check and the open in the reader, so a file
                // removed in between still surfaces as an exception from the reader.
                if (!File.Exists(filepath))
                    throw new FileNotFoundException($"The XML document cannot be loaded, the file at \"{filepath}\" does not exist.");

                // The path is given to the URL constructor, so XmlTextReader opens the file.
                var xtr = new HackyXmlTextReader(filepath);
                // Shares one load routine with the stream overload, so both return documents of
                // the same shape.
                return LoadFromReader(xtr);
            }

            /// <summary>
            /// Loads the whole document, removes a default namespace declaration from the root, and
            /// closes the reader.
            /// </summary>
            private static XDocument LoadFromReader(HackyXmlTextReader tr)
            {
                // The using block disposes the reader, and with it the underlying file or stream,
                // when it ends.
                using (tr)
                {
                    // XDocument.Load pulls nodes through the overridden Read, NodeType, Value and
                    // LocalName, so entities arrive as text and element names have no prefix.
                    var value = XDocument.Load(tr);
                    // With namespace processing off, "xmlns" is an ordinary attribute. Removing it
                    // keeps the declaration out of the saved or printed document. The ?. makes a
                    // root without that attribute a no-op.
                    value.Document.Root.Attribute("xmlns")?.Remove();
                    // Document on an XDocument is the document itself, so this returns the same
                    // instance that was loaded.
                    return value.Document;
                }
            }

            /// <summary>
            /// Returns the content attribute of the first meta element whose name attribute matches
            /// exactly, or null if there is none.
            /// </summary>
            public static string ParseMetaContent(XDocument doc, string metaTagName)
            {
                // The element name "meta" needs no namespace prefix because the loaders above put
                // elements in no namespace. The name is inserted between single quotes, so a name
                // that contains a single quote produces an invalid XPath expression and an
                // exception.
                var element = doc.XPathSelectElement("//meta[@name='" + metaTagName + "']");
                // No matching meta tag gives null, which lets callers tell "absent" apart from an
                // empty content attribute.
                if (element == null)
                    return null;

                // The explicit string conversion of XAttribute returns null when the content
                // attribute is missing, instead of throwing.
                return (string)element.Attribute("content");
            }

            /// <summary>
            /// Splits the keywords meta tag into trimmed tags. It returns an empty array, never
            /// null, when the tag or its content is missing.
            /// </summary>
            public static string[] ParseTagsFromMetaKeywords(XDocument doc)
            {
                // Reuses the exact-match lookup, so the name attribute must be lowercase
                // "keywords".
                var keywords = ParseMetaContent(doc, "keywords");
                // A missing tag and a tag with no content attribute both end here with an empty
                // array.
                if (keywords == null)
                    return new string[0];

                // Empty pieces are removed before trimming, so "a, b,,c " gives ["a", "b", "c"],
                // but "a, ,b" gives ["a", "", "b"] because the blank piece is only emptied by Trim
                // after the filter has run.
                return keywords.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries).Select(t => t.Trim()).ToArray();
            }
        }

        /// <summary>
        /// The XmlDocument counterparts of XDoc. They use the same reader and the same meta tag
        /// rules on the older DOM API.
        /// </summary>
        public static class Xml
        {
            /// <summary>
            /// Same existence check and message as the XDoc file overload, then returns an
            /// XmlDocument.
            /// </summary>
            public static XmlDocument LoadFromFileWithoutNamespaces(string filepath)
            {
                // Only a missing file is reported this way. Access or parse errors come out of
                // LoadFromReader.
                if (!File.Exists(filepath))
                    throw new FileNotFoundException($"The XML document cannot be loaded, the file at \"{filepath}\" does not exist.");

                // The reader opens the file from the path. LoadFromReader closes it.
                var xtr = new HackyXmlTextReader(filepath);
                // LoadFromReader also removes the root xmlns attribute before returning.
                return LoadFromReader(xtr);
            }

            /// <summary>
            /// Parses XML held in a string, for example markup built in memory. A null string makes
            /// the StringReader constructor throw ArgumentNullException.
            /// </summary>
            public static XmlDocument LoadFromStringWithoutNamespaces(string xml)
            {
                // Wrapping the string in a StringReader selects the TextReader constructor, so the
                // same entity and namespace handling applies as for files.
                var xtr = new HackyXmlTextReader(new StringReader(xml));
                // The StringReader is disposed together with the reader when loading finishes.
                return LoadFromReader(xtr);
            }

            /// <summary>
            /// Same splitting rules as the XDoc version: empty pieces are removed before trimming,
            /// and a missing tag gives an empty array.
            /// </summary>
            public static string[] ParseTagsFromMetaKeywords(XmlDocument doc)
            {
                // Depends on ParseMetaContent returning null when there is no tag.
                var keywords = ParseMetaContent(doc, "keywords");
                // An empty array rather than null, so callers can enumerate the result without a
                // check.
                if (keywords == null)
                    return new string[0];

                // Splitting on "," only, so "a; b" stays one tag, "a; b".
                return keywords.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries).Select(t => t.Trim()).ToArray();
            }

            /// <summary>
            /// Returns the content attribute of the first matching meta element in document order,
            /// or null if there is none.
            /// </summary>
            public static string ParseMetaContent(XmlDocument doc, string metaTagName)
            {
                // string.Format places the name between single quotes, so the same quoting limits
                // apply as in the XDoc version. Unprefixed "meta" matches because elements were
                // loaded with no namespace.
                var element = doc.SelectSingleNode(string.Format("//meta[@name='{0}']", metaTagName));
                // SelectSingleNode returns null when nothing matches, and that null is passed on
                // to the caller.
                if (element == null)
                    return null;

                // The ?. gives null when the meta element has no content attribute.
                return element.Attributes["content"]?.Value;
            }

            /// <summary>
            /// Builds an XmlDocument from the reader, closes the reader, and then removes the root
            /// xmlns attribute.
            /// </summary>
            private static XmlDocument LoadFromReader(HackyXmlTextReader tr)
            {
                // The document's own resolver is set to null as well, so no external resource is
                // fetched at this level either.
                var doc = new XmlDocument() { XmlResolver = null };
                // The reader, and with it its file or StringReader, is closed even if Load throws.
                using (tr)
                {
                    // Load reads through the overridden members, so entity references become text
                    // nodes and names lose their prefixes.
                    doc.Load(tr);
                }

                // Runs after the reader is closed because it changes only the in-memory DOM.
                // RemoveAttribute does nothing when the attribute is absent. A document with no
                // root element would already have made Load throw.
                doc.DocumentElement.RemoveAttribute("xmlns");
                // Returns the loaded document, without its root xmlns attribute, to the caller.
                return doc;
            }
        }
    }
}
