using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ObteLio.Web
{
    /// <summary>
    /// An abstract content
    /// </summary>
    public abstract class ContentItemBase
    {
        /// <summary>
        /// Matches any character other than ASCII letters, digits, '-' and '/'; those characters
        /// are removed when a canonical title is built.
        /// </summary>
        public static readonly Regex canonicalTitleRegex = new Regex("[^-a-z0-9/]", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

        protected static string BuildDefaultCanonicalTitle(string title)
        {
            // Trims, turns spaces into hyphens, lowercases, then strips the remaining characters,
            // so " Hello World! " becomes "hello-world". A null title yields an empty string.
            return canonicalTitleRegex.Replace((title ?? string.Empty).Trim().Replace(" ", "-").ToLower(), string.Empty);
        }

        /// <summary>
        /// Gets the main title of the item. This should not be suffixed with the site-name.
        /// </summary>
        public abstract string Title { get; }
        /// <summary>
        /// Gets the first paragraph of the item body.
        /// </summary>
        public abstract string Abstract { get; }
        /// <summary>
        /// Gets the body of the item, without additoinal elements that might be placed around it (such as breadcrumb).
        /// </summary>
        public abstract string BodyXHtml { get; }
        /// <summary>
        /// Gets the body of the item, with all unicode converted to ascii, suitable for indexing.
        /// </summary>
        public virtual string BodyText { get { return null; } }
        /// <summary>
        /// Gets the page's published date/time.
        /// </summary>
        public abstract DateTime PublishedDate { get; }
        /// <summary>
        /// Gets tags for the item.
        /// </summary>
        public abstract IEnumerable<string> Tags { get; }

        public virtual string CanonicalUrlTitle
        {
            get
            {
                return BuildDefaultCanonicalTitle(this.Title);
            }
        }
        /// <summary>
        /// Titles that differ only in case or in removed characters share a key, as "Hello!" and
        /// "hello" both give "hello".
        /// </summary>
        public virtual string ContentKey { get { return this.CanonicalUrlTitle; } }
        public virtual string ContentType { get { return null; } }
        public override string ToString() => this.Title;

        public virtual string AnnouncementTitle { get { return this.Title; } }
        public virtual string AnnouncementBody { get { return this.BodyXHtml; } }
        public virtual string AnnouncementSummary { get { return this.Abstract; } }
        public abstract string AbsoluteUrlPath { get; }
    }
}
