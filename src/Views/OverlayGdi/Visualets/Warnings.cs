/*
 * Draws red, black-edged warning lines over the overlay for repeated web server timeouts, a newer
 * peer protocol and frequent P2P handshake failures. Event handlers from the channel and peer
 * managers only record counters and the last update time; Draw reads them each frame and builds
 * the lines. Warnings vanish five seconds after the last recorded event, except that a detected
 * new protocol keeps refreshing that time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ixrodor.Gfx;
using Ixrodor.Providers;
using Ixrodor.Providers.P2P;
using Ixrodor.Visualite;

namespace Ixrodor.Frontend.Views.OverlayGdi.Visualets {
    internal sealed class Warnings: Visualet {
        private readonly DataManager manager;
        private int chainTimeout;
        private Version newProtocol;

        private int handshakeOk;
        private int handshakeNg;
        private HandshakePhase handshakeLastPhase;
        private string handshakeLastMessage;

        private DateTime? lastUpdate;

        private Gfx.Brush brushFore;
        private Gfx.Brush brushEdge;

        public Warnings(DataManager manager) {
            this.manager = manager;
            this.manager.ChannelManager.OnTimeout += this.ChannelManager_OnTimeout;
            // PeerManager may be absent, in which case only timeouts are watched; DisposeSelf
            // unsubscribes with the same check.
            if (this.manager.PeerManager != null) {
                this.manager.PeerManager.OnDetectNewProtocol += this.PeerManager_OnDetectNewProtocol;
                this.manager.PeerManager.OnHandshakeFailed += this.PeerManager_OnHandshakeFailed;
                this.manager.PeerManager.OnHandshakeCompleted += this.PeerManager_OnHandshakeCompleted;
            }
        }

        protected override void DisposeSelf() {
            this.manager.ChannelManager.OnTimeout -= this.ChannelManager_OnTimeout;
            if (this.manager.PeerManager != null) {
                this.manager.PeerManager.OnDetectNewProtocol -= this.PeerManager_OnDetectNewProtocol;
                this.manager.PeerManager.OnHandshakeFailed -= this.PeerManager_OnHandshakeFailed;
                this.manager.PeerManager.OnHandshakeCompleted -= this.PeerManager_OnHandshakeCompleted;
            }
            this.BindSurface(null, null, null);
        }

        #region ChannelManager.OnTimeout
        private void ChannelManager_OnTimeout(Article monitor, int chainCount) {
            this.chainTimeout = chainCount;
            lastUpdate = Chronos.UtcNow;
        }
        #endregion

        #region PeerManager.*
        private void PeerManager_OnDetectNewProtocol(Version protocolVersion) {
            this.newProtocol = protocolVersion;
            lastUpdate = Chronos.UtcNow;
        }

        private void PeerManager_OnHandshakeFailed(System.Net.IPEndPoint remote, HandshakePhase phase, string message) {
            System.Threading.Interlocked.Increment(ref this.handshakeNg);
            this.handshakeLastPhase = phase;
            this.handshakeLastMessage = message;
            lastUpdate = Chronos.UtcNow;
        }

        private void PeerManager_OnHandshakeCompleted(System.Net.IPEndPoint remote, Version prot, Version prog) {
            // Successes are only counted; they do not touch lastUpdate, so they never reopen the
            // five-second display window.
            System.Threading.Interlocked.Increment(ref  this.handshakeOk);
        }
        #endregion

        protected override void BindSurface(Device device, Canvas canvas, Surface surface)
        {
            // Brushes are recreated for each bound surface and released when the surface is
            // unbound with null.
            Utility.DisposeIfNotNull(this.brushFore);
            Utility.DisposeIfNotNull(this.brushEdge);
            this.brushFore = null;
            this.brushEdge = null;
            if (surface != null)
            {
                this.brushFore = surface.CreateBrush(Color.Red);
                this.brushEdge = surface.CreateBrush(Color.Black);
            }
        }

        protected override bool LayoutSelf(Visualet mother, long time) {
            // Covers the whole parent and is never dropped from layout.
            this.SizeTo(mother.Width, mother.Height);
            return true;
        }

        protected override void Draw(DrawContext context) {
            Context g = context.Context;
            long timestamp = context.Time;
            Point localpos = context.CursorPos;
            List<string> lines = null;

            if (this.newProtocol != null) {
                // Refreshing lastUpdate every frame means the five-second cutoff below never hides
                // the warnings once a new protocol has been seen.
                this.lastUpdate = Chronos.UtcNow;
                Utility.Add(ref lines, string.Format(
                    "P2P通信規約が v{0} に更新されました。Ixrodor を最新版に更新してください。",
                    this.newProtocol
                ));
            }

            // With no event recorded yet there is no cutoff; otherwise everything is hidden once
            // more than five seconds have passed since the last event.
            if (this.lastUpdate.HasValue) {
                if ((Chronos.UtcNow - this.lastUpdate.Value).TotalSeconds > 5.0) {
                    return;
                }
            }

            // Shown after at least ten handshakes when failures exceed ten times the successes: 0
            // ok and 10 failed qualifies, 1 ok and 10 failed does not, and 1 ok and 11 failed
            // does.
            if ((handshakeOk + handshakeNg) >= 10 && handshakeNg > handshakeOk * 10) {
                Utility.Add(ref lines, "P2P通信でエラーが多発しています。");
                lines.Add("エラーの発生状況: 成功" + handshakeOk + "回 / 失敗" + handshakeNg + "回");
                lines.Add("エラーのフェーズ: " + handshakeLastPhase);
                lines.Add("エラーの補足情報: " + (handshakeLastMessage ?? "(N/A)"));
            }

            // Needs at least two consecutive timeouts.
            if (this.chainTimeout > 1) {
                Utility.Add(ref lines, string.Format(
                    "Webサーバが {0} 回連続でタイムアウトしています。",
                    this.chainTimeout
                ));
            }
            
            // lines stays null when no condition matched, and then nothing is drawn.
            if(lines != null) {
                TextFormat font = context.Device.Toolkit.MessageFont;
                // Lines are stacked so the block ends at the vertical middle: height 600, two
                // lines and font height 20 give line height 24 and a first top of 252.
                float lineHeight = font.Height + 4, baseTop = (this.Size.Height / 2) - (lines.Count * lineHeight);

                for (int i = 0; i < lines.Count; i++) {
                    float top = baseTop + i * lineHeight;
                    g.DrawEdgedText(
                        lines[i],
                        font,
                        this.brushFore, this.brushEdge,
                        16,
                        top
                    );
                }
            }
        }
    }
}
