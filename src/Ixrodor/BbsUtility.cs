/*
 * Guesses whether a comment body is ASCII art by counting lines that look like drawing.
 */
using System.Linq;

namespace Ixrodor {
    public static class BbsUtility {
        // アスキーアートによく使われる文字
        private const string AsciiArtChars = "＿￣｜／＼´｀∀⊂⊃∩∪ヽﾉﾟДд〃ヾ彡ミ≡从〆ι";

        // 本文がアスキーアートか: 空白の続く行や AA 用の文字の多い行が 2 行以上あり、空行以外の半分以上を占める
        public static bool IsAsciiArt(string[] body) {
            if (body == null) {
                return false;
            }
            var lines = body.Where(line => line != null && line.Trim().Length > 0).ToArray();
            int artLines = lines.Count(IsAsciiArtLine);
            // Example: 5 non-blank lines with 3 art lines gives 6 >= 5, so true. A single art line
            // never qualifies.
            return artLines >= 2 && artLines * 2 >= lines.Length;
        }

        private static bool IsAsciiArtLine(string line) {
            // Runs of two full-width spaces, three half-width spaces, or a mixed pair suggest
            // aligned art.
            if (line.Contains("　　") || line.Contains("   ") || line.Contains(" 　") || line.Contains("　 ")) {
                return true;
            }
            return line.Count(c => AsciiArtChars.IndexOf(c) >= 0) >= 3;
        }
    }
}
