/*
 * Turns a wildcard pattern into an anchored Regex. The pattern is escaped first, then the escaped
 * * and ? become .* and ., e.g. a?c* gives ^a.c.*$.
 */
using System.Text.RegularExpressions;

namespace System.Text.WildcardExpression {
    // ワイルドカード (* は任意の文字列、? は任意の一文字) を文字列全体に一致させる正規表現
    public class Wildcard : Regex {
        public Wildcard(string pattern, RegexOptions options)
            : base(ToRegexPattern(pattern), options) {
        }

        private static string ToRegexPattern(string pattern) {
            return "^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
        }
    }
}
