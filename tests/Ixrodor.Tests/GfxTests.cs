/*
 * Checks the GDI drawing backend and the Visualite layout tree by reading pixels back from canvas
 * bitmaps. The tests cover text coverage and measurement, edged text and blending of a half-alpha
 * image, BitmapCache lending exact sizes and reusing returned canvases, Visualet layout with a
 * dead child removed and children drawn in layer order, and HSI conversion round-tripping RGB. Box
 * is a test Visualet that logs its drawing and disposal and can report itself dead during layout.
 */
using System.Collections.Generic;
using System.Drawing;
using Ixrodor.Gfx;
using Ixrodor.Gfx.Gdi;
using Ixrodor.Visualite;
using Xunit;

namespace Ixrodor.Tests {
    public class GfxTests {
        /// <summary>
        /// Counts the pixels in area that have any alpha; after Clear only the pixels that were
        /// drawn count.
        /// </summary>
        static int CountOpaque(Canvas canvas, Rectangle area) {
            int count = 0;
            for (int y = area.Top; y < area.Bottom; y++)
                for (int x = area.Left; x < area.Right; x++)
                    if (canvas.Bitmap.GetPixel(x, y).A > 0) count++;
            return count;
        }

        [Fact]
        public void TextMarksThePixelsItCoversAndMeasuresByLength() {
            using (var device = new GdiDevice())
            using (var font = device.CreateTextFormat("DejaVu Sans", FontWeight.Normal, 20f))
            using (var canvas = device.CreateCanvas(200, 60)) {
                // A longer string must measure wider, and the measured height is at least the font
                // height.
                var size = font.MeasureText("Ixrodor");
                Assert.True(font.MeasureText("Ixrodor Ixrodor").Width > size.Width);
                Assert.True(font.Height > 0 && size.Height >= font.Height);
                using (var surface = canvas.CreateSurface())
                using (var g = surface.BeginDraw()) {
                    g.Clear();
                    g.DrawString("Ixrodor", font, surface.Toolkit.WhiteBrush, 10, 10);
                }
                // Ceiling rounds the measured box outward to whole pixels. The text must cover
                // more than 20 pixels inside it, and growing the box by 2 pixels on each side must
                // take in every opaque pixel on the canvas, so nothing is drawn farther out.
                var covered = Rectangle.Ceiling(new RectangleF(10, 10, size.Width, size.Height));
                Assert.True(CountOpaque(canvas, covered) > 20);
                Assert.Equal(CountOpaque(canvas, new Rectangle(0, 0, 200, 60)), CountOpaque(canvas, Rectangle.Inflate(covered, 2, 2)));
            }
        }

        [Fact]
        public void EdgedTextAndHalfAlphaImagesBlend() {
            using (var device = new GdiDevice())
            using (var font = device.CreateTextFormat("DejaVu Sans", FontWeight.Bold, 40f))
            using (var canvas = device.CreateCanvas(120, 80))
            using (var image = new Bitmap(10, 10)) {
                using (var gi = Graphics.FromImage(image)) gi.Clear(Color.Red);
                using (var surface = canvas.CreateSurface())
                using (var g = surface.BeginDraw())
                using (var texture = surface.CreateTexture(image)) {
                    g.Clear();
                    g.DrawEdgedText("I", font, surface.Toolkit.WhiteBrush, surface.Toolkit.BlackBrush, 10, 0, 3f);
                    g.DrawImage(texture, new Rectangle(100, 60, 10, 10), 0, 0, 10, 10, GraphicsUnit.Pixel, 0.5f);
                }
                // 縦棒の中ほどの行: 外から順に透明、縁 (黒)、文字 (白)
                int row = 40;
                var colours = new List<Color>();
                for (int x = 0; x < 100; x++) colours.Add(canvas.Bitmap.GetPixel(x, row));
                // first is the leftmost fully opaque pixel on the row and white is the leftmost
                // near-white one; the edge must come before the letter, and neither may be at the
                // row's first pixel.
                int first = colours.FindIndex(c => c.A == 255);
                int white = colours.FindIndex(c => c.A == 255 && c.R > 240 && c.G > 240);
                Assert.True(first > 0 && white > first);
                Assert.True(colours[first].R < 40, "edge is black");
                // At half opacity the red image gives an alpha near 128, while its red stays full
                // and green stays near zero.
                var half = canvas.Bitmap.GetPixel(105, 65);
                Assert.InRange(half.A, 120, 135);
                Assert.True(half.R > 240 && half.G < 10);
            }
        }

        // メッセージはキャンバス全体を自分の大きさへ描くので、使い回しても求めた大きさちょうどで貸す
        [Fact]
        public void BitmapCacheLendsCanvasesOfTheAskedSizeAndReusesReturnedOnes() {
            using (var device = new GdiDevice())
            using (var cache = new BitmapCache(device)) {
                // A 203×41 lease is returned, then a 150×41 lease gets its own canvas of exactly
                // that size, and a second 203×41 lease gets the returned canvas back.
                var first = cache.LeaseBitmap(203, 41);
                Assert.Equal(new Size(203, 41), first.Size);
                cache.ReturnBitmap(first);
                Assert.Equal(new Size(150, 41), cache.LeaseBitmap(150, 41).Size);
                Assert.Same(first, cache.LeaseBitmap(203, 41));
            }
        }

        /// <summary>
        /// Logs its name when drawn and when disposed; layout puts it at its fixed place and
        /// returns Alive.
        /// </summary>
        sealed class Box : Visualet {
            readonly Color color; readonly Rectangle place; readonly List<string> log; readonly string name;
            public bool Alive = true;
            public Box(string name, Color color, Rectangle place, List<string> log) {
                this.name = name; this.color = color; this.place = place; this.log = log;
            }
            protected override bool LayoutSelf(Visualet mother, long time) {
                MoveTo(place.X, place.Y);
                SizeTo(place.Size);
                return Alive;
            }
            protected override void Draw(DrawContext context) {
                log.Add(name);
                using (var brush = context.Surface.CreateBrush(color))
                    context.Context.FillRectangle(brush, ContentBox);
            }
            protected override void DisposeSelf() { log.Add(name + " disposed"); }
        }

        [Fact]
        public void VisualetsLayOutAndDrawChildrenInLayerOrder() {
            var log = new List<string>();
            var root = new Visualet();
            root.SizeTo(40, 40);
            var top = new Box("top", Color.Blue, new Rectangle(10, 10, 10, 10), log);
            var bottom = new Box("bottom", Color.Red, new Rectangle(5, 5, 20, 20), log);
            var gone = new Box("gone", Color.Green, new Rectangle(0, 0, 40, 40), log) { Alive = false };
            // Layers 5 and -1 put bottom before top whatever the order they are added in; gone is
            // queued with EnqueueChild rather than added.
            root.AddChild(5, top);
            root.AddChild(-1, bottom);
            root.EnqueueChild(9, gone);
            var inner = new Box("inner", Color.Lime, new Rectangle(1, 1, 2, 2), log);
            top.AddChild(0, inner);

            using (var device = new GdiDevice())
            using (var canvas = device.CreateCanvas(40, 40))
            using (var surface = canvas.CreateSurface())
            using (var g = surface.BeginDraw()) {
                var dc = new DrawContext(device, canvas, surface, g, 1, true, Point.Empty);
                // gone returns false from layout, so it is disposed before anything draws, which
                // leaves two children with bottom at index 0.
                root.Layout(dc);
                root.Render(dc);
                Assert.Equal(new[] { "gone disposed", "bottom", "top", "inner" }, log);
                Assert.Equal(2, root.ChildCount);
                Assert.Same(bottom, root.GetChildAt(0));
                // (6,6) lies only inside bottom; (15,15) is where top covers bottom; (11,11) is
                // inner at its own (1,1) offset from top's (10,10).
                Assert.Equal(Color.Red.ToArgb(), canvas.Bitmap.GetPixel(6, 6).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), canvas.Bitmap.GetPixel(15, 15).ToArgb());
                Assert.Equal(Color.Lime.ToArgb(), canvas.Bitmap.GetPixel(11, 11).ToArgb());
            }
            // Disposing the root reaches the grandchild as well.
            root.Dispose();
            Assert.Contains("inner disposed", log);
        }

        [Fact]
        public void HsiColourConvertsBackToTheSameRgb() {
            // Each colour must come back with the same ARGB after going from RGB to HSI and back.
            foreach (var c in new[] { Color.FromArgb(200, 30, 90), Color.DarkBlue, Color.FromArgb(12, 250, 130), Color.Gray }) {
                Assert.Equal(c.ToArgb(), HsiColorConverter.ToHsiColor(c).ToRgbColor().ToArgb());
            }
            var hsi = HsiColorConverter.ToHsiColor(Color.Red);
            // Setting red's hue to 120 gives pure green, which is Color.Lime.
            hsi.H = 120;
            Assert.Equal(Color.Lime.ToArgb(), hsi.ToRgbColor().ToArgb());
        }
    }
}
