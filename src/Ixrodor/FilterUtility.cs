/*
 * Splits the filter on spaces, ideographic spaces and tabs, then keeps the items where any word
 * appears in any of the item's strings. Both sides pass through the same normalizer first.
 * Filtering is lazy: the selector runs only as the result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ixrodor {
    // 板やスレッドの一覧を検索欄の語で絞る
    public static class FilterUtility {
        private static readonly char[] separators = { ' ', '　', '\t' };

        // 空白で区切った語のどれかが selector の返す文字列のどれかに含まれるものを返す (大文字小文字は区別しない)
        public static IEnumerable<T> FilterCollection<T>(string filterText, IEnumerable<T> collection, Func<T, string[]> selector) {
            return FilterCollection(filterText, collection, text => text, selector);
        }

        // normalizer で語と文字列をそろえてから比べる
        public static IEnumerable<T> FilterCollection<T>(string filterText, IEnumerable<T> collection, Func<string, string> normalizer, Func<T, string[]> selector) {
            // A null or blank filter gives no words, so the collection comes back unchanged.
            var words = (filterText ?? "").Split(separators, StringSplitOptions.RemoveEmptyEntries).Select(normalizer).ToArray();
            if (words.Length == 0) {
                return collection;
            }
            return collection.Where(item => {
                var texts = selector(item).Where(text => text != null).Select(normalizer).ToArray();
                // Example: the filter "news 速報" keeps an item whose strings include "Breaking
                // News", since one word is enough and case is ignored.
                return words.Any(word => texts.Any(text => text.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0));
            });
        }

        // 全角英数を半角に、半角カナを全角にし (NFKC)、小文字にする
        public static string NormalizeText(string text) {
            // Null becomes an empty string.
            return (text ?? "").Normalize(NormalizationForm.FormKC).ToLowerInvariant();
        }
    }
}
