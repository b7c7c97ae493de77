/*
 * An inclusive span of comment numbers for a range anchor.
 */
namespace Ixrodor {
    // ">>n-m" のアンカー範囲
    public struct CommentRange {
        private readonly int startNumber;
        private readonly int lastNumber;

        public CommentRange(int startNumber, int lastNumber) {
            this.startNumber = startNumber;
            this.lastNumber = lastNumber;
        }

        public int StartNumber {
            get { return this.startNumber; }
        }

        public int LastNumber {
            get { return this.lastNumber; }
        }

        public bool Contains(int number) {
            // Both ends count, so 3-5 contains 3, 4 and 5. A start greater than the last number
            // contains nothing.
            return this.startNumber <= number && number <= this.lastNumber;
        }
    }
}
