/*
 * Runs one peer-to-peer node. A listener and a background dial thread open TCP connections, and
 * each connection gets its own reader thread that does the greeting exchange and then dispatches
 * incoming lines. The public methods send lines to a snapshot of the connected peers. The
 * connected list is the shared state; every change to it is made under its lock, and a peer enters
 * it only after its greeting succeeds with a remote ID that is neither this node's nor already
 * present. The peer settings are static and are read in the constructor, so they must be set
 * before construction; Start begins the networking and Dispose stops it. Events are raised on the
 * dial, reader or I/O threads.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Ixrodor.Providers.P2P {
    // DataManager の P2P ノード。TCP の上の一行一メッセージ (UTF-8、タブ区切り) の規約:
    //   HELLO / WELCOME  規約の版、プログラムの版、ピア ID (接続した側が HELLO、受けた側が WELCOME)
    //   WATCH            見ているスレッドのキー (連携中のみ)
    //   COMMENT          自分で取得したコメント (同じスレッドを見ているピアへ)
    //   AD               商品の紹介
    public class PeerManager : IDisposable {
        /// <summary>
        /// Only the major number has to match the remote's; a remote with a higher version is also
        /// reported through OnDetectNewProtocol.
        /// </summary>
        public static readonly Version ProtocolVersion = new Version(1, 0);

        // 一度失敗した相手にもう一度接続するまでの間隔
        private static readonly TimeSpan RedialInterval = TimeSpan.FromSeconds(30);
        /// <summary>
        /// Milliseconds Dial waits for a TCP connect before reporting a Connect failure.
        /// </summary>
        private const int ConnectTimeout = 5000;
        /// <summary>
        /// Milliseconds the greeting line may take; a slower read fails the handshake as Greeting,
        /// and Handshake lifts the limit once it succeeds.
        /// </summary>
        private const int GreetingTimeout = 10000;
        // 読まなくなった相手への書き込みで、取得ループや UI のスレッドを止めない
        private const int SendTimeout = 10000;

        /// <summary>
        /// Read when the class is initialised; the setter below can replace it, but only instances
        /// constructed afterwards use the new value.
        /// </summary>
        private static string peers = ConfigurationManager.AppSettings["P2pPeers"];

        // 待ち受けるポート (0 なら待ち受けない)
        public static int ReceivingPort { get; set; }

        // 接続先の一覧でポートを省いた相手に使うポート
        public static int ConnectingPort { get; set; }

        // 接続先の一覧: "host:port" を空白かカンマで区切る (appSettings の P2pPeers)
        public static string Peers {
            get { return peers; }
            set { peers = value; }
        }

        /// <summary>
        /// State of one connection; RemoteId is set during the handshake, and Watching holds the
        /// keys from the remote's last WATCH.
        /// </summary>
        private sealed class Peer {
            public TcpClient Client;
            public StreamReader Reader;
            public StreamWriter Writer;
            public IPEndPoint RemoteEndPoint;
            /// <summary>
            /// Set only on connections this node dialed, so DialLoop can see that a target is
            /// already connected; accepted connections leave it null.
            /// </summary>
            public IPEndPoint DialedEndPoint;
            public Guid RemoteId;
            /// <summary>
            /// Replaced as a whole under the connected lock when a WATCH arrives, because Relay's
            /// filter reads it under that lock.
            /// </summary>
            public HashSet<ArticleKey> Watching = new HashSet<ArticleKey>();
        }

        /// <summary>
        /// Sent in every greeting; a remote that presents this same ID is refused as Identity.
        /// </summary>
        private readonly Guid peerId;
        /// <summary>
        /// Copied from the static property at construction, so later changes to ReceivingPort do
        /// not affect this instance.
        /// </summary>
        private readonly int receivingPort;
        /// <summary>
        /// Resolved once at construction, including any DNS lookups.
        /// </summary>
        private readonly List<IPEndPoint> dialTargets;
        /// <summary>
        /// Time of the last dial attempt for each target, whether it succeeded or not; used to
        /// space attempts by RedialInterval.
        /// </summary>
        private readonly Dictionary<IPEndPoint, DateTime> lastDials = new Dictionary<IPEndPoint, DateTime>();
        private readonly List<Peer> connected = new List<Peer>();
        private readonly ManualResetEvent stopEvent = new ManualResetEvent(false);
        private TcpListener listener;
        private Thread dialThread;
        private volatile bool stopping;
        /// <summary>
        /// Set by Collaborate and never cleared in this class; until then Relay sends nothing and
        /// incoming COMMENT lines are ignored.
        /// </summary>
        private volatile bool collaborating;
        /// <summary>
        /// The keys last sent in WATCH; a peer that completes its handshake while collaborating
        /// also receives this list.
        /// </summary>
        private ArticleKey[] watching = new ArticleKey[0];

        public PeerManager(Guid peerId) {
            this.peerId = peerId;
            this.receivingPort = ReceivingPort;
            this.dialTargets = ParsePeers(Peers, ConnectingPort);
        }

        /// <summary>
        /// Arguments: this manager, id type, product id, associate tag, screen name, comment, the
        /// tag again as the relaying node's tag, the bindings, and the sender's peer count.
        /// </summary>
        public event Action<object, string, string, string, string, string, string, ArticleKey[], int> OnAdvertiseProduct;
        public event Action<Version> OnDetectNewProtocol;
        public event Action<IPEndPoint, HandshakePhase, string> OnHandshakeFailed;
        public event Action<IPEndPoint, Version, Version> OnHandshakeCompleted;

        // 連携中に、同じスレッドを見ているピアから届いたコメント
        internal event Action<ArticleKey, Comment> OnReceiveComment;

        // 接続の済んだピアの数
        internal int PeerCount {
            get {
                lock (this.connected) {
                    return this.connected.Count;
                }
            }
        }

        /// <summary>
        /// The assembly version, sent as the third greeting field.
        /// </summary>
        private static Version ProgramVersion {
            get { return typeof(PeerManager).Assembly.GetName().Version; }
        }

        private static List<IPEndPoint> ParsePeers(string text, int defaultPort) {
            var result = new List<IPEndPoint>();
            if (text == null) {
                return result;
            }
            // Semicolons also separate entries, along with spaces and commas.
            foreach (var entry in text.Split(new[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries)) {
                // The last colon divides host from port; an entry without a colon gets
                // defaultPort.
                var colon = entry.LastIndexOf(':');
                var host = colon >= 0 ? entry.Substring(0, colon) : entry;
                int port;
                if (colon < 0) {
                    port = defaultPort;
                } else if (!int.TryParse(entry.Substring(colon + 1), out port)) {
                    continue;
                }
                if (port <= 0 || port > IPEndPoint.MaxPort) {
                    continue;
                }
                IPAddress address;
                if (!IPAddress.TryParse(host, out address)) {
                    try {
                        // Names are looked up with DNS and only an IPv4 address is taken; if there
                        // is none, the address stays null and the entry is skipped.
                        address = Dns.GetHostAddresses(host).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
                    } catch (SocketException) {
                        address = null;
                    }
                }
                if (address != null) {
                    result.Add(new IPEndPoint(address, port));
                }
            }
            return result;
        }

        // 待ち受けと接続先への接続を始める
        internal void Start() {
            // A port of zero or below means no listening, so the node only dials.
            if (this.receivingPort > 0) {
                try {
                    this.listener = new TcpListener(IPAddress.Any, this.receivingPort);
                    this.listener.Start();
                    // Accepted queues the next accept for each connection, so this one call keeps
                    // accepting until the listener stops.
                    this.listener.BeginAcceptTcpClient(Accepted, null);
                } catch (SocketException ex) {
                    // 同じポートを別の窓がすでに使っているときは、接続する側だけで参加する
                    Console.WriteLine("PeerManager: " + ex.Message);
                    this.listener = null;
                }
            }
            // A background thread, so it does not keep the process alive.
            this.dialThread = new Thread(DialLoop);
            this.dialThread.IsBackground = true;
            this.dialThread.Name = "PeerManager";
            this.dialThread.Start();
        }

        // 見ているスレッドを知らせ、取得したコメントの受け渡しを始める
        internal void Collaborate(ArticleKey[] keys) {
            // Set under the connected lock, which Handshake also takes when it adds a peer.
            lock (this.connected) {
                this.watching = keys;
                this.collaborating = true;
            }
            // Current peers get the list now; peers that finish their handshake later get it from
            // Handshake.
            Broadcast(Format("WATCH", keys.Select(k => k.ToString()).ToArray()), null);
        }

        // 自分で取得したコメントを、そのスレッドを見ているピアへ送る
        internal void Relay(ArticleKey key, Comment comment) {
            if (!this.collaborating) {
                return;
            }
            // Fields: key, number, time in round-trip "o" format or empty, attribute or empty, and
            // the body lines joined by newlines, which Format escapes so the message stays on one
            // line.
            var line = Format("COMMENT", key.ToString(), comment.Number.ToString(CultureInfo.InvariantCulture),
                comment.Time.HasValue ? comment.Time.Value.ToString("o", CultureInfo.InvariantCulture) : "",
                comment.Attribute ?? "", string.Join("\n", comment.Body ?? new string[0]));
            // Only peers whose last WATCH contained this key receive it.
            Broadcast(line, peer => peer.Watching.Contains(key));
        }

        // 商品を紹介する。届けたピアの数を返す (どのピアとも繋がっていなければ 0)
        public int AdvertiseProduct(string idType, string productId, string associateTag, string screenName, string comment, ArticleKey[] bindings) {
            // The snapshot is taken under the lock and the sends happen outside it, so a slow
            // write does not hold the connected list.
            List<Peer> targets;
            lock (this.connected) {
                targets = this.connected.ToList();
            }
            // The sixth field counts the peers addressed before any send runs; for example, with
            // three connections it is 3 even if only two sends succeed.
            var fields = new List<string> {
                idType, productId, associateTag, screenName, comment,
                targets.Count.ToString(CultureInfo.InvariantCulture),
            };
            fields.AddRange((bindings ?? new ArticleKey[0]).Select(k => k.ToString()));
            var line = Format("AD", fields.ToArray());
            // Counts only successful writes; Send drops any peer whose write fails.
            var count = 0;
            foreach (var peer in targets) {
                if (Send(peer, line)) {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// A null filter sends to every connected peer.
        /// </summary>
        private void Broadcast(string line, Func<Peer, bool> filter) {
            List<Peer> targets;
            lock (this.connected) {
                targets = this.connected.Where(p => filter == null || filter(p)).ToList();
            }
            foreach (var peer in targets) {
                Send(peer, line);
            }
        }

        /// <summary>
        /// On an I/O or disposed-stream failure, drops the peer and returns false; any other
        /// exception propagates.
        /// </summary>
        private bool Send(Peer peer, string line) {
            try {
                // The writer lock keeps lines from different threads from interleaving; each line
                // ends with a single newline and is flushed at once.
                lock (peer.Writer) {
                    peer.Writer.Write(line + "\n");
                    peer.Writer.Flush();
                }
                return true;
            } catch (Exception ex) {
                if (!(ex is IOException || ex is ObjectDisposedException)) {
                    throw;
                }
                Drop(peer);
                return false;
            }
        }

        /* 接続 */

        private void DialLoop() {
            // Makes one pass over the targets, then waits up to a second on stopEvent; Dispose
            // sets the event, which ends the wait at once, and the stopping flag ends a pass
            // midway.
            do {
                foreach (var target in this.dialTargets) {
                    if (this.stopping) {
                        return;
                    }
                    if (IsOwnEndPoint(target)) {
                        continue;
                    }
                    lock (this.connected) {
                        // A target already reached through a dialed connection is skipped;
                        // accepted connections do not count here.
                        if (this.connected.Any(p => target.Equals(p.DialedEndPoint))) {
                            continue;
                        }
                        DateTime last;
                        // Example: a target dialed at second 0 is tried again only at second 30 or
                        // later, whether that dial failed or its connection dropped afterwards.
                        if (this.lastDials.TryGetValue(target, out last) && Chronos.UtcNow - last < RedialInterval) {
                            continue;
                        }
                        // Recorded before the dial, so the interval counts from the attempt, not
                        // from its outcome.
                        this.lastDials[target] = Chronos.UtcNow;
                    }
                    // Runs on this thread, so a slow target can delay the rest of the pass by up
                    // to ConnectTimeout.
                    Dial(target);
                }
            } while (!this.stopEvent.WaitOne(1000));
        }

        // 自分の待ち受けポート。待ち受けに失敗した窓でも、そのポートは同じ PeerId の別の窓が使っている
        // (繋いでも自分自身として断られ、挨拶の失敗が積もるだけ)
        private bool IsOwnEndPoint(IPEndPoint target) {
            // Only loopback addresses on this node's listening port match; the same port on any
            // other address is still dialed.
            return this.receivingPort > 0 && target.Port == this.receivingPort && IPAddress.IsLoopback(target.Address);
        }

        /// <summary>
        /// Connects, sends HELLO and hands the connection to a reader thread that expects WELCOME;
        /// connect failures are reported with the Connect phase.
        /// </summary>
        private void Dial(IPEndPoint target) {
            var client = new TcpClient();
            Peer peer;
            try {
                var result = client.BeginConnect(target.Address, target.Port, null, null);
                // A timeout is turned into a SocketException, so the catch below reports it like
                // any other connect error.
                if (!result.AsyncWaitHandle.WaitOne(ConnectTimeout)) {
                    throw new SocketException((int) SocketError.TimedOut);
                }
                client.EndConnect(result);
                // 繋がってすぐ切られると Open も失敗する
                peer = Open(client);
            } catch (Exception ex) {
                if (!(ex is SocketException || ex is InvalidOperationException)) {
                    throw;
                }
                client.Close();
                RaiseHandshakeFailed(target, HandshakePhase.Connect, ex.Message);
                return;
            }
            // Set before reading starts, so DialLoop recognises the target once the handshake adds
            // this peer.
            peer.DialedEndPoint = target;
            // If this send fails the peer is closed, and the reader thread then fails on its first
            // read.
            Send(peer, Format("HELLO", ProtocolVersion.ToString(), ProgramVersion.ToString(), this.peerId.ToString()));
            StartReading(peer, "WELCOME");
        }

        // I/O スレッドで呼ばれる。Dispose で止めた待ち受けや、繋がってすぐ切られた相手の例外はここで止める
        private void Accepted(IAsyncResult result) {
            TcpClient client = null;
            try {
                client = this.listener.EndAcceptTcpClient(result);
                if (!this.stopping) {
                    // The next accept is queued before this handshake begins, so one slow peer
                    // does not hold up other connections.
                    this.listener.BeginAcceptTcpClient(Accepted, null);
                    StartReading(Open(client), "HELLO");
                    return;
                }
            } catch (Exception ex) {
                if (!(ex is ObjectDisposedException || ex is SocketException || ex is InvalidOperationException)) {
                    throw;
                }
            }
            // Reached when stopping or after an error; a client that was already accepted is
            // closed here.
            if (client != null) {
                client.Close();
            }
        }

        /// <summary>
        /// Wraps the stream in a UTF-8 reader and writer that write no byte-order mark, which would
        /// otherwise come before the first line.
        /// </summary>
        private static Peer Open(TcpClient client) {
            var stream = client.GetStream();
            var encoding = new UTF8Encoding(false);
            // The greeting timeout lasts until Handshake succeeds; the send timeout stays for the
            // life of the connection.
            client.ReceiveTimeout = GreetingTimeout;
            client.SendTimeout = SendTimeout;
            return new Peer {
                Client = client,
                Reader = new StreamReader(stream, encoding),
                Writer = new StreamWriter(stream, encoding),
                RemoteEndPoint = (IPEndPoint) client.Client.RemoteEndPoint,
            };
        }

        /// <summary>
        /// Each connection gets its own background thread, named after the remote endpoint.
        /// </summary>
        private void StartReading(Peer peer, string greeting) {
            var thread = new Thread(() => Read(peer, greeting));
            thread.IsBackground = true;
            thread.Name = "PeerManager " + peer.RemoteEndPoint;
            thread.Start();
        }

        /// <summary>
        /// Reads until stopping, end of stream or an error, passing each line to Dispatch; every
        /// path except a refused handshake ends in Drop.
        /// </summary>
        private void Read(Peer peer, string greeting) {
            try {
                if (!Handshake(peer, greeting)) {
                    peer.Client.Close();
                    return;
                }
                string line;
                while (!this.stopping && (line = peer.Reader.ReadLine()) != null) {
                    Dispatch(peer, Parse(line));
                }
            } catch (Exception ex) {
                // Socket and disposal errors end the loop quietly; any other error, such as a
                // field that fails to parse, is written to the console, and the peer is still
                // dropped.
                if (!(ex is IOException || ex is ObjectDisposedException)) {
                    Console.WriteLine(ex);
                }
            }
            Drop(peer);
        }

        /// <summary>
        /// Reads one greeting line and checks its form, then the protocol major version, then the
        /// remote ID; each refusal raises OnHandshakeFailed with its phase and returns false.
        /// Example with version 1.0 here: a greeting with 1.3 passes and raises
        /// OnDetectNewProtocol, while 2.0 raises it and then fails as Version.
        /// </summary>
        private bool Handshake(Peer peer, string greeting) {
            string line;
            try {
                line = peer.Reader.ReadLine();
            } catch (IOException ex) {
                RaiseHandshakeFailed(peer.RemoteEndPoint, HandshakePhase.Greeting, ex.Message);
                return false;
            }
            // A null line means the remote closed before it greeted.
            var fields = line == null ? null : Parse(line);
            Version protocol, program;
            Guid remoteId;
            // Needs at least four fields: the expected command, two parsable versions and a
            // parsable GUID; extra fields are ignored.
            if (fields == null || fields.Length < 4 || fields[0] != greeting ||
                    !Version.TryParse(fields[1], out protocol) || !Version.TryParse(fields[2], out program) ||
                    !Guid.TryParse(fields[3], out remoteId)) {
                RaiseHandshakeFailed(peer.RemoteEndPoint, HandshakePhase.Greeting, "no " + greeting);
                return false;
            }
            if (protocol > ProtocolVersion) {
                var handler = this.OnDetectNewProtocol;
                if (handler != null) {
                    handler(protocol);
                }
            }
            if (protocol.Major != ProtocolVersion.Major) {
                RaiseHandshakeFailed(peer.RemoteEndPoint, HandshakePhase.Version, "protocol " + protocol);
                return false;
            }
            lock (this.connected) {
                // Dispose の後に済んだ挨拶は捨てる (相手に死んだ接続を残さない)
                if (this.stopping) {
                    return false;
                }
                // Checked under the same lock as the add, so two connections carrying one remote
                // ID cannot both be accepted.
                if (remoteId == this.peerId || this.connected.Any(p => p.RemoteId == remoteId)) {
                    RaiseHandshakeFailed(peer.RemoteEndPoint, HandshakePhase.Identity, remoteId.ToString());
                    return false;
                }
                peer.RemoteId = remoteId;
                // 受けた側は一覧に入れる前に WELCOME を送る (入ると別のスレッドから WATCH や COMMENT が送られる)
                if (greeting == "HELLO" &&
                        !Send(peer, Format("WELCOME", ProtocolVersion.ToString(), ProgramVersion.ToString(), this.peerId.ToString()))) {
                    return false;
                }
                // From this point other threads can send to the peer.
                this.connected.Add(peer);
            }
            // Zero lifts the read timeout, so an idle peer is not dropped.
            peer.Client.ReceiveTimeout = 0;
            // A peer that joins during collaboration learns the current watch list at once.
            if (this.collaborating) {
                Send(peer, Format("WATCH", this.watching.Select(k => k.ToString()).ToArray()));
            }
            var completed = this.OnHandshakeCompleted;
            if (completed != null) {
                completed(peer.RemoteEndPoint, protocol, program);
            }
            return true;
        }

        /// <summary>
        /// Unknown commands are ignored. COMMENT carries key, number, time, attribute and body; AD
        /// carries five strings, the sender's peer count, then binding keys.
        /// </summary>
        private void Dispatch(Peer peer, string[] fields) {
            switch (fields[0]) {
                case "WATCH":
                    // An empty WATCH clears the set, so that peer stops receiving COMMENT lines.
                    var keys = new HashSet<ArticleKey>();
                    foreach (var text in fields.Skip(1)) {
                        keys.Add(ArticleKey.Parse(text));
                    }
                    lock (this.connected) {
                        peer.Watching = keys;
                    }
                    break;
                case "COMMENT":
                    var handler = this.OnReceiveComment;
                    // Ignored when the line is too short, when not collaborating, or when there is
                    // no subscriber.
                    if (fields.Length < 6 || !this.collaborating || handler == null) {
                        break;
                    }
                    // An empty time becomes null; otherwise the round-trip text written by Relay
                    // is read back with its kind kept.
                    var time = fields[3].Length > 0
                        ? DateTime.Parse(fields[3], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
                        : (DateTime?) null;
                    // An empty attribute becomes null, the body splits back into lines, and the
                    // comment is marked as coming from the peer network.
                    var comment = new Comment(int.Parse(fields[2], CultureInfo.InvariantCulture), time,
                        fields[5].Split('\n'), fields[4].Length > 0 ? fields[4] : null, CommentType.PeerNetwork);
                    handler(ArticleKey.Parse(fields[1]), comment);
                    break;
                case "AD":
                    var advertise = this.OnAdvertiseProduct;
                    // Needs the seven fields up to the peer count; any keys after them are
                    // bindings.
                    if (fields.Length < 7 || advertise == null) {
                        break;
                    }
                    var bindings = fields.Skip(7).Select(ArticleKey.Parse).ToArray();
                    // 紹介は直接届くので、中継したノードのタグは送り主のタグと同じ
                    advertise(this, fields[1], fields[2], fields[3], fields[4], fields[5], fields[3],
                        bindings, int.Parse(fields[6], CultureInfo.InvariantCulture));
                    break;
            }
        }

        /// <summary>
        /// Removing a peer that is not in the list does nothing, so Send and the reader thread can
        /// both drop the same connection.
        /// </summary>
        private void Drop(Peer peer) {
            lock (this.connected) {
                this.connected.Remove(peer);
            }
            peer.Client.Close();
        }

        /// <summary>
        /// Raised on whichever thread detected the failure.
        /// </summary>
        private void RaiseHandshakeFailed(IPEndPoint remote, HandshakePhase phase, string message) {
            var handler = this.OnHandshakeFailed;
            if (handler != null) {
                handler(remote, phase, message);
            }
        }

        /* 一行の組み立てと分解 (タブ・改行・\ は \ で逃がす) */

        private static string Format(string command, params string[] fields) {
            // Writes the command, then each field after a tab, escaping backslash, tab, newline
            // and carriage return with a backslash; null fields become empty. For example, a field
            // holding a tab then "b" becomes the three characters backslash, "t", "b".
            var builder = new StringBuilder(command);
            foreach (var field in fields) {
                builder.Append('\t');
                foreach (var c in field ?? "") {
                    switch (c) {
                        case '\\': builder.Append("\\\\"); break;
                        case '\t': builder.Append("\\t"); break;
                        case '\n': builder.Append("\\n"); break;
                        case '\r': builder.Append("\\r"); break;
                        default: builder.Append(c); break;
                    }
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Splits on tabs and undoes Format's escaping, but only in fields that contain a
        /// backslash.
        /// </summary>
        private static string[] Parse(string line) {
            var fields = line.Split('\t');
            for (int i = 0; i < fields.Length; i++) {
                if (fields[i].IndexOf('\\') < 0) {
                    continue;
                }
                var builder = new StringBuilder();
                var text = fields[i];
                for (int j = 0; j < text.Length; j++) {
                    // A backslash takes the next character: t, n and r become tab, newline and
                    // carriage return, and anything else, a second backslash included, stands for
                    // itself; a backslash at the very end is kept.
                    if (text[j] == '\\' && j + 1 < text.Length) {
                        j++;
                        switch (text[j]) {
                            case 't': builder.Append('\t'); break;
                            case 'n': builder.Append('\n'); break;
                            case 'r': builder.Append('\r'); break;
                            default: builder.Append(text[j]); break;
                        }
                    } else {
                        builder.Append(text[j]);
                    }
                }
                fields[i] = builder.ToString();
            }
            return fields;
        }

        /// <summary>
        /// Stops dialing and listening, then closes every connected peer; their reader threads end
        /// on the closed sockets, and their Drop calls find nothing left to remove.
        /// </summary>
        public void Dispose() {
            // Set first, so a handshake finishing at the same time sees it under the lock and does
            // not add its peer after the list is cleared.
            this.stopping = true;
            this.stopEvent.Set();
            if (this.listener != null) {
                this.listener.Stop();
            }
            List<Peer> peers;
            lock (this.connected) {
                peers = this.connected.ToList();
                this.connected.Clear();
            }
            foreach (var peer in peers) {
                peer.Client.Close();
            }
        }
    }
}
