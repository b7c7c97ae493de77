/*
 * Decides whether a new comment is close enough to one already on screen to be left out. The text
 * has repeated characters collapsed. It is then split into noun and verb surface forms by MeCab
 * when libmecab.dll loads, or into two-character pieces otherwise. Condense reports true when at
 * least half the pieces occur in one displayed comment. Native handles are pooled in a static
 * queue: each instance takes one when built, returns it on Dispose, and the pool is destroyed at
 * process exit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Ixrodor.Frontend.Views.OverlayGdi.LiveDesigners;

namespace Ixrodor.Frontend {
    // mecab
    internal class MeCabProxy : DisposableImpl {
        /// <summary>
        /// A native handle paired with the buffer mecab_sparse_tostr3 writes into. The two move
        /// through the pool together.
        /// </summary>
        private struct MeCabSet {
            public IntPtr handle;
            public StringBuilder buffer;
        }

        private const int SIMILARITY_THRETHOULD = 50; 

        private static readonly Encoding ShiftJis;
        /// <summary>
        /// Set once from the load probe; false sends Analyze to the two-character fallback.
        /// </summary>
        private static readonly bool availableMeCab;
        /// <summary>
        /// Handles returned by disposed instances, reused by later ones. Every access locks on the
        /// type.
        /// </summary>
        private static readonly Queue<MeCabSet> queue = new Queue<MeCabSet>();

        [DllImport("libmecab.dll", ExactSpelling = true, CharSet = CharSet.Ansi)]
        private static extern IntPtr mecab_new2(string arg);
        [DllImport("libmecab.dll", ExactSpelling = true, CharSet = CharSet.Ansi)]
        private static extern string mecab_sparse_tostr(IntPtr m, string str);
        [DllImport("libmecab.dll", ExactSpelling = true, CharSet = CharSet.Ansi)]
        private static extern string mecab_sparse_tostr2(IntPtr m, string str, int length);
        [DllImport("libmecab.dll", ExactSpelling = true, CharSet = CharSet.Ansi)]
        private static extern void mecab_sparse_tostr3(IntPtr m, string istr, int ilen, StringBuilder buf, int olen);
        [DllImport("libmecab.dll", ExactSpelling = true, CharSet = CharSet.Ansi)]
        private static extern void mecab_destroy(IntPtr m);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool FreeLibrary(IntPtr hModule);

        private bool stub;
        private MeCabSet mecab;

        static MeCabProxy() {
            ShiftJis = Encoding.GetEncoding("shift_jis");

            // libmecab.dll が読み込めるかどうかで利用可能か判断する
            availableMeCab = false;
            // Loading and at once freeing the library only tests that it can be found. The real
            // binding happens on the first P/Invoke call.
            IntPtr moduleHandle = LoadLibrary("libmecab.dll");
            if (moduleHandle != IntPtr.Zero) {
                FreeLibrary(moduleHandle);
                availableMeCab = true;
            }

            AppDomain.CurrentDomain.ProcessExit += CurrentDomain_ProcessExit;
        }

        static private void CurrentDomain_ProcessExit(object sender, EventArgs e) {
            lock (typeof(MeCabProxy)) {
                while (queue.Count > 0) {
                    var mecab = queue.Dequeue();
                    mecab_destroy(mecab.handle);
                }
            }
        }

        public MeCabProxy() {
            // Stub is fixed at construction, so a preference change affects only instances built
            // later.
            this.stub = !Program.Preferences.ShrinkSimilarComments;

            if (!stub && availableMeCab) {
                lock (typeof(MeCabProxy)) {
                    if (queue.Count == 0) {
                        // An empty pool means a fresh handle with a 2000-character buffer. Without
                        // the library the handle stays zero.
                        mecab.handle = mecab_new2("");
                        mecab.buffer = new StringBuilder(2000);
                    } else {
                        mecab = queue.Dequeue();
                    }
                }
            }
        }

        protected override void DisposeImpl() {
            // A zero handle means nothing was taken, so nothing goes back. Clearing the fields
            // makes a second Dispose do nothing.
            if (mecab.handle != IntPtr.Zero) {
                lock (typeof(MeCabProxy)) {
                    queue.Enqueue(mecab);
                }
                mecab.handle = IntPtr.Zero;
                mecab.buffer = null;
            }
        }

        /// <summary>
        /// cat is one MeCab feature list split on commas; only a first field of noun or verb
        /// passes.
        /// </summary>
        private static bool IsInterestedCategory(string[] cat) {
            switch (cat[0]) {
                case "名詞":
                case "動詞":
                    // 名詞と動詞だけ残ってりゃ充分だろ
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// For example, "aabbbc" becomes "abc" and "wwww" becomes "w".
        /// </summary>
        private static string PreprocessToken(string s) {
            if (s.Length == 0) {
                return "";
            }

            if (s.Length == 1) {
                return s;
            }

            var sb = new StringBuilder();
            sb.Append(s[0]);
            for (int i = 1; i < s.Length; i++) {
                if (s[i] != s[i - 1]) {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }

        private string[] Analyze(string text) {
            if (stub) {
                return null;
            }

            // mecab が使えない場合は 2 文字ずつの N-gram で単語を分割する
            if (availableMeCab) {
                // The input length is passed as its Shift_JIS byte count, and the buffer capacity
                // as the output limit.
                var textLength = ShiftJis.GetByteCount(text);
                mecab_sparse_tostr3(mecab.handle, text, textLength, mecab.buffer, mecab.buffer.Capacity);
                var str = mecab.buffer.ToString();

                // 名詞と動詞の表層形だけを取り出す
                var lines =
                    from e in str.Split(new[] { '\r', '\n' })
                    select e.Split('\t');
                // Each output line is surface, tab, then comma-separated features. Lines without a
                // tab, such as the end marker, are skipped.
                var surfaces =
                    from e in lines
                    where e.Length > 1
                    where IsInterestedCategory(e[1].Split(','))
                    select e[0];
                return surfaces.ToArray();
            } else if (text.Length <= 1) {
                return new[] { text };
            } else {
                // "abcd" gives "ab", "bc", "cd". Text of one character or none comes back as
                // itself.
                var xs = new string[text.Length - 1];
                for (int i = 0; i < text.Length - 1; i++) {
                    // 2文字ずつで食う
                    xs[i] = text.Substring(i, 2);
                }
                return xs;
            }
        }

        // text は省略したい文章
        // canvas は正規のコメント描画と省略コメントを管理しているものであること
        public bool Condense(string text, DynamicCanvas canvas) {
            if (stub) {
                return false;
            }

            var set = canvas.ToStringList();

            // mecab に投げる前に同じ文字が連続するものを一つにする
            var words = Analyze(PreprocessToken(text));
            foreach (var item in set) {
                // 今表示しているコメントに 50%でも一緒なのがあったら削る
                var foundCount = 0;
                foreach (string w in words) {
                    if (item.Contains(w)) {
                        foundCount++;
                    }
                }
                // This is an integer form of at least half. With 4 words and 2 found, 200 >= 200,
                // so true is returned at the first such comment.
                if (100 * foundCount >= SIMILARITY_THRETHOULD * words.Length) {
                    return true;
                }
            }
            return false;
        }
    }
}
