/*
 * Watches comments received by a DataManager for image URLs and shows those images on the overlay
 * or in a floating viewer. A written comment's lines go through ProcessCommentBody, which starts
 * downloads. PreprocessImageUrl reuses an already saved file, and ProcessImageData checks the
 * bytes against the NG database, decodes them and may save them. ReceiveImage either hands each
 * image to the viewer or queues it. LayoutSelf takes one queued image whenever no texture is
 * cached and scales it into a reusable 480-pixel bitmap and texture. Draw fades that texture out
 * and then discards it, which lets the next queued image in, and also shows an NG record-count
 * banner for about three seconds.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Ixrodor.Gfx;
using Ixrodor.Visualite;

namespace Ixrodor.Frontend.Views.OverlayGdi.Visualets {
    internal sealed class UrlImage: Visualet {
        private const int CACHING_IMAGE_SIZE = 480;
        private static readonly Regex reUrl = new Regex(@"(h?t)?(?<tps>tps?://\S+\.\w{3,4})", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled);
        /// <summary>
        /// Shared by all instances and disposed when the application exits. A URL is downloaded
        /// only when Add returns true, so URLs the cache still holds are skipped.
        /// </summary>
        private static readonly CacheList<string> urlcache = new CacheList<string>(TimeSpan.FromMinutes(30), "UrlImage:urlcache");
        private readonly DataManager manager;
        private readonly ImageView viewer;
        /// <summary>
        /// Zero means the banner has not started, a positive value holds its start time, and -1
        /// means it has finished and will not show again.
        /// </summary>
        private long bannerStart;
        private Bitmap cachedimg;
        private Texture cachedtex;
        private Size imagesize;
        private long imagetime;
        private int ngDetectCount;
        static UrlImage() {
            System.Windows.Application.Current.Exit += Application_Exit;
        }
        private static void Application_Exit(object sender, System.Windows.ExitEventArgs e) {
            urlcache.Dispose();
        }
        public UrlImage(DataManager manager, IWin32Window owner) {
            this.manager = manager;
            this.viewer = new ImageView(owner);
            // A single premultiplied-ARGB bitmap, reused for every image, is the source each
            // texture is created from.
            this.cachedimg = new Bitmap(CACHING_IMAGE_SIZE, CACHING_IMAGE_SIZE, PixelFormat.Format32bppPArgb);
            manager.OnReceiveComment += manager_OnReceiveComment;
        }
        /// <summary>
        /// Detaches from the manager and cancels this instance's downloads. BindSurface(null, null,
        /// null) drops the texture, and every bitmap still queued is disposed.
        /// </summary>
        protected override void DisposeSelf() {
            manager.OnReceiveComment -= manager_OnReceiveComment;
            DownloadManager.CancelAsync(this);
            BindSurface(null, null, null);
            cachedimg.Dispose();
            foreach (var x in images.FlushLocked()) {
                x.Dispose();
            }
        }
        private void manager_OnReceiveComment(ArticleKey articleKey, Comment comment) {
            if (!comment.Type.IsWritten()) {
                return;
            }
            var body = comment.Body;
            ProcessCommentBody(articleKey, body);
        }
        private void ProcessCommentBody(ArticleKey articleKey, string[] body) {
            if (!Program.Preferences.SaveImage && !Program.Preferences.OverlayWindow.ShowImage) {
                return;
            }
            foreach (var line in body) {
                // A cheap ordinal search skips lines with no "://" before the regex runs.
                int tps = line.IndexOf("://", StringComparison.Ordinal);
                if (tps >= 0) {
                    foreach (Match m in reUrl.Matches(line)) {
                        Uri uri;
                        if (Uri.TryCreate("ht" + m.Groups["tps"].Value, UriKind.Absolute, out uri)) {
                            if (urlcache.Add(uri.ToString())) {
                                var filename = ImageFileManager.ExtractFileNameFromUrl(uri);
                                // Only these extensions, compared in lower case, trigger a
                                // download; every other URL is ignored.
                                switch (Path.GetExtension(filename).ToLower()) {
                                    case ".jpeg": case ".jpg":
                                    case ".png": case ".gif": case ".bmp": case ".tif":
                                        DownloadManager.DownloadDataAsync(uri, this, PreprocessImageUrl, ProcessImageData, new DownloadArg { ArticleKey = articleKey });
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns true to go ahead with the download and false to skip it. A server marked down is
        /// skipped. An image already saved for this board and article is loaded from disk and shown
        /// (or disposed) instead of being downloaded. If that file cannot be loaded, the error is
        /// logged and the download proceeds.
        /// </summary>
        private bool PreprocessImageUrl(Uri url, object userInfo, bool serverDown) {
            if (serverDown) {
                return false;
            }
            var arg = (DownloadArg) userInfo;
            var article = Service.SearchArticle(arg.ArticleKey);
            var filename = ImageFileManager.ExtractFileNameFromUrl(url);
            var path = ImageFileManager.GetStoreFilePath(manager.Board, article, filename);
            if (!File.Exists(path)) {
                return true;
            }
            try {
                var img = new Bitmap(path);
                if (Program.Preferences.OverlayWindow.ShowImage) {
                    ReceiveImage(img);
                } else {
                    img.Dispose();
                }
                return false;
            } catch (Exception ex) {
                Console.WriteLine(ex);
            }
            return true;
        }
        private void ProcessImageData(Uri url, object userInfo, HttpWebResponse response, byte[] data, Exception exception) {
            if (data == null || data.Length == 0) {
                return;
            }
            var arg = (DownloadArg) userInfo;
            var article = Service.SearchArticle(arg.ArticleKey);
            Bitmap img;
            // An NG match counts the detection and shows the alert resource instead, and the data
            // is not saved. Otherwise the data is saved only after it decodes. An IOException
            // shows the error image, while an ArgumentException, meaning the data is not a usable
            // image, drops it silently.
            var ngresult = NgFilesDatabase.IsMatch(data);
            if (ngresult != null) {
                Interlocked.Increment(ref ngDetectCount);
                img = Properties.Resources.NgAlert;
            } else {
                try {
                    img = new Bitmap(new MemoryStream(data, false));
                    if (Program.Preferences.SaveImage) {
                        var filename = ImageFileManager.ExtractFileNameFromUrl(url);
                        ImageFileManager.Save(manager.Board, article, filename, data);
                    }
                } catch (IOException) {
                    img = Properties.Resources.Error;
                } catch (ArgumentException) {
                    return;
                } catch (Exception ex) {
                    Console.WriteLine(ex);
                    return;
                }
            }
            if (Program.Preferences.OverlayWindow.ShowImage) {
                ReceiveImage(img);
            } else {
                img.Dispose();
            }
        }
        /// <summary>
        /// Queued bitmaps wait for LayoutSelf, which takes one at a time and only when no texture
        /// is cached.
        /// </summary>
        private void ReceiveImage(Bitmap image) {
            if (Program.Preferences.OverlayWindow.UseFloatingImageView) {
                this.viewer.ViewImage(image);
            } else {
                this.images.EnqueueLocked(image);
            }
        }
        #region Image Cache
        private readonly Queue<Bitmap> images = new Queue<Bitmap>();
        /// <summary>
        /// The texture was created from the previous surface, so it is disposed on every rebind. An
        /// image being shown at that moment is dropped rather than recreated.
        /// </summary>
        protected override void BindSurface(Device device, Canvas canvas, Surface surface) {
            cachedtex.DisposeIfNotNull();
            cachedtex = null;
            base.BindSurface(device, canvas, surface);
        }
        #endregion
        /// <summary>
        /// With no texture cached, the next queued image is made into one. If none is queued but
        /// the banner has not finished, a 640x24 box is laid out for the banner. Otherwise there is
        /// nothing to place.
        /// </summary>
        public override bool LayoutSelf(DrawContext context) {
            if (cachedtex == null) {
                var image = this.images.DequeueLocked();
                if (image != null) {
                    UpdateCachingImage(context, image);
                    image.Dispose();
                } else if (bannerStart >= 0) {
                    imagesize.Width = 640;
                    imagesize.Height = 24;
                } else {
                    return true;
                }
            }
            var texwidth  = (float) Math.Min(imagesize.Width,  base.Parent.Width);
            var texheight = (float) Math.Min(imagesize.Height, base.Parent.Height);
            if (texwidth <= 0 || texheight <= 0) {
                return true;
            }
            // The size is clamped to the parent while keeping the aspect ratio: a 480x360 image in
            // a 400x600 parent gives scale min(400/480, 360/360) ≈ 0.833 and a 400x300 box.
            var scale = Math.Min(texwidth / imagesize.Width, texheight / imagesize.Height);
            base.SizeTo((int) (imagesize.Width * scale), (int)(imagesize.Height * scale));
            var pp = Program.Preferences.OverlayWindow.ImageAlignment.GetLocation(base.Parent.Size, base.Size);
            base.MoveTo(pp.X, pp.Y);
            return true;
        }
        protected override void Draw(DrawContext context) {
            if (!Program.Preferences.OverlayWindow.ShowImage) {
                return;
            }
            if (this.cachedtex != null) {
                // Progress falls from 1 to 0. At 0 the texture is disposed, which lets the next
                // LayoutSelf take the next queued image.
                var progress = GetProgress(context.Time);
                if (progress <= 0) {
                    this.cachedtex.DisposeIfNotNull();
                    this.cachedtex = null;
                } else {
                    var alpha = GetImageAlpha(context, progress);
                    context.Context.DrawImage(this.cachedtex, base.ContentBox, 0, 0, this.imagesize.Width, this.imagesize.Height, GraphicsUnit.Pixel, alpha);
                }
            }
            if (bannerStart == 0) {
                bannerStart = context.Time;
            }
            if (bannerStart > 0) {
                // Three seconds of performance-counter ticks; afterwards bannerStart = -1 stops the banner
                // for good.
                if (context.Time - bannerStart < Win32.Kernel32.PerformanceFrequency * 3) {
                    var text = string.Format("《 {0}件のNG画像レコードが有効 》", NgFilesDatabase.RecordCount);
                    var font = context.Device.Toolkit.MessageFont;
                    var brush = context.Surface.Toolkit.WhiteBrush;
                    var brush_outline = context.Surface.Toolkit.BlackBrush;
                    context.Context.DrawEdgedText(text, font, brush, brush_outline, 16, (this.Height - font.Height) / 2f, 1.5f);
                } else {
                    bannerStart = -1;
                }
            }
        }
        /// <summary>
        /// The total is the view time from ImageView for the current queue length, converted to
        /// performance-counter ticks, so it is recomputed on every frame. With a 5 s total and 2 s
        /// gone, progress is 3/5 = 0.6. It is never negative.
        /// </summary>
        private float GetProgress(long time) {
            var totaltime = CalculateImageViewTime();
            var endtime = this.imagetime + totaltime;
            return (float) Math.Max(0, (double)(endtime - time) / totaltime);
        }
        private static float GetImageAlpha(DrawContext context, float progress) {
            return context.Alpha ? ImageView.GetImageAlpha(progress) : 1;
        }
        /// <summary>
        /// Fits the image inside 480x480 while keeping its aspect ratio, using integer division:
        /// 960x600 becomes 480x300, and 300x1200 becomes 120x480. The image is drawn at the
        /// top-left of the cleared bitmap, and imagetime starts the fade.
        /// </summary>
        private void UpdateCachingImage(DrawContext context, Image img) {
            var limitwidth = CACHING_IMAGE_SIZE;
            var limitheight = CACHING_IMAGE_SIZE;
            var imgwidth = img.Width;
            var imgheight = img.Height;
            if (imgwidth > limitwidth) {
                imgheight = imgheight * limitwidth / imgwidth;
                imgwidth = limitwidth;
            }
            if (imgheight > limitheight) {
                imgwidth = imgwidth * limitheight / imgheight;
                imgheight = limitheight;
            }
            using (var g = Graphics.FromImage(this.cachedimg)) {
                g.Clear(Color.FromArgb(0));
                g.DrawImage(img, new Rectangle(0, 0, imgwidth, imgheight));
            }
            // Without alpha support, every fourth pixel of each row is made transparent, starting
            // at x=0 on even rows and x=2 on odd rows.
            if (!context.Alpha) {
                for (int y = 0; y < imgheight; y++) {
                    for (int x = y*2 % 4; x < imgwidth; x += 4) {
                        cachedimg.SetPixel(x, y, Color.FromArgb(0, Color.Black));
                    }
                }
            }
            cachedtex.DisposeIfNotNull();
            cachedtex = context.Surface.CreateTexture(cachedimg);
            imagesize = new Size(imgwidth, imgheight);
            imagetime = context.Time;
        }
        private long CalculateImageViewTime() {
            var time = ImageView.CalculateImageViewTime(images.Count);
            return (long) (Win32.Kernel32.PerformanceFrequency * time);
        }
        /// <summary>
        /// Carries the article key through DownloadManager's userInfo to both download callbacks.
        /// </summary>
        private class DownloadArg {
            public ArticleKey ArticleKey;
        }
    }
}
