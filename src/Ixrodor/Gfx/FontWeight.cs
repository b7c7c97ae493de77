namespace Ixrodor.Gfx {
    // TextFormat の太さ。Normal と Regular、Bold と BOLD は同じ太さを表す
    public enum FontWeight {
        Normal = 400,
        Regular = Normal,
        Bold = 700,
        BOLD = Bold,
    }
}
