using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

#if Otter
namespace Privobex.Otter.Web
#elif Hedgehog
namespace Privobex.Hedgehog.Web
#elif BuildMaster
namespace Privobex.BuildMaster.Web
#else
namespace ObteLio.Web
#endif
{
    internal abstract class ContentManagerBase<TContentManager, TContentItem> : ContentManagerBase
        where TContentManager : ContentManagerBase<TContentManager, TContentItem>
        where TContentItem : XContentItemBase
    {
        public static TContentManager Instance => instance.Value;

        Dictionary<string, int> tags = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase); 

        protected ContentManagerBase()
        {
        }

        protected sealed override IEnumerator<ContentItemBase> GetEnumerator() => this.GetAllItems().GetEnumerator();

        public abstract IEnumerable<TContentItem> GetAllItems();

        public virtual TContentItem GetItemByCanonicalUrlTitle(string canonicalUrlTitle) => this.GetAllItems().FirstOrDefault(item => canonicalUrlTitle.Equals(item.CanonicalUrlTitle, StringComparison.OrdinalIgnoreCase));

        public IEnumerable<TContentItem> GetItemsByTag(string tag) => this.GetAllItems().Where(item => item.Tags.Contains(tag));

        public IEnumerable<TContentItem> GetItemsByTags(IEnumerable<string> tags)
        {
            if (tags.Contains("buildmaster") || tags.Contains("proget") || tags.Contains("otter"))
            {
                return from item in this.GetAllItems()
                       where EnsureSameProduct(item.Tags, tags)
                       let tagged = new { Item = item, MatchedTagCount = item.Tags.Intersect(tags).Count() }
                       orderby tagged.MatchedTagCount descending, tagged.Item.PublishedDate descending 
                       where tagged.MatchedTagCount >= 2
                       select tagged.Item;
            }
            else
            {
                return from item in tags.SelectMany(t => this.GetItemsByTag(t)).Distinct()
                       let tagged = new { Item = item, MatchedTagCount = item.Tags.Intersect(tags).Count() }
                       orderby tagged.MatchedTagCount descending, tagged.Item.PublishedDate descending 
                       select tagged.Item;
            }
        }

        public IDictionary<string, int> GetTagsAndCounts()
        {
            return new Dictionary<string, int>(this.tags);
        }

        protected static bool EnsureSameProduct(IEnumerable<string> itemTags, IEnumerable<string> searchedTags)
        {
            if (itemTags.Contains("buildmaster", StringComparer.OrdinalIgnoreCase) && searchedTags.Contains("buildmaster", StringComparer.OrdinalIgnoreCase))
                return true;
            else if (itemTags.Contains("proget", StringComparer.OrdinalIgnoreCase) && searchedTags.Contains("proget", StringComparer.OrdinalIgnoreCase))
                return true;
            else if (itemTags.Contains("otter", StringComparer.OrdinalIgnoreCase) && searchedTags.Contains("otter", StringComparer.OrdinalIgnoreCase))
                return true;
            else
                return false;
        }

        protected void CacheNewTags(IEnumerable<string> possibleTags)
        {
            foreach (var tag in possibleTags ?? Enumerable.Empty<string>())
            {
                if (!this.tags.ContainsKey(tag))
                    this.tags.Add(tag, 0);
                this.tags[tag]++;
            }
        }

        private static Lazy<TContentManager> instance = new Lazy<TContentManager>(() => (TContentManager)Activator.CreateInstance(typeof(TContentManager), true), LazyThreadSafetyMode.ExecutionAndPublication);
    }
}
