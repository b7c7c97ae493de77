/*
 * Decides where downloaded images are stored: a root under the program folder, optionally split
 * into a date folder, a board folder and a thread folder in that order. It also takes file names
 * from URLs and fixes extensions to match the decoded image format. It finds date folders older
 * than a retention period and deletes them or sends them to the recycle bin. The static settings
 * are plain properties read at each call, so a change applies to the next save.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.VisualBasic.FileIO;

namespace Ixrodor {
    // 保存画像のフォルダ構成 (保存先/日付/板/スレッド) とファイル名、期限切れフォルダの整理
    public static class ImageFileManager {
        // 日付フォルダの名前
        private const string DateFormat = "yyyyMMdd";

        /// <summary>
        /// Lowercase list that IsImageFileExtension checks after lowercasing its input.
        /// </summary>
        private static readonly string[] imageExtensions = { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".tif", ".tiff" };

        // 画像形式ごとの拡張子 (先頭が付け足すもの)
        private static readonly Dictionary<Guid, string[]> formatExtensions = new Dictionary<Guid, string[]> {
            { ImageFormat.Jpeg.Guid, new[] { ".jpg", ".jpeg" } },
            { ImageFormat.Png.Guid, new[] { ".png" } },
            { ImageFormat.Gif.Guid, new[] { ".gif" } },
            { ImageFormat.Bmp.Guid, new[] { ".bmp" } },
            { ImageFormat.Tiff.Guid, new[] { ".tif", ".tiff" } },
            { ImageFormat.Icon.Guid, new[] { ".ico" } },
        };

        static ImageFileManager() {
            // By default images go to an Images folder and are grouped by date only.
            SaveImagePath = "Images";
            GroupImagesByDate = true;
        }

        // 保存先。相対パスはプログラムのフォルダから数える
        public static string SaveImagePath { get; set; }

        public static bool GroupImagesByDate { get; set; }
        public static bool GroupImagesByBoard { get; set; }
        public static bool GroupImagesByArticle { get; set; }

        private static string RootPath {
            // Path.Combine returns SaveImagePath itself when it is absolute, so an absolute
            // setting ignores the program folder.
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SaveImagePath); }
        }

        // 保存から daysToHold 日を過ぎた日付フォルダ (今日を 1 日目と数える)
        public static string[] GetExpiredDirectories(int daysToHold) {
            if (!Directory.Exists(RootPath)) {
                return new string[0];
            }
            // limit is today minus daysToHold: with 3, a folder named for three days ago matches
            // and one for two days ago is kept. Only direct children whose name parses exactly as
            // yyyyMMdd are candidates, and other names are skipped.
            var limit = Chronos.Now.Date.AddDays(-daysToHold);
            return Directory.GetDirectories(RootPath)
                .Where(dir => {
                    DateTime date;
                    return DateTime.TryParseExact(Path.GetFileName(dir), DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                        && date <= limit;
                })
                .ToArray();
        }

        // フォルダを中身ごと削除するか、ごみ箱に送る
        public static void DeleteExpiredDirectories(string[] directories, bool deleteCompletely) {
            foreach (var dir in directories) {
                if (deleteCompletely) {
                    // Recursive delete; an exception on one folder ends the loop and leaves the
                    // remaining folders in place.
                    Directory.Delete(dir, true);
                } else {
                    // Uses the Visual Basic file system API because Directory offers no
                    // recycle-bin option; only error dialogs are shown.
                    FileSystem.DeleteDirectory(dir, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
                }
            }
        }

        // URL の最後の部分をファイル名にする (使えない文字は _ に置き換える)
        public static string ExtractFileNameFromUrl(Uri url) {
            // Example: /img/cat%20pic.png/ becomes "cat pic.png"; a bare "/" leaves the name
            // empty, and the host is used instead.
            var path = Uri.UnescapeDataString(url.AbsolutePath).TrimEnd('/');
            var name = path.Substring(path.LastIndexOf('/') + 1);
            if (String.IsNullOrEmpty(name)) {
                name = url.Host;
            }
            foreach (var c in Path.GetInvalidFileNameChars()) {
                name = name.Replace(c, '_');
            }
            return name;
        }

        // 保存するファイルのパス。フォルダはここで作る。board / article が null ならその段を省く
        public static string GetStoreFilePath(Board board, Article article, string entryName) {
            var dir = RootPath;
            if (GroupImagesByDate) {
                // The date folder follows the current time at the call, not the time of the post.
                dir = Path.Combine(dir, Chronos.Now.ToString(DateFormat, CultureInfo.InvariantCulture));
            }
            if (GroupImagesByBoard && board != null) {
                dir = Path.Combine(dir, board.Name);
            }
            if (GroupImagesByArticle && article != null) {
                dir = Path.Combine(dir, article.Key.Name);
            }
            // CreateDirectory creates every missing level and does nothing for levels that already
            // exist.
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, entryName);
        }

        // 画像形式に合う拡張子が無ければ付け足す
        public static string SupplyProperExtention(string entryName, Guid imageFormat) {
            string[] extensions;
            if (!formatExtensions.TryGetValue(imageFormat, out extensions)) {
                return entryName;
            }
            var ext = Path.GetExtension(entryName).ToLowerInvariant();
            // The comparison is lowercase, so "A.JPEG" is kept. With the JPEG format, "photo"
            // becomes "photo.jpg" and "x.png" becomes "x.png.jpg"; formats missing from the table
            // leave the name unchanged.
            return extensions.Contains(ext) ? entryName : entryName + extensions[0];
        }

        // ".jpg" のようにピリオドから始まる拡張子 (大文字小文字は問わない)
        public static bool IsImageFileExtension(string extension) {
            return extension != null && imageExtensions.Contains(extension.ToLowerInvariant());
        }

        public static void Save(Board board, Article article, string entryName, byte[] data) {
            // Creates the folders first, then overwrites any file with the same name.
            File.WriteAllBytes(GetStoreFilePath(board, article, entryName), data);
        }
    }
}
