/*
 * Holds a tree of overlay nodes and runs layout, drawing, mouse routing and disposal over it. The
 * render thread calls Layout, which first accepts children queued by EnqueueChild and binds them
 * to the surface, then lets each child decide whether it stays. Render then walks the tree
 * depth-first, drawing each parent before its children in layer order. Mouse and hit-test calls
 * walk the children in reverse, translating the point into each child's coordinates. Bind records
 * the current surface so that children added later with AddChild are bound at once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ixrodor.Gfx;

namespace Ixrodor.Visualite {
    /// <summary>
    /// オーバーレイに描く木構造の節。子は層 (layer) の小さい順に並び、その順に描かれ、
    /// マウスは上の層から順に調べます。位置は親の左上からの座標です。
    /// 子の追加・削除と配置・描画は描画スレッドで行い、他のスレッドからは EnqueueChild で子を渡します。
    /// </summary>
    public class Visualet : IDisposable {
        // WM_NCHITTEST の値
        protected const int HTCAPTION = 2;

        /// <summary>
        /// Layer is stored beside the child so that Insert can keep the list ordered without asking
        /// the child.
        /// </summary>
        private struct Entry {
            public int Layer;
            public Visualet Child;
        }

        /// <summary>
        /// children is sorted by ascending Layer and guarded by its own lock. newcomers holds
        /// queued children under a separate lock, so EnqueueChild never waits on layout or binding.
        /// </summary>
        private readonly List<Entry> children = new List<Entry>();
        private readonly List<Entry> newcomers = new List<Entry>();
        private Visualet parent;
        private int x, y, width, height;
        private Device boundDevice;
        private Canvas boundCanvas;
        private Surface boundSurface;
        /// <summary>
        /// bound becomes true only after Bind with a non-null surface. AddChild uses it, together
        /// with the stored device, canvas and surface, to bind new children.
        /// </summary>
        private bool bound;
        private bool disposed;

        #region 位置と大きさ

        public int X {
            get { return this.x; }
        }

        public int Y {
            get { return this.y; }
        }

        // 右端
        public int X1 {
            // X1 and Y1 are exclusive ends: a node at x 10 with width 5 covers x 10 to 14.
            get { return this.x + this.width; }
        }

        // 下端
        public int Y1 {
            get { return this.y + this.height; }
        }

        public int Width {
            get { return this.width; }
        }

        public int Height {
            get { return this.height; }
        }

        public Size Size {
            get { return new Size(this.width, this.height); }
        }

        // 自分の座標での内容の矩形
        public Rectangle ContentBox {
            get { return new Rectangle(0, 0, this.width, this.height); }
        }

        /// <summary>
        /// Coordinates are in the parent's space, and nothing here triggers a redraw or a new
        /// layout.
        /// </summary>
        public void MoveTo(int x, int y) {
            this.x = x;
            this.y = y;
        }

        public void SizeTo(int width, int height) {
            this.width = width;
            this.height = height;
        }

        public void SizeTo(Size size) {
            this.SizeTo(size.Width, size.Height);
        }

        #endregion

        #region 子

        public Visualet Parent {
            get { return this.parent; }
        }

        public int ChildCount {
            get {
                lock (this.children) {
                    return this.children.Count;
                }
            }
        }

        // 範囲外 (その間に子が減った時) は null
        public Visualet GetChildAt(int index) {
            lock (this.children) {
                if (index < 0 || index >= this.children.Count) {
                    return null;
                }
                return this.children[index].Child;
            }
        }

        // 同じ層では後から加えた子が上になる。自分がサーフェスに結びついていれば子も結びつける
        public void AddChild(int layer, Visualet child) {
            this.Insert(layer, child);
            // When this node is unbound, the child is left as it is, and a later Bind on this node
            // reaches it through the recursion over children.
            if (this.bound) {
                child.Bind(this.boundDevice, this.boundCanvas, this.boundSurface);
            }
        }

        // 他のスレッドから子を渡す。描画スレッドの AcceptNewChildren で加わる
        public void EnqueueChild(int layer, Visualet child) {
            // Only the queue is touched here, so this is the member meant for other threads. The
            // child joins children on the next Layout.
            lock (this.newcomers) {
                this.newcomers.Add(new Entry { Layer = layer, Child = child });
            }
        }

        public void AcceptNewChildren(Device device, Canvas canvas, Surface surface) {
            Entry[] entries;
            // The queue is copied and cleared under its lock and then inserted and bound outside
            // that lock, so Bind work does not hold up EnqueueChild callers.
            lock (this.newcomers) {
                if (this.newcomers.Count == 0) {
                    return;
                }
                entries = this.newcomers.ToArray();
                this.newcomers.Clear();
            }
            foreach (var entry in entries) {
                this.Insert(entry.Layer, entry.Child);
                // Children are bound to the arguments whatever the value of this.bound.
                entry.Child.Bind(device, canvas, surface);
            }
        }

        // 取り除くだけで破棄はしない
        public void RemoveChild(Visualet child) {
            lock (this.children) {
                // Only the first entry holding this child is removed, and a child that is not
                // found is ignored.
                int index = this.children.FindIndex(e => e.Child == child);
                if (index < 0) {
                    return;
                }
                this.children.RemoveAt(index);
            }
            child.parent = null;
        }

        private void Insert(int layer, Visualet child) {
            lock (this.children) {
                // The search goes back from the end past entries with a higher layer, so the new
                // child lands after every entry of equal layer. For example, layers [0, 1, 1, 3]
                // with a new layer 1 stop at index 3 and give [0, 1, 1, 1 (new), 3].
                int index = this.children.Count;
                while (index > 0 && this.children[index - 1].Layer > layer) {
                    index--;
                }
                this.children.Insert(index, new Entry { Layer = layer, Child = child });
            }
            child.parent = this;
        }

        /// <summary>
        /// Returns a copy so that callers can iterate while children are added or removed, as
        /// Layout does when it removes a child in the middle of its loop.
        /// </summary>
        private Visualet[] GetChildren() {
            lock (this.children) {
                var result = new Visualet[this.children.Count];
                for (int i = 0; i < result.Length; i++) {
                    result[i] = this.children[i].Child;
                }
                return result;
            }
        }

        #endregion

        #region サーフェス

        // 自分と子孫をサーフェスに結びつける。null はサーフェスから離す
        public void Bind(Device device, Canvas canvas, Surface surface) {
            this.boundDevice = device;
            this.boundCanvas = canvas;
            this.boundSurface = surface;
            // Binding with a null surface clears bound, so later AddChild calls stop binding
            // children.
            this.bound = surface != null;
            // The node's own BindSurface runs before any of its children are bound.
            this.BindSurface(device, canvas, surface);
            foreach (var child in this.GetChildren()) {
                child.Bind(device, canvas, surface);
            }
        }

        // サーフェスに結びついた資源を作り直す
        protected virtual void BindSurface(Device device, Canvas canvas, Surface surface) {
        }

        #endregion

        #region 配置と描画

        // 既定では親と時刻を渡す。false を返すと親から外されて破棄される
        public virtual bool LayoutSelf(DrawContext context) {
            // Subclasses can override either overload. The base chain ends in true, so a node
            // stays unless an override returns false.
            return this.LayoutSelf(this.parent, context.Time);
        }

        protected virtual bool LayoutSelf(Visualet mother, long time) {
            return true;
        }

        /// <summary>
        /// 新しい子を受け入れ、子孫を上から順に配置します。LayoutSelf が false を返した子は外して破棄します。
        /// </summary>
        public void Layout(DrawContext context) {
            // Newcomers are accepted first so that a child queued since the last frame is laid out
            // in this same pass.
            this.AcceptNewChildren(context.Device, context.Canvas, context.Surface);
            foreach (var child in this.GetChildren()) {
                // A child is laid out before its own children, and the recursive Layout call then
                // accepts that child's newcomers.
                if (!child.LayoutSelf(context)) {
                    this.RemoveChild(child);
                    // Dispose also disposes the removed child's whole subtree and any children
                    // still queued for it.
                    child.Dispose();
                    continue;
                }
                child.Layout(context);
            }
        }

        /// <summary>
        /// 自分を描いてから子を層の順に描きます。それぞれ自分の左上を原点として描きます。
        /// </summary>
        public void Render(DrawContext context) {
            this.Render(context, 0, 0);
        }

        /// <summary>
        /// originX and originY are absolute positions in root coordinates, accumulated over the
        /// ancestors. For example, a child at (10, 5) inside a parent drawn at (100, 40) is drawn
        /// at (110, 45).
        /// </summary>
        private void Render(DrawContext context, int originX, int originY) {
            // The shared DrawContext is moved before every node draws, because the previous node
            // left its own origin in it.
            context.MoveOrigin(originX, originY);
            this.Draw(context);
            foreach (var child in this.GetChildren()) {
                // Children are drawn in list order, so higher layers are drawn over lower ones.
                child.Render(context, originX + child.X, originY + child.Y);
            }
        }

        protected virtual void Draw(DrawContext context) {
            this.Draw(context.Context, context.CursorPos, context.Time);
        }

        protected virtual void Draw(Context g, Point cursorpos, long time) {
        }

        #endregion

        #region マウス

        private bool Contains(int x, int y) {
            // x and y are in the parent's coordinates, matching this node's own x and y fields.
            return x >= this.x && x < this.X1 && y >= this.y && y < this.Y1;
        }

        // 上の層の子から順に渡し、処理されたら true
        public virtual bool ProcessMouseMessage(Form form, int x, int y, ref System.Windows.Forms.Message msg) {
            var list = this.GetChildren();
            // Reverse order visits the highest layer first and, within a layer, the child added
            // last. For example, a point (50, 30) with a 20×20 child at (40, 20) is passed to that
            // child as (10, 10).
            for (int i = list.Length - 1; i >= 0; i--) {
                var child = list[i];
                if (child.Contains(x, y) && child.ProcessMouseMessage(form, x - child.x, y - child.y, ref msg)) {
                    return true;
                }
            }
            // In the base implementation the node never handles the message itself and only
            // forwards it to children.
            return false;
        }

        public virtual bool OnMouseDoubleClick(Form form, int x, int y, MouseButtons button) {
            var list = this.GetChildren();
            for (int i = list.Length - 1; i >= 0; i--) {
                var child = list[i];
                if (child.Contains(x, y) && child.OnMouseDoubleClick(form, x - child.x, y - child.y, button)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 点 (自分の座標) の WM_NCHITTEST の値を、上の層の子から順に調べて返します。どれも決めなければ 0 です。
        /// </summary>
        public int HitTest(int x, int y) {
            var list = this.GetChildren();
            for (int i = list.Length - 1; i >= 0; i--) {
                var child = list[i];
                if (child.Contains(x, y)) {
                    // A child that returns 0 lets the siblings beneath it, and finally this node,
                    // decide.
                    int code = child.HitTest(x - child.x, y - child.y);
                    if (code != 0) {
                        return code;
                    }
                }
            }
            return this.GetInteractionTypeAt(x, y);
        }

        // 点 (自分の座標) の WM_NCHITTEST の値。0 は決めない
        protected virtual int GetInteractionTypeAt(int x, int y) {
            return 0;
        }

        #endregion

        #region 破棄

        // 子孫 (受け入れ前の子も) を破棄してから自分の資源を放す
        public void Dispose() {
            // A second call returns at once, so disposing a node that its parent has already
            // disposed has no further effect.
            if (this.disposed) {
                return;
            }
            this.disposed = true;
            Entry[] pending;
            lock (this.newcomers) {
                // Queued children never reached children, so they are taken here to be disposed as
                // well.
                pending = this.newcomers.ToArray();
                this.newcomers.Clear();
            }
            var list = this.GetChildren();
            // The list is emptied before the children are disposed, so any call made during
            // disposal sees no children.
            lock (this.children) {
                this.children.Clear();
            }
            foreach (var child in list) {
                child.parent = null;
                child.Dispose();
            }
            foreach (var entry in pending) {
                entry.Child.Dispose();
            }
            // Subclass resources are released last, after all descendants.
            this.DisposeSelf();
        }

        protected virtual void DisposeSelf() {
        }

        #endregion
    }
}
