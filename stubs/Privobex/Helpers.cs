// Stand-in for the maker's library: general helpers the site's files reach without a using line.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public static class AH
{
    /// <summary>
    /// Returns the first value that is neither null nor empty.
    /// </summary>
    public static string CoalesceString(params string[] values)
    {
        foreach (var value in values)
        {
            if (!string.IsNullOrEmpty(value))
                return value;
        }

        return null;
    }

    public static int? ParseInt(string s) => int.TryParse(s, out int value) ? value : (int?)null;

    public static T NullIf<T>(T value, T nullValue) where T : class => Equals(value, nullValue) ? null : value;
}

/// <summary>
/// A regular expression that is built on first use.
/// </summary>
public sealed class LazyRegex
{
    private readonly Lazy<Regex> regex;

    public LazyRegex(string pattern, RegexOptions options)
    {
        this.regex = new Lazy<Regex>(() => new Regex(pattern, options));
    }

    public Match Match(string input) => this.regex.Value.Match(input);
    public Match Match(string input, int startat) => this.regex.Value.Match(input, startat);
    public string Replace(string input, MatchEvaluator evaluator) => this.regex.Value.Replace(input, evaluator);
}

public static class DictionaryExtensions
{
    public static TValue GetValueOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key)
    {
        return dictionary.TryGetValue(key, out var value) ? value : default;
    }
}
