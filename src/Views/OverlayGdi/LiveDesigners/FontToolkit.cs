/*
 * Abstract text-rendering backend: implementations build a font and a sized canvas, draw text onto
 * that canvas and copy it to a Bitmap, with object types left to each implementation.
 */
using System.Drawing;

namespace Ixrodor.Frontend.Views.OverlayGdi.LiveDesigners {
    public abstract class FontToolkit {
        #region CreateFont
        public abstract object CreateFont(Configuration.FontSettings fontdesc);
        #endregion

        #region CreateCanvas
        public abstract object CreateCanvas(int width, int height);
        #endregion

        #region DrawText
        public abstract void DrawText(object canvas, object font, string text);
        #endregion

        #region BitBlt
        public abstract void BitBlt(object canvas, Bitmap surface);
        #endregion
    }
}
