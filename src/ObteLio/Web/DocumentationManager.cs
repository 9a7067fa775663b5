/*
 * Builds an in-memory documentation tree from the content folder on disk and indexes every node by
 * canonical URL title in a case-insensitive dictionary. InitializeInternal resets this state,
 * gives ProductRootNodes a null entry for each top-level folder, and then walks the folders
 * recursively. In each directory, zip archives, .htm and .md files, and the remaining subfolders
 * each become child nodes. A subfolder with the same name as a file holds that file's children.
 * Each directory's nodes are attached to their parent, sorted by Sequence, only after the whole
 * directory has been processed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using System.Collections.ObjectModel;
using ICSharpCode.SharpZipLib.Zip;

namespace ObteLio.Web
{
    internal sealed class DocumentationManager : ContentManagerBase<DocumentationManager, DocumentationNode>
    {
        /// <summary>
        /// Parent of all top-level content. It has only a title and is never added to the nodes
        /// index.
        /// </summary>
        public readonly DocumentationNode RootNode = new DocumentationNode("Documentation");

        /// <summary>
        /// A value stays null unless that top-level folder is reached as a directory under
        /// RootNode.
        /// </summary>
        public IDictionary<string, DocumentationNode> ProductRootNodes { get; private set; }

        public override string ContentRootPath => ObteLioConfig.DocumentationPath;

        /// <summary>
        /// Add throws on a duplicate key, so two items that map to the same canonical title, in any
        /// letter case, abort initialization.
        /// </summary>
        Dictionary<string, DocumentationNode> nodes = new Dictionary<string, DocumentationNode>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Private, so the only instance is the one that the base class creates through Activator
        /// with non-public access.
        /// </summary>
        private DocumentationManager()
        {
        }

        public override IEnumerable<DocumentationNode> GetAllItems()
        {
            // Returns a snapshot list, so callers cannot change the index through it.
            return new ReadOnlyCollection<DocumentationNode>(this.nodes.Values.ToList());
        }

        public override DocumentationNode GetItemByCanonicalUrlTitle(string canonicalUrlTitle)
        {
            DocumentationNode value;
            // A case-insensitive dictionary lookup, which replaces the base class's linear scan.
            // An unknown title gives null.
            if (this.nodes.TryGetValue(canonicalUrlTitle, out value))
                return value;

            return null;
        }

        protected override void InitializeInternal()
        {
            // Clearing here lets initialization run again without adding the tree twice.
            this.nodes.Clear();
            this.RootNode.ChildNodes.Clear();

            this.ProductRootNodes = new DirectoryInfo(this.ContentRootPath)
                .EnumerateDirectories()
                .Select(d => d)
                .ToDictionary(d => d.Name, d => (DocumentationNode)null, StringComparer.OrdinalIgnoreCase);

            // Depends on ProductRootNodes already being filled, because the directory loop checks
            // it for keys.
            this.InitializeRecursive(new DirectoryInfo(this.ContentRootPath), this.RootNode);
        }

        private static DocumentationNode InitializeZip(FileInfo file, DocumentationNode parent)
        {
            using (var zipFile = new ZipFile(file.FullName))
            {
                // The required #.htm entry supplies the metadata for the archive's own node, which
                // is named after the zip file without its extension.
                var metaData = zipFile.GetEntry("#.htm");
                if (metaData == null)
                    throw new InvalidOperationException(file.Name + " does not have #.htm as an entry.");

                var node = new DocumentationNode(
                    IUtil.XDoc.LoadFromFileWithoutNamespaces(zipFile.GetInputStream(metaData)),
                    parent,
                    Path.GetFileNameWithoutExtension(file.Name),
                    file.LastWriteTimeUtc
                );

                foreach (ZipEntry entry in zipFile)
                {
                    // For example, an entry "setup.htm" becomes a child with the path "setup". An
                    // entry "a/b.htm" stays a direct child with the path "a/b".
                    if (entry.IsFile && !entry.Name.Equals("#.htm", StringComparison.OrdinalIgnoreCase) && entry.Name.EndsWith(".htm", StringComparison.OrdinalIgnoreCase))
                    {
                        DocumentationNode child;
                        try
                        {
                            child = new DocumentationNode(
                                IUtil.XDoc.LoadFromFileWithoutNamespaces(zipFile.GetInputStream(entry)),
                                node,
                                entry.Name.Substring(0, entry.Name.Length - ".htm".Length),
                                entry.DateTime
                            );
                        }
                        catch (Exception ex)
                        {
                            // Adds the archive and entry names so a bad entry can be located.
                            throw new InvalidOperationException(file.Name + ":" + entry.Name + " is invalid: " + ex.Message, ex);
                        }

                        node.ChildNodes.Add(child);
                    }
                }

                return node;
            }
        }
        private void InitializeRecursive(DirectoryInfo directory, DocumentationNode parent)
        {
            var files = directory.EnumerateFiles("*.htm", SearchOption.TopDirectoryOnly)
                .Concat(directory.EnumerateFiles("*.md", SearchOption.TopDirectoryOnly))
                .ToArray();
            var childDirectories = directory.GetDirectories("*", SearchOption.TopDirectoryOnly).ToList();

            var nodes = new List<DocumentationNode>();

            foreach (var zipFile in directory.GetFiles("*.zip", SearchOption.TopDirectoryOnly))
            {
                var node = InitializeZip(zipFile, parent);
                nodes.Add(node);
                this.nodes.Add(node.CanonicalUrlTitle, node);
                foreach (var child in node.Descendants())
                    this.nodes.Add(child.CanonicalUrlTitle, child);
            }

            foreach (var file in files)
            {
                // Directory documents are skipped here because the subfolder loop below reads them
                // for their own folder.
                if (file.Name == "#.htm" || file.Name == "#.md" || file.Name.StartsWith("."))
                    continue;

                var node = DocumentationNode.CreateFromFile(file, parent);
                this.nodes.Add(node.CanonicalUrlTitle, node);

                nodes.Add(node);
                this.CacheNewTags(node.Tags);

                // Pairs a file with a folder of the same name, compared with case-sensitive
                // equality: "install.md" pairs with "install". Removing the folder keeps the loop
                // below from adding it a second time.
                var childDirectory = childDirectories.SingleOrDefault(dir => dir.Name == IUtil.Files.ReturnEverythingExceptWhatsAfterTheLastDot(file.Name));
                if (childDirectory != null)
                {
                    this.InitializeRecursive(childDirectory, node);
                    childDirectories.Remove(childDirectory);
                }
            }

            foreach (DirectoryInfo directoryInfo in childDirectories)
            {
                if (string.Equals(directoryInfo.Name, "_sgbak", StringComparison.OrdinalIgnoreCase))
                    continue;

                if (directoryInfo.Name.StartsWith("."))
                    continue;

                DocumentationNode docNode;
                // #.htm wins when a folder has both.
                var node = directoryInfo.GetFiles("#.htm").SingleOrDefault() ?? directoryInfo.GetFiles("#.md").SingleOrDefault();
                if (node != null)
                {
                    docNode = DocumentationNode.CreateFromFile(node, parent);
                    docNode.IsDirectoryDocument = true;
                    this.nodes.Add(docNode.CanonicalUrlTitle, docNode);
                    this.CacheNewTags(docNode.Tags);
                }
                else
                    docNode = new DocumentationNode(directoryInfo.Name);

                // The null check means only the first node assigned to a product folder is kept.
                if (parent == this.RootNode && this.ProductRootNodes.ContainsKey(directoryInfo.Name) && this.ProductRootNodes[directoryInfo.Name] == null)
                    this.ProductRootNodes[directoryInfo.Name] = docNode;

                nodes.Add(docNode);
                this.InitializeRecursive(directoryInfo, docNode);
            }

            // OrderBy is stable, so nodes with equal Sequence keep the order zips, then files,
            // then folders.
            foreach (var node in nodes.OrderBy(d => d.Sequence))
                parent.ChildNodes.Add(node);
        }
    }
}
