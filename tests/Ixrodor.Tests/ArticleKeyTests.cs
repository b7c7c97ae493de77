/*
 * Checks that an article key survives a round trip through its text form, including with an about:
 * prefix in front, and is not equal to ArticleKey.Invalid.
 */
using Ixrodor;
using Xunit;

namespace Ixrodor.Tests {
    public class ArticleKeyTests {
        [Fact]
        public void ToStringParsesBackToTheSameKey() {
            var key = new ArticleKey(new BoardKey("127.0.0.1:8080", "livetest"), "1700000000");
            Assert.Equal(key, ArticleKey.Parse(key.ToString()));
            Assert.Equal(key, ArticleKey.Parse("about:" + key));
            Assert.NotEqual(ArticleKey.Invalid, key);
        }
    }
}
