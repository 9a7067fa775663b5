using System;
using System.Linq;
using System.Web;
using Privobex.Web.Handlers;
using Privobex.Web.PageFree;
using Newtonsoft.Json;

#if Otter
namespace Privobex.Otter.Web.SimpleHandlers
#elif Hedgehog
namespace Privobex.Hedgehog.Web.SimpleHandlers
#elif BuildMaster
namespace Privobex.BuildMaster.Web.SimpleHandlers
#else
namespace ObteLio.Web.SimpleHandlers
#endif
{
    [CanonicalUrl("/tree.json")]
    internal sealed class DocsNavigationTreeHandler : SimpleHandler
    {
        protected override string ResponseContentType => "application/json";

        protected override void ProcessRequest(HttpContext context)
        {
            string selectedPath = context.Request.QueryString["path"];
            if (string.IsNullOrEmpty(selectedPath))
                throw new InvalidOperationException("path must be specified in the query string");

            var pathParts = selectedPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (pathParts.Length < 3)
                throw new InvalidOperationException("path must have at least 3 parts e.g. /docs/buildmaster/builds");

            string productName = pathParts[1];

            var root = DocumentationManager.Instance.ProductRootNodes[productName];

            bool indent = context.Request.QueryString["indent"] != null || context.Request.QueryString.GetValues(null)?.Contains("indent") == true;

            using (var writer = new JsonTextWriter(context.Response.Output) { Formatting = indent ? Formatting.Indented : Formatting.None })
            {
                writer.WriteStartObject();
                writer.WritePropertyName("tree");
                writer.WriteStartObject();
                writer.WritePropertyName("nodes");
                writer.WriteStartArray();

                foreach (var node in root.ChildNodes.OrderBy(i => i.Sequence))
                {
                    WriteRecursive(writer, node, selectedPath);
                }

                writer.WriteEndArray();
                writer.WriteEndObject();
                writer.WriteEndObject();

                writer.Flush();
            }
        }

        private static void WriteRecursive(JsonWriter writer, DocumentationNode node, string selectedPath)
        {
            writer.WriteStartObject();

            writer.WritePropertyName("name");
            writer.WriteValue(node.Title);

            writer.WritePropertyName("description");
            writer.WriteValue(node.SubTitle);

            writer.WritePropertyName("href");
            writer.WriteValue(node.AbsoluteUrlPath);

            writer.WritePropertyName("placeholder");
            writer.WriteValue(node.IsPlaceholder);

            writer.WritePropertyName("expanded");
            writer.WriteValue(selectedPath.StartsWith(node.AbsoluteUrlPath, StringComparison.OrdinalIgnoreCase));

            bool selected = string.Equals(selectedPath, node.AbsoluteUrlPath, StringComparison.OrdinalIgnoreCase);
            writer.WritePropertyName("selected");
            writer.WriteValue(selected);

            writer.WritePropertyName("nodes");
            writer.WriteStartArray();
            foreach (var child in node.ChildNodes.OrderBy(i => i.Sequence))
            {
                WriteRecursive(writer, child, selectedPath);
            }
            writer.WriteEndArray();

            writer.WritePropertyName("headings");
            writer.WriteStartArray();
            if (selected)
            {
                foreach (var heading in node.GetHeadings())
                {
                    writer.WriteStartObject();
                    writer.WritePropertyName("id");
                    writer.WriteValue(heading.id);
                    writer.WritePropertyName("title");
                    writer.WriteValue(heading.title);
                    writer.WriteEndObject();
                }
            }
            writer.WriteEndArray();

            writer.WriteEndObject();
        }
    }
}
