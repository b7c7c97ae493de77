/*
 * Checks where AlignmentSetting.GetLocation places a 30×20 child in a 100×50 parent.
 */
using System.Drawing;
using Ixrodor.Frontend.Configuration;
using Xunit;

namespace Ixrodor.Tests {
    public class AlignmentSettingTests {
        [Theory]
        [InlineData(ContentAlignment.TopLeft, 0, 0)]
        [InlineData(ContentAlignment.MiddleCenter, 35, 15)]
        [InlineData(ContentAlignment.BottomRight, 70, 30)]
        [InlineData(ContentAlignment.TopRight, 70, 0)]
        [InlineData(ContentAlignment.BottomCenter, 35, 30)]
        public void AlignmentPlacesTheChildInTheParent(ContentAlignment alignment, int x, int y) {
            // Center takes half the free space, (100-30)/2 = 35 and (50-20)/2 = 15; right and
            // bottom take all of it, 70 and 30.
            Assert.Equal(new Point(x, y), new AlignmentSetting(alignment).GetLocation(new Size(100, 50), new Size(30, 20)));
        }
    }
}
