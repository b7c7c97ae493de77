namespace Ixrodor.Frontend.Views.OverlayGdi.LiveDesigners {
}
