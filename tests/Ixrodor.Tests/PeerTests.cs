using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Ixrodor.Providers.P2P;
using Xunit;

namespace Ixrodor.Tests {
    [Collection("Pipeline")]
    public class PeerTests {
        /// <summary>
        /// Binding to port 0 lets the operating system pick an unused port. The port is read back
        /// and the listener is stopped, so the caller gets a number that was free a moment ago.
        /// </summary>
        internal static int FreePort() {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint) listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Each peer gets its own random Guid as a peer id and is prepared to fetch the given
        /// article only.
        /// </summary>
        static DataManager Peer(StandInBoard bbs, Article article, int receivingPort, string peers) {
            PeerManager.ReceivingPort = receivingPort;
            PeerManager.Peers = peers;
            var manager = new DataManager(bbs.OpenBoard());
            manager.PreparePeer(Guid.NewGuid());
            manager.PrepareFetchForArticle(article.Key);
            return manager;
        }

        [Fact]
        public void TwoPeersShakeHandsAdvertiseAndRelayComments() {
            using (var bbs = new StandInBoard()) {
                var key = bbs.WriteThread(60, "実況スレ", 2);
                var portA = FreePort();
                var a = Peer(bbs, bbs.OpenArticle(key), portA, "");
                // B lists A's "host:port" as its only peer, so B dials A while A, with an empty
                // list, only accepts.
                var b = Peer(bbs, bbs.OpenArticle(key), FreePort(), "127.0.0.1:" + portA);
                var completed = new List<Version>();
                a.PeerManager.OnHandshakeCompleted += (remote, protocol, program) => { lock (completed) completed.Add(protocol); };
                b.PeerManager.OnHandshakeCompleted += (remote, protocol, program) => { lock (completed) completed.Add(protocol); };
                var ads = new List<string>();
                a.PeerManager.OnAdvertiseProduct += (source, idType, productId, tag, name, comment, nodeTag, bindings, count) =>
                    { lock (ads) ads.Add(idType + " " + productId + " " + name + " " + comment + " " + bindings.Single().Name + " " + count); };
                var fromPeers = new List<Comment>();
                b.OnReceiveComment += (k, c) => { if (c.Type.FromPeerNetwork()) lock (fromPeers) fromPeers.Add(c); };
                var firsts = 0;
                a.OnReceiveComment += (k, c) => { if (c.Type.IsFirstRetrieve()) System.Threading.Interlocked.Increment(ref firsts); };

                foreach (var m in new[] { a, b }) {
                    m.StartPeering();
                    m.StartToCollaborate();
                }
                // Both sides must report a completed handshake, and each must report the current
                // PeerManager.ProtocolVersion.
                PipelineTests.WaitFor(() => completed.Count == 2);
                Assert.All(completed, v => Assert.Equal(PeerManager.ProtocolVersion, v));

                // A は短い間隔で取得し、B は最初の一回のあと取得しない (同じプロセスなので Article は A と共有)
                a.StartFetch(bbs.OpenArticle(key));
                // WriteThread made two posts, so A sees exactly two first-retrieve comments before
                // the interval is raised.
                PipelineTests.WaitFor(() => firsts == 2);
                DataManager.MinRetrieveInterval = 60;
                var status = new Dictionary<string, string>();
                try {
                    b.StartFetch(bbs.OpenArticle(key));
                    // DB/FETCHES reading "1" shows B has done its single fetch, so post 3 written
                    // afterwards can reach B only through A.
                    PipelineTests.WaitFor(() => { b.ReportStatus(status, SubsystemType.Database); return status["DB/FETCHES"] == "1"; });
                    bbs.Write(key, "中継されるレス");
                    PipelineTests.WaitFor(() => fromPeers.Count == 1);
                } finally {
                    DataManager.MinRetrieveInterval = 0.2;
                }
                // The thread already held posts 1 and 2, so the relayed post is number 3.
                Assert.Equal(3, fromPeers[0].Number);
                Assert.True(fromPeers[0].Type.IsWritten());
                Assert.Equal("中継されるレス", string.Join("", fromPeers[0].Body).Trim());

                // One peer is connected here, so the call returns 1; after A leaves, the same call
                // returns 0.
                Assert.Equal(1, b.PeerManager.AdvertiseProduct("ASIN", "B000TEST01", "tag-22", "名無し", "おすすめ", new[] { bbs.OpenArticle(key).Key }));
                PipelineTests.WaitFor(() => ads.Count == 1);
                Assert.Equal("ASIN B000TEST01 名無し おすすめ " + key + " 1", ads[0]);

                // 相手が抜けると、残った側は繋がっているピアが無いので 0 を返す
                a.Dispose();
                // The peer count is polled until B notices that A has gone.
                PipelineTests.WaitFor(() => { b.ReportStatus(status, SubsystemType.Core); return status["P2P/PEERS"] == "0"; });
                Assert.Equal(0, b.PeerManager.AdvertiseProduct("ASIN", "B000TEST01", "", "", "", new ArticleKey[0]));
                b.Dispose();
            }
        }
    }
}
