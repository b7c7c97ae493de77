/*
 * Identifies a board by server host and board name, and builds the board's top-level http address.
 */
using System;

namespace Ixrodor {
    // 板の識別子 (サーバ名と板名)
    public struct BoardKey : IEquatable<BoardKey> {
        private readonly string host;
        private readonly string name;

        public BoardKey(string host, string name) {
            this.host = host;
            this.name = name;
        }

        public string Host {
            get { return this.host; }
        }

        public string Name {
            get { return this.name; }
        }

        public Uri PermanentUrl {
            get { return new Uri("http://" + this.host + "/" + this.name + "/"); }
        }

        public bool Equals(BoardKey other) {
            // Hosts compare without case, as DNS names do; board names compare with case.
            return String.Equals(this.host, other.host, StringComparison.OrdinalIgnoreCase) && this.name == other.name;
        }

        public override bool Equals(object obj) {
            return obj is BoardKey && Equals((BoardKey) obj);
        }

        public override int GetHashCode() {
            // The host is lowercased before hashing, so keys that are equal under Equals also hash
            // alike. Nulls hash as empty strings.
            return (this.host ?? "").ToLowerInvariant().GetHashCode() ^ (this.name ?? "").GetHashCode();
        }

        public override string ToString() {
            return this.host + "/" + this.name;
        }
    }
}
