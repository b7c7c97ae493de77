/*
 * Round-trips Preferences through Write and Read, and checks that a truncated file makes Read
 * throw. Both methods use preferences.xml in the program's base folder. Each test instance
 * snapshots that file's bytes when it is created, and Dispose either restores the snapshot or
 * deletes the file.
 */
using System;
using System.IO;
using System.Linq;
using Ixrodor.Frontend.Configuration;
using Ixrodor.Frontend.Configuration.NgFilter;
using Xunit;

namespace Ixrodor.Tests {
    // Preferences.Read/Write use preferences.xml in the program's folder: keep what was there
    public class PreferencesTests : IDisposable {
        static readonly string FilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "preferences.xml");
        /// <summary>
        /// xUnit creates a new instance for each test, so this snapshot is taken before every test
        /// and restored by Dispose after it.
        /// </summary>
        readonly byte[] saved = File.Exists(FilePath) ? File.ReadAllBytes(FilePath) : null;

        public void Dispose() {
            if (saved != null) {
                File.WriteAllBytes(FilePath, saved);
            } else {
                File.Delete(FilePath);
            }
        }

        [Fact]
        public void WrittenPreferencesReadBackTheSame() {
            var prefs = new Preferences();
            prefs.SaveImagePath = "Pictures";
            prefs.Provider.Nichannel.ReadProxyHost = "proxy.local";
            prefs.NgSettings.Filters = new[] {
                new NgCondition { Target = NgTarget.Hash, Action = NgAction.IgnoreComment, Expression = "AbCd", ExpressionType = NgExpressionType.Wildcard },
            };
            prefs.Affliate.AddPromotionHistory(new BoardKey("127.0.0.1:8080", "livetest"), "ASIN", "B000TEST", "title", "genre", "creator", null, false, "http://127.0.0.1/item", "tag-22", "user", "comment", null);
            Assert.True(prefs.Write());

            var read = Preferences.Read();
            Assert.Equal("Pictures", read.SaveImagePath);
            Assert.Equal("proxy.local", read.Provider.Nichannel.ReadProxyHost);
            // PeerId is never set here, yet it must come back unchanged from the file.
            Assert.Equal(prefs.PeerId, read.PeerId);
            var filter = read.NgSettings.Filters.Single();
            Assert.Equal(NgTarget.Hash, filter.Target);
            Assert.Equal(NgExpressionType.Wildcard, filter.ExpressionType);
            Assert.Equal("AbCd", filter.Expression);
            var product = read.Affliate.GetProducts(new BoardKey("127.0.0.1:8080", "livetest"), 1, 1).Single();
            Assert.Equal("B000TEST", product.ProductId);
            Assert.Equal("tag-22", product.Promotions.Single().AssociateTag);
        }

        [Fact]
        public void ABrokenFileMakesReadThrow() {
            // The file is cut off inside an attribute, so Read throws InvalidOperationException.
            File.WriteAllText(FilePath, "<Preferences version=");
            Assert.Throws<InvalidOperationException>(() => Preferences.Read());
        }
    }
}
