/*
 * Visualet that lays itself out each frame as an 8-pixel strip along one edge of its parent and
 * records the time of its first layout. Over one second, measured with the performance counter, it
 * fades a light blue fill from 75 percent opacity down to zero.
 */
using System.Drawing;
using System.Windows.Forms;
using Ixrodor.Gfx;
using Ixrodor.Visualite;
using Ixrodor.Win32;

namespace Ixrodor.Overlay {
    /// <summary>
    /// 親の一辺に沿って光る帯。一秒かけて消え、消えたら木から外れます。
    /// </summary>
    public class AttachNotify : Visualet {
        private const int Thickness = 8;
        private const double Duration = 1.0;

        private readonly AnchorStyles edge;
        /// <summary>
        /// 0 means the animation has not started; the first LayoutSelf fills it in.
        /// </summary>
        private long startTime;

        public AttachNotify(AnchorStyles edge) {
            this.edge = edge;
        }

        private double GetProgress(long time) {
            // Counter ticks divided by ticks per second give seconds, which are then divided by
            // Duration; half a second in gives 0.5.
            return (double) (time - this.startTime) / Kernel32.PerformanceFrequency / Duration;
        }

        protected override bool LayoutSelf(Visualet mother, long time) {
            if (this.startTime == 0) {
                this.startTime = time;
            }
            switch (this.edge) {
                case AnchorStyles.Left:
                    this.MoveTo(0, 0);
                    this.SizeTo(Thickness, mother.Height);
                    break;
                case AnchorStyles.Right:
                    this.MoveTo(mother.Width - Thickness, 0);
                    this.SizeTo(Thickness, mother.Height);
                    break;
                case AnchorStyles.Top:
                    this.MoveTo(0, 0);
                    this.SizeTo(mother.Width, Thickness);
                    break;
                // Bottom and any other value, including combined flags, place the strip at the
                // bottom edge.
                default:
                    this.MoveTo(0, mother.Height - Thickness);
                    this.SizeTo(mother.Width, Thickness);
                    break;
            }
            // Returns false once a full Duration has passed since the first layout.
            return this.GetProgress(time) < 1.0;
        }

        protected override void Draw(DrawContext context) {
            float alpha = (float) (1.0 - this.GetProgress(context.Time));
            if (alpha <= 0) {
                return;
            }
            // At progress 0.5 the brush alpha is 0.5 × 0.75 = 0.375, about 96 of 255. A new brush
            // is created and disposed each frame.
            using (var brush = context.Surface.CreateBrush(alpha * 0.75f, 0.4f, 0.8f, 1.0f)) {
                context.Context.FillRectangle(brush, this.ContentBox);
            }
        }
    }
}
