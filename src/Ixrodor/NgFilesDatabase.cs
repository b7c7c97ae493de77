/*
 * Loads the hash list into a dictionary on first use, under a lock, and answers a lookup by
 * hashing the given bytes with MD5 and looking up the lowercase hex digest. Setting DataFilePath
 * drops the loaded table, so the next lookup reloads it from the new path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Ixrodor {
    // NG 画像の一覧。プログラムに添付されたデータファイル (ngfiles.txt) を内容のハッシュ (MD5) で照合する。
    // 一行一件: "MD5(16 進 32 桁)<TAB>説明"。'#' で始まる行と空行は読み飛ばす
    public static class NgFilesDatabase {
        private static readonly object sync = new object();
        private static string dataFilePath = Path.Combine(
            Path.GetDirectoryName(typeof(NgFilesDatabase).Assembly.Location), "ngfiles.txt");
        /// <summary>
        /// null means the table is not loaded yet.
        /// </summary>
        private static Dictionary<string, string> records;

        // データファイルの場所。変えると次の照合で読み直す
        public static string DataFilePath {
            get { return dataFilePath; }
            set {
                lock (sync) {
                    dataFilePath = value;
                    records = null;
                }
            }
        }

        public static int RecordCount {
            get { return Records.Count; }
        }

        // 一致したレコード (説明、無ければハッシュ) を返す。一致しなければ null
        public static string IsMatch(byte[] data) {
            // The whole array is hashed on each call. A miss returns null, which is also every
            // result when the data file is missing and the table is empty.
            string hash;
            using (var md5 = MD5.Create()) {
                hash = ToHex(md5.ComputeHash(data));
            }
            string record;
            return Records.TryGetValue(hash, out record) ? record : null;
        }

        private static Dictionary<string, string> Records {
            get {
                lock (sync) {
                    if (records == null) {
                        records = Load(dataFilePath);
                    }
                    return records;
                }
            }
        }

        private static Dictionary<string, string> Load(string path) {
            // Keys are case-insensitive, so uppercase hashes in the file match the lowercase
            // digest from ToHex.
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (!File.Exists(path)) {
                return result;
            }
            foreach (var line in File.ReadAllLines(path, Encoding.UTF8)) {
                var text = line.Trim();
                if (text.Length == 0 || text.StartsWith("#", StringComparison.Ordinal)) {
                    continue;
                }
                // Splits at the first tab only, so a description may itself contain tabs.
                var fields = text.Split(new[] { '\t' }, 2);
                var hash = fields[0].Trim();
                // Only the length is checked, not that the characters are hex; a key with other
                // characters never matches a digest.
                if (hash.Length != 32) {
                    continue;
                }
                // A later line with the same hash overwrites the earlier one, and an empty
                // description falls back to the hash.
                result[hash] = fields.Length > 1 && fields[1].Trim().Length > 0 ? fields[1].Trim() : hash;
            }
            return result;
        }

        private static string ToHex(byte[] bytes) {
            var builder = new StringBuilder(bytes.Length * 2);
            foreach (var b in bytes) {
                // Two lowercase hex digits per byte, so a 16-byte MD5 gives 32 characters.
                builder.Append(b.ToString("x2"));
            }
            return builder.ToString();
        }
    }
}
