// Stand-in for the Twitter client (Ixrodor.Providers.Twitter): it keeps the https switch that
// the settings forward to; no stream is read here.
namespace Ixrodor.Providers.Twitter {
    public static class TwitterClient {
        // すべてのクライアントで https を使うか
        public static bool UseHttpsProtocol { get; set; }
    }
}
