/*
 * Overlay element that draws the current comment delay as outlined text in a fixed 120 by 64 box
 * at 12,12. It owns a text format and two brushes that are recreated whenever a drawing surface is
 * bound.
 */
using System.Drawing;
using Ixrodor.Gfx;
using Ixrodor.Visualite;

namespace Ixrodor.Frontend.Views.OverlayGdi.Visualets {
    // 遅延グラフ
    sealed class DelayGraph : Visualet {
        readonly DataScheduler scheduler;
        readonly Borders borders;
        TextFormat tfStatus;
        Gfx.Brush brushWhite;
        Gfx.Brush brushBlack;

        public DelayGraph(DataScheduler scheduler, Borders borders) {
            this.scheduler = scheduler;
            this.borders = borders;
        }

        protected override void DisposeSelf() {
            this.BindSurface(null, null, null);
        }

        /// <summary>
        /// Old resources are released before new ones are made, so rebinding does not pile them up.
        /// A null surface leaves all three null, which is how DisposeSelf releases them.
        /// </summary>
        protected override void BindSurface(Device device, Canvas canvas, Surface surface) {
            Utility.DisposeIfNotNull(tfStatus);
            Utility.DisposeIfNotNull(brushBlack);
            Utility.DisposeIfNotNull(brushWhite);
            tfStatus = null;
            brushBlack = null;
            brushWhite = null;

            if (surface != null) {
                tfStatus = device.CreateTextFormat("ＭＳ Ｐゴシック", FontWeight.Regular, 16.0f);
                brushBlack = surface.CreateBrush(Color.Black);
                brushWhite = surface.CreateBrush(Color.White);
            }
        }

        protected override bool LayoutSelf(Visualet mother, long time) {
            this.MoveTo(12, 12);
            this.SizeTo(120, 64);
            return true;
        }

        protected override void Draw(Context g, Point cursorpos, long time) {
            // 次のいずれかに当てはまる場合のみ見えるようにする:
            // * 遅延グラフのオプションが有効
            // * 枠線が表示されている
            if (!Program.Preferences.OverlayWindow.DrawCommentDelay) {
                if (borders == null || !borders.Visible) {
                    return;
                }
            }

            var delay = scheduler.CurrentDelay.TotalSeconds;
            // One decimal place: a delay of 12.34 seconds shows as 12.3.
            var text = string.Format("遅延: {0:0.0} 秒", delay);
            g.DrawEdgedText(text, tfStatus, brushWhite, brushBlack, 1.0f, 1.0f);
        }
    }
}
