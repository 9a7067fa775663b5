/*
 * Holds a git ref and commit, with null replaced by empty, and derives display forms: an
 * eight-character commit prefix and the ref's last path segment.
 */
using System;

namespace ObteLio.Web
{
    public sealed class GitInfo
    {
        public GitInfo(string @ref, string commit)
        {
            this.Commit = commit ?? string.Empty;
            this.Ref = @ref ?? string.Empty;
        }

        public string Commit { get; }
        public string ShortCommit => this.Commit.Substring(0, Math.Min(8, this.Commit.Length));
        public string Ref { get; }
        public string Branch
        {
            get
            {
                // For example, refs/heads/main gives main. A ref with no slash, or ending in one,
                // is returned whole.
                var index = this.Ref.LastIndexOf('/');
                if (index < 0 || index >= this.Ref.Length - 1)
                    return this.Ref;
                else
                    return this.Ref.Substring(index + 1);
            }
        }
    }
}
