/*
 * Carries what one frame's drawing needs through the Visualet tree: the graphics objects, the
 * frame time, whether alpha is usable and the cursor position. Visualet.Render calls MoveOrigin
 * before each node draws, so CursorPos and Context.Origin refer to the node that is currently
 * drawing.
 */
using System.Drawing;
using Ixrodor.Gfx;

namespace Ixrodor.Visualite {
    /// <summary>
    /// 一コマの描画の状態。Time は高分解能カウンタの値、CursorPos は描いている Visualet から見たマウスの位置です。
    /// </summary>
    public class DrawContext {
        private readonly Device device;
        private readonly Canvas canvas;
        private readonly Surface surface;
        private readonly Context context;
        private readonly long time;
        private readonly bool alpha;
        /// <summary>
        /// The cursor in root coordinates is kept so that each MoveOrigin computes from it rather
        /// than from the previous node's value.
        /// </summary>
        private readonly Point rootCursorPos;

        public DrawContext(Device device, Canvas canvas, Surface surface, Context context, long time, bool alpha, Point cursorPos) {
            this.device = device;
            this.canvas = canvas;
            this.surface = surface;
            this.context = context;
            this.time = time;
            this.alpha = alpha;
            this.rootCursorPos = cursorPos;
            this.CursorPos = cursorPos;
        }

        public Device Device {
            get { return this.device; }
        }

        public Canvas Canvas {
            get { return this.canvas; }
        }

        public Surface Surface {
            get { return this.surface; }
        }

        public Context Context {
            get { return this.context; }
        }

        public long Time {
            get { return this.time; }
        }

        // アルファ ブレンドで描けるかどうか
        public bool Alpha {
            get { return this.alpha; }
        }

        public Point CursorPos { get; private set; }

        // 描く Visualet の原点 (ルートからの位置) に合わせて、原点とマウスの位置を移す
        internal void MoveOrigin(int x, int y) {
            // For example, a root cursor of (100, 50) and an origin of (30, 20) give a CursorPos
            // of (70, 30).
            this.CursorPos = new Point(this.rootCursorPos.X - x, this.rootCursorPos.Y - y);
            // Context may be null, and then only the cursor position moves.
            if (this.context != null) {
                this.context.Origin = new PointF(x, y);
                this.context.ResetTransform();
            }
        }
    }
}
