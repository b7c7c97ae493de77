/*
 * Drawing operations on a surface, with a transform that starts from Origin. GdiContext implements
 * them over a GDI+ Graphics and undoes its own setting changes when disposed.
 */
using System;
using System.Drawing;

namespace Ixrodor.Gfx {
    // サーフェスへの描画
    public abstract class Context : IDisposable {
        /// <summary>
        /// ResetTransform() が戻る座標変換の原点。Visualet が自分を描く前に自分の位置を設定します。
        /// </summary>
        internal PointF Origin { get; set; }

        // アスキーアートの字形と字幅を崩さない文字描画にするかどうか
        public abstract bool AsciiArtCompatible { get; set; }

        // 全体を透明にする
        public abstract void Clear();

        // 矩形の画素をブラシの色で置き換える (半透明の色も下と混ぜない)
        public abstract void Fill(Brush brush, Rectangle rect);

        // 矩形をブラシの色で塗り重ねる
        public abstract void FillRectangle(Brush brush, Rectangle rect);

        public abstract void DrawString(string text, TextFormat format, Brush brush, float x, float y);

        public void DrawEdgedText(string text, TextFormat format, Brush brush, Brush edge, float x, float y) {
            // Draws a one-pixel edge, delta 1.
            this.DrawEdgedText(text, format, brush, edge, x, y, 1.0f);
        }

        // 太さ delta の縁取りをつけて描く
        public abstract void DrawEdgedText(string text, TextFormat format, Brush brush, Brush edge, float x, float y, float delta);

        public abstract void DrawImage(Texture texture, float x, float y, float width, float height);

        public void DrawImage(Texture texture, Rectangle dest, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit unit) {
            // Alpha 1 draws fully opaque.
            this.DrawImage(texture, dest, srcX, srcY, srcWidth, srcHeight, unit, 1.0f);
        }

        // 不透明度 alpha (0 から 1) を掛けて描く
        public abstract void DrawImage(Texture texture, Rectangle dest, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit unit, float alpha);

        // 拡大縮小せずに dest の位置へ描き、dest の大きさで切り取る
        public abstract void DrawImageUnscaled(Texture texture, Rectangle dest);

        // テクスチャの source 部分を target へ描く
        public abstract void DrawTexture(Texture texture, Rectangle source, Rectangle target, float alpha);

        // 座標変換を Origin への平行移動だけに戻す
        public abstract void ResetTransform();

        /// <summary>
        /// Scale and translate add to the current transform; ResetTransform discards both.
        /// </summary>
        public abstract void ScaleTransform(float sx, float sy);

        public abstract void TranslateTransform(float dx, float dy);

        /// <summary>
        /// In GdiContext, this restores the Graphics state saved when the context was created.
        /// </summary>
        public abstract void Dispose();
    }
}
