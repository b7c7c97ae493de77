/*
 * Builds overlay comment visualets from text that is pre-rendered into a Canvas and then moved
 * over time. LiveMessage measures text with room for an edge offset derived from font size, and
 * renders it with an optional own-comment or reply highlight. It ties a Texture to whatever
 * surface it is bound to, and returns the canvas to its designer on disposal. NicoMessage takes
 * its position at each layout from a DynamicFrame; NicoFrame moves leftward at constant speed from
 * its creation time. DynamicCanvas keeps live frames under a lock, so new frames can be checked
 * for overlap and old ones flushed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Ixrodor.Visualite;
using Ixrodor.Gfx;

namespace Ixrodor.Frontend.Views.OverlayGdi.LiveDesigners {
    internal abstract class LiveMessage : Visualet {
        protected readonly LiveDesigner designer;
        protected readonly Canvas Image;
        protected readonly Size ImageSize;
        public readonly long CreationTime;
        public readonly string Text;
        public readonly bool myComment;
        public readonly bool replyForMe;

        protected Texture Texture;

        #region static shadow offset

        /// <summary>
        /// The edge offset scales with font size: a 20 pt font with FontEdgeOffset 10 gives 2.0.
        /// </summary>
        static float getShadowOffset(TextFormat font) {
            return font.SizeInPoints * Program.Preferences.OverlayWindow.FontEdgeOffset / 100.0f;
        }

        #endregion

        #region static measurements

        /// <summary>
        /// テキストサイズを測定します。
        /// </summary>
        public static Size MeasureSize(string s, TextFormat font) 
            => MeasureSize(s, font, getShadowOffset(font));

        /// <summary>
        /// テキストサイズを測定します。
        /// </summary>
        public static Size MeasureSize(string s, TextFormat font, float delta) {
            SizeF fm = font.MeasureText(s, float.PositiveInfinity, float.PositiveInfinity);
            // The offset is rounded up and added on both sides to leave room for the edge: a 100.3
            // by 24.1 measurement with delta 1.5 gives 105 by 29.
            double deltaPlus = Math.Ceiling(delta), cx = Math.Ceiling(fm.Width + deltaPlus * 2), cy = Math.Ceiling(fm.Height + deltaPlus * 2);

            return new Size((int)cx, (int)cy);
        }

        #endregion

        #region static shadow offset with

        static float getShadowOffset(Font font) {
            return font.SizeInPoints * Program.Preferences.OverlayWindow.FontEdgeOffset / 100.0f;
        }

        #endregion

        #region static measurements with
        /// <summary>
        /// テキストサイズを測定します。
        /// </summary>
        public static Size MeasureSize(string s, Graphics g, Font font) 
            => MeasureSize(s, g, font, getShadowOffset(font));

        /// <summary>
        /// テキストサイズを測定します。
        /// </summary>
        public static Size MeasureSize(string s, Graphics g, Font font, float delta) {
            // The passed Graphics is given the overlay's rendering settings before measuring, so
            // the size matches how text is drawn; these settings stay set on the caller's
            // Graphics.
            g.TextRenderingHint = Program.Preferences.OverlayWindow.TextRenderingHint;
            g.SmoothingMode     = Program.Preferences.OverlayWindow.RenderingSmoothingMode;
            g.PixelOffsetMode   = Program.Preferences.OverlayWindow.RenderingPixelOffsetMode;
            
            SizeF fm            = g.MeasureString(s, font);
            double deltaPlus    = Math.Ceiling(delta), cx = Math.Ceiling(fm.Width + deltaPlus * 2), cy = Math.Ceiling(fm.Height + deltaPlus * 2);

            return new Size((int)cx, (int)cy);
        }

        #endregion

        #region static Condense ~ Mecab
        /// <summary>
        /// テキストを圧縮可能かの検査
        /// </summary>
        public static bool Condense(string text, DynamicCanvas canvas) {
            // Any MeCab failure, including an access violation, is logged to the console and
            // reported as false.
            try {
                using (MeCabProxy mecab = new MeCabProxy()) {
                    return mecab.Condense(text, canvas);
                }
            } catch (AccessViolationException ave) {
                Console.WriteLine("MeCab Failed: " + ave.ToString());
            } catch (Exception e) {
                Console.WriteLine("MeCab Failed: " + e.ToString());
            }

            return false;
        }
        #endregion

        public LiveMessage(LiveDesigner designer, string msg, bool myComment, bool replyForMe, Canvas surface) {
            this.designer = designer;
            this.Text        = msg;
            this.myComment   = myComment;
            this.replyForMe  = replyForMe;
            this.Image       = surface;
            this.ImageSize   = surface.Size;
            // The visualet starts at the full surface size; subclasses may resize it during
            // layout.
            this.SizeTo(this.ImageSize);

            // Creation time is in performance counter ticks, not a DateTime.
            this.CreationTime = Win32.Kernel32.QueryPerformanceCounter();
        }

        protected override void DisposeSelf() {
            // Unbinding first disposes the texture, before the bitmap goes back to the designer.
            this.BindSurface(null, null, null);
            designer.ReturnBitmap(this.Image);
            base.DisposeSelf();
        }

        protected override void BindSurface(Device device, Canvas canvas, Surface surface) {
            // A texture belongs to one surface: the old one is disposed on each rebind, and a null
            // surface leaves Texture null until the next bind.
            Utility.DisposeIfNotNull(this.Texture);
            this.Texture = null;

            base.BindSurface(device, canvas, surface);

            if (surface != null) {
                this.Texture = surface.CreateTexture(this.Image);
            }
        }

        public void DrawInContext(DrawContext context) {
            this.Draw(context);
        }


        public void Render(TextFormat font, Color foreColor, Color edgeColor) {
            float delta = getShadowOffset(font);

            using (Surface surface = this.Image.CreateSurface()) {
                using (Context context = surface.BeginDraw()) {
                    context.Clear();
                    // Own comments get a blue background and replies to the user get red; own
                    // takes precedence when both flags are set.
                    if (this.myComment) {
                        context.Fill(surface.Toolkit.BlueBrush, this.ContentBox);
                    } else if (this.replyForMe) {
                        context.Fill(surface.Toolkit.RedBrush, this.ContentBox);
                    }
                    RenderText(this.Text, context, font, surface.CreateSharedBrush(foreColor),
                               surface.CreateSharedBrush(edgeColor), delta);
                }
            }
        }

        static void RenderText(string s, Context g, TextFormat font, Gfx.Brush brush, Gfx.Brush edge, float delta) {
            // Text starts at ceil(delta) on both axes, matching the padding MeasureSize adds, so
            // the edge is not clipped at the top or left.
            int pos = (int)Math.Ceiling(delta);
            if (Program.Preferences.OverlayWindow.FontEdged) {
                g.DrawEdgedText(s, font, brush, edge, pos, pos, delta);
            } else {
                g.DrawString(s, font, brush, pos, pos);
            }
        }
    }

    internal sealed class NicoMessage : LiveMessage {
        private readonly DynamicFrame frame;
        static readonly System.Drawing.Imaging.ImageAttributes ia;
        static readonly System.Drawing.Imaging.ColorMatrix cm;

        static NicoMessage()
        {
            ia = new System.Drawing.Imaging.ImageAttributes();
            cm = new System.Drawing.Imaging.ColorMatrix();

            cm.Matrix00 = 1.0f;
            cm.Matrix11 = 1.0f;
            cm.Matrix22 = 1.0f;
            cm.Matrix33 = 1.0f;
            cm.Matrix44 = 1.0f;
        }

        public NicoMessage(NicoDesigner designer, string msg, bool myComment, bool replyForMe, Canvas surface, DynamicFrame frame)
            : base(designer, msg, myComment, replyForMe, surface) {
            this.frame = frame;
        }

        protected override void DisposeSelf() {
            // Removing the frame from its canvas keeps disposed messages out of later overlap
            // checks.
            this.frame.canvas.Remove(this.frame);
            base.DisposeSelf();
        }

        protected override void BindSurface(Device device, Canvas canvas, Surface surface) {
            base.BindSurface(device, canvas, surface);
        }

        protected override bool LayoutSelf(Visualet mother, long time) {
            // Frame coordinates are relative to the parent's right edge: with parent width 1280
            // and frame X -300, the message is placed at 980. It stays in layout while its right
            // edge X1 is past zero, that is, until it leaves the left side.
            Rectangle loc = this.frame.GetLocation(time);
            this.MoveTo(loc.X + mother.Width, loc.Y);
            this.SizeTo(loc.Width, loc.Height);
            return this.X1 > 0;
        }

        protected override void Draw(DrawContext context) {
            Context g = context.Context;
            long timestamp = context.Time;

            if (this.Texture == null) {
                return;
            }

            Rectangle src = new Rectangle(Point.Empty, this.ImageSize);
            Rectangle dst = new Rectangle(Point.Empty, this.Size);

            if (!context.Alpha) {
                g.DrawImageUnscaled(this.Texture, dst);
                return;
            }

            // Transparency is a percentage, so 25 gives alpha 0.75 and 100 makes the message
            // invisible.
            float alpha = 1.0f - Program.Preferences.OverlayWindow.Transparency / 100.0f;

            g.DrawImage(this.Texture, dst, src.X, src.Y, src.Width, src.Height, GraphicsUnit.Pixel, alpha);
        }
    }

    public abstract class DynamicFrame {
        /// <summary>
        /// The canvas this frame is registered with, which NicoMessage uses to remove the frame on
        /// dispose.
        /// </summary>
        public DynamicCanvas canvas;

        public abstract System.Drawing.Size MaxSize { get; }
        public abstract Rectangle GetLocation(long time);

        public DynamicFrame(DynamicCanvas canvas) {
            this.canvas = canvas;
        }


    }

    internal class NicoFrame: DynamicFrame {
        public readonly Rectangle rc;
        public readonly Vector v;
        public readonly long startTime;
        public readonly string text;    

        public NicoFrame(DynamicCanvas canvas, Rectangle rc, string text)
            : base(canvas) {
            double sec = Program.Preferences.OverlayWindow.NicoStyle.PassingTime;
            // The speed covers 640 plus the frame width within PassingTime seconds, moving
            // leftward: width 160 and 4 s give -200 pixels per second.
            double x = -(640 + rc.Width) / sec;
            double y = 0;

            this.rc = rc;
            this.v.x = x;
            this.v.y = y;
            this.startTime = Win32.Kernel32.QueryPerformanceCounter();
            this.text = text;
        }

        #region override System.Drawing.Size MaxSize
        /// <summary>
        /// Returns the text, so DynamicCanvas.ToStringList lists frames by their messages.
        /// </summary>
        public override string ToString() {
            return this.text;
        }

        public override Size MaxSize {
            get { return rc.Size; }
        }
        #endregion



        public override Rectangle GetLocation(long time) {
            Rectangle loc = this.rc;
            // Elapsed ticks divided by PerformanceFrequency give seconds; at -200 px/s, 2 s moves
            // the frame 400 pixels left, truncated to an int.
            loc.X += (int)(this.v.x * (time - this.startTime) / Win32.Kernel32.PerformanceFrequency);
            loc.Y += (int)(this.v.y * (time - this.startTime) / Win32.Kernel32.PerformanceFrequency);
            return loc;
        }


    }

    public class DynamicCanvas {
        /// <summary>
        /// Every member locks this list before reading or changing it.
        /// </summary>
        private readonly LinkedList<DynamicFrame> items = new LinkedList<DynamicFrame>();

        public string[] ToStringList() {
            lock (items) {
                string[] list = new string[items.Count];
                int index = 0;
                for (LinkedListNode<DynamicFrame> node = items.First; node != null; node = node.Next) {
                    list[index++] = node.Value.ToString();
                }
                return list;
            }
        }

        public void Add(DynamicFrame frame) {
            lock (items) {
                // New frames go first, so iteration visits the newest frame first.
                items.AddFirst(frame);
            }
        }

        /// <summary>
        /// Returns the overlap with the first (newest) frame that covers rc at the given time, or
        /// null when no frame overlaps it by a positive area.
        /// </summary>
        public Rectangle? IntersectsWith(Rectangle rc, long time) {
            lock (items) {
                foreach (DynamicFrame item in items) {
                    Rectangle loc = item.GetLocation(time);
                    loc.Intersect(rc);
                    if (loc.Width > 0 && loc.Height > 0) {
                        return loc;
                    }
                }
                return null;
            }
        }

        public int GetIntersectCount(Rectangle rc, long time) {
            int count = 0;

            lock (items) {
                foreach (DynamicFrame item in items) {
                    if (rc.IntersectsWith(item.GetLocation(time))) {
                        ++count;
                    }
                }
                return count;
            }
        }

        public void Remove(DynamicFrame item) {
            lock (items) {
                items.Remove(item);
            }
        }

        public void Flush(Rectangle rc, long time) {
            lock (items) {
                LinkedListNode<DynamicFrame> node, next;
                for (node = items.First; node != null; node = next) {
                    next = node.Next;
                    // Frames that no longer overlap rc at the given time are dropped; next is read
                    // before removal because Remove detaches the node.
                    if (!rc.IntersectsWith(node.Value.GetLocation(time))) {
                        items.Remove(node);
                    }
                }
            }
        }
    }
}
