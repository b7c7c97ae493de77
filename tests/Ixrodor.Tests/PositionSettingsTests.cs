/*
 * Checks PositionSettings.GetProperBounds on the primary screen's working area. Settings left
 * unset keep the caller's rectangle values, and a position far off the screen yields a 640×480
 * rectangle that overlaps the working area.
 */
using System.Drawing;
using System.Windows.Forms;
using Ixrodor.Frontend.Configuration;
using Xunit;

namespace Ixrodor.Tests {
    // Screen needs a display: .ci/run runs the tests under Xvfb.
    public class PositionSettingsTests {
        [Fact]
        public void UnsetValuesKeepTheCallersAndAnOffScreenWindowMovesBack() {
            var area = Screen.PrimaryScreen.WorkingArea;
            // Only X and W are set, so Y 20 and height 200 come from the caller's rectangle.
            var settings = new PositionSettings { X = area.X + 10, W = 300 };
            Assert.Equal(new Rectangle(area.X + 10, area.Y + 20, 300, 200),
                settings.GetProperBounds(new Rectangle(area.X + 1, area.Y + 20, 100, 200)));

            settings = new PositionSettings { X = area.Right + 5000, Y = area.Bottom + 5000 };
            var moved = settings.GetProperBounds(new Rectangle(0, 0, 100, 100));
            Assert.Equal(new Size(640, 480), moved.Size);
            Assert.True(area.IntersectsWith(moved));
        }
    }
}
