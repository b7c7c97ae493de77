// Stand-in for the Direct3D device of the Windows API Code Pack (DirectX), which cannot be had
// here: a Device that draws through the GDI device (Ixrodor.Gfx.Gdi.GdiDevice).
using Ixrodor.Gfx.Gdi;

namespace Ixrodor.Gfx.DirectX.CodePack {
    public class DxDevice : Device {
        private readonly GdiDevice gdi;

        public DxDevice() {
            this.gdi = new GdiDevice();
        }

        public override Toolkit Toolkit {
            get { return this.gdi.Toolkit; }
        }

        public override TextFormat CreateTextFormat(string familyName, FontWeight weight, float sizeInPoints) {
            return this.gdi.CreateTextFormat(familyName, weight, sizeInPoints);
        }

        public override Canvas CreateCanvas(int width, int height) {
            return this.gdi.CreateCanvas(width, height);
        }

        public override void Dispose() {
            this.gdi.Dispose();
        }
    }
}
