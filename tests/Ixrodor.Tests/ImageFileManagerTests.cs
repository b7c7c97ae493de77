/*
 * Checks ImageFileManager under a temporary SaveImagePath: folders named yyyyMMdd that are 14 or
 * more days old are reported as expired, newer ones and a non-date name are not, and deleting the
 * expired folders removes them along with their contents.
 */
using System;
using System.IO;
using Xunit;

namespace Ixrodor.Tests {
    public class ImageFileManagerTests {
        [Fact]
        public void ExpiredDateFoldersAreFoundAndDeleted() {
            var root = Path.Combine(Path.GetTempPath(), "ixrodor-images-" + Guid.NewGuid().ToString("N"));
            var oldPath = ImageFileManager.SaveImagePath;
            try {
                ImageFileManager.SaveImagePath = root;
                var today = Chronos.Now.Date;
                // Folders for today and for 13, 14 and 40 days ago, plus a non-date name; with a
                // 14-day limit only the 14- and 40-day folders expire, so 13 days is the oldest
                // one kept.
                foreach (var name in new[] { today.ToString("yyyyMMdd"), today.AddDays(-13).ToString("yyyyMMdd"), today.AddDays(-14).ToString("yyyyMMdd"), today.AddDays(-40).ToString("yyyyMMdd"), "livetest" }) {
                    Directory.CreateDirectory(Path.Combine(root, name, "sub"));
                }
                var expired = ImageFileManager.GetExpiredDirectories(14);
                Array.Sort(expired);
                Assert.Equal(new[] { today.AddDays(-40).ToString("yyyyMMdd"), today.AddDays(-14).ToString("yyyyMMdd") }, Array.ConvertAll(expired, Path.GetFileName));

                ImageFileManager.DeleteExpiredDirectories(expired, true);
                Assert.Empty(ImageFileManager.GetExpiredDirectories(14));
                // Left after the deletion: today, 13 days ago, and livetest.
                Assert.Equal(3, Directory.GetDirectories(root).Length);
            } finally {
                // SaveImagePath is static, so it is restored before the temporary tree is removed.
                ImageFileManager.SaveImagePath = oldPath;
                Directory.Delete(root, true);
            }
        }
    }
}
