/*
 * Tests AffiliateSettings: products are listed per board, promotions older than 21 days are left
 * out, and times of day near now come first. Products keep their newest 64 promotions, and at most
 * 120 products are kept. The tests read the seven per-weekday product lists directly to find what
 * AddPromotionHistory stored.
 */
using System;
using System.Linq;
using Ixrodor.Frontend.Configuration;
using Ixrodor.Frontend.Configuration.Settings;
using Xunit;

namespace Ixrodor.Tests {
    public class AffiliateSettingsTests {
        static readonly BoardKey BoardA = new BoardKey("127.0.0.1:8080", "livetest");
        static readonly BoardKey BoardB = new BoardKey("127.0.0.1:8080", "other");

        /// <summary>
        /// Records one promotion and returns the stored ProductInfo, so a test can backdate
        /// LastPromoted or a promotion Timestamp afterwards; First throws if no weekday list holds
        /// the product for that board.
        /// </summary>
        static ProductInfo Add(AffiliateSettings settings, BoardKey board, string id, string tag = null) {
            settings.AddPromotionHistory(board, "ASIN", id, "title " + id, "genre", "creator", null, false, "http://127.0.0.1/" + id, tag, "user", "comment", null);
            return AllProducts(settings).First(p => p.ProductId == id && p.BoardUrl == board.PermanentUrl);
        }

        static ProductInfo[] AllProducts(AffiliateSettings s) {
            return new[] { s.productsOnSun, s.productsOnMon, s.productsOnTue, s.productsOnWed, s.productsOnThu, s.productsOnFri, s.productsOnSat }
                .SelectMany(l => l).ToArray();
        }

        [Fact]
        public void ProductsArePerBoard() {
            var settings = new AffiliateSettings();
            Add(settings, BoardA, "A1");
            Add(settings, BoardB, "B1");
            Assert.Equal(new[] { "A1" }, settings.GetProducts(BoardA, 10, 10).Select(p => p.ProductId));
        }

        [Fact]
        public void ProductsOlderThan21DaysAreLeftOut() {
            var settings = new AffiliateSettings();
            // 22 and 20 days fall on either side of the 21-day cutoff.
            Add(settings, BoardA, "old").LastPromoted = Chronos.Now.AddDays(-22);
            Add(settings, BoardA, "recent").LastPromoted = Chronos.Now.AddDays(-20);
            Assert.Equal(new[] { "recent" }, settings.GetProducts(BoardA, 10, 10).Select(p => p.ProductId));
        }

        [Fact]
        public void NearestTimesOfDayComeFirst() {
            var settings = new AffiliateSettings();
            var now = Chronos.Now;
            Add(settings, BoardA, "-3h").LastPromoted = now.AddHours(-3);
            Add(settings, BoardA, "-1h").LastPromoted = now.AddDays(-7).AddHours(-1);
            Add(settings, BoardA, "-2h").LastPromoted = now.AddHours(-2);
            Add(settings, BoardA, "+1h").LastPromoted = now.AddDays(-1).AddHours(1);
            Add(settings, BoardA, "+2h").LastPromoted = now.AddHours(2);
            // The assertion expects the two nearest times of day before now (-2h, and -1h from a
            // week ago, since only the time of day counts) and the one nearest after (+1h), in
            // time-of-day order; -3h and +2h fall outside those counts.
            Assert.Equal(new[] { "-2h", "-1h", "+1h" }, settings.GetProducts(BoardA, 2, 1).Select(p => p.ProductId));
        }

        [Fact]
        public void PromotionsKeepTheNewest64() {
            var settings = new AffiliateSettings();
            ProductInfo product = null;
            for (int i = 0; i < 70; i++) {
                // All 70 adds use the same id, so they merge into one product: 70 promotions are
                // cut to 64, with the newest (tag69) first.
                product = Add(settings, BoardA, "P", "tag" + i);
            }
            Assert.Equal(64, product.Promotions.Length);
            Assert.Equal("tag69", product.Promotions[0].AssociateTag);
        }

        [Fact]
        public void ProductsKeep120DroppingTheLeastRecentlyPromoted() {
            var settings = new AffiliateSettings();
            // Backdating "first" by a day makes it the least recently promoted, so the 121st
            // product pushes it out.
            Add(settings, BoardA, "first").Promotions[0].Timestamp = Chronos.Now.AddDays(-1);
            for (int i = 0; i < 120; i++) {
                Add(settings, BoardA, "P" + i);
            }
            var products = AllProducts(settings);
            Assert.Equal(120, products.Length);
            Assert.DoesNotContain(products, p => p.ProductId == "first");
        }
    }
}
