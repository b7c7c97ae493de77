/*
 * Wraps a LiveChatMode value for display; Text is recomputed on every read through the static
 * GetUIText mapping.
 */
using System;

namespace Ixrodor.Frontend.Configuration.NgFilter
{
    public class LiveChatModeItem
    {
        public LiveChatMode Value { get; set; }

        public string Text { get { return GetUIText(Value); } }

        public static string GetUIText(LiveChatMode value)
        {
            switch (value)
            {
                case LiveChatMode.Overlay:
                    return "ニコニコ";
                case LiveChatMode.Balloon:
                    return "バルーン";
                case LiveChatMode.Bbs:
                    return "掲示板";
                case LiveChatMode.ALL:
                    return "すべて";
            }

            // Modes outside the four cases, such as an undefined number cast to the enum, throw
            // ArgumentException, and so does reading Text.
            throw new ArgumentException();
        }        
    }
}
