using System.Drawing;
using System.Reflection;
using Ixrodor.Frontend.Views.OverlayGdi.LiveDesigners;
using Ixrodor.Win32;
using Xunit;

namespace Ixrodor.Tests {
    public class OverlayTests {
        // A comment crossing the screen right to left as NicoFrame moves it, 40 px/s from rc at t0
        // (slow, so the rows it blocks stay blocked for seconds on a loaded machine).
        class Moving : DynamicFrame {
            readonly Rectangle rc;
            readonly long t0;
            public Moving(DynamicCanvas canvas, Rectangle rc, long t0) : base(canvas) { this.rc = rc; this.t0 = t0; }
            public override Size MaxSize { get { return rc.Size; } }
            public override Rectangle GetLocation(long time) {
                var loc = rc;
                loc.X -= (int)(40 * (time - t0) / Kernel32.PerformanceFrequency);
                return loc;
            }
        }

        // The Nico layout (FlowDesigner.LocateMessage) places a message through this search.
        static Rectangle Locate(Rectangle rect, DynamicCanvas canvas) {
            var method = typeof(DynamicCanvas).Assembly.GetType("Ixrodor.Frontend.LiveDesigner")
                .GetMethod("LocateMessage", BindingFlags.NonPublic | BindingFlags.Static);
            var args = new object[] { rect, canvas };
            method.Invoke(null, args);
            return (Rectangle)args[0];
        }

        [Fact]
        public void NicoPlacementAvoidsMessagesStillOnItsRow() {
            long now = Kernel32.QueryPerformanceCounter();
            var canvas = new DynamicCanvas();
            canvas.Add(new Moving(canvas, new Rectangle(0, 0, 300, 40), now));
            canvas.Add(new Moving(canvas, new Rectangle(100, 40, 300, 30), now));
            // Sixty seconds ago: it has left the row by now.
            canvas.Add(new Moving(canvas, new Rectangle(0, 70, 300, 50), now - 60 * Kernel32.PerformanceFrequency));

            var placed = Locate(new Rectangle(50, 0, 200, 40), canvas);
            Assert.Equal(70, placed.Y);
            Assert.Null(canvas.IntersectsWith(placed, Kernel32.QueryPerformanceCounter()));
        }
    }
}
