/*
 * MEF export that links ViewStyle.Bubble to a new BubbleDesigner built for the given device.
 */
using System.ComponentModel.Composition;
using Ixrodor.Gfx;

namespace Ixrodor.Frontend.Views.OverlayGdi.LiveDesigners
{
	[Export(typeof(LiveDesignerFactory))]
	internal class BubbleFactory : LiveDesignerFactory
	{
		public override ViewStyle ViewStyle
		{
			get { return ViewStyle.Bubble; }
		}

		public override LiveDesigner Produce(Device refsurface)
		{
			return new BubbleDesigner(refsurface);
		}
	}
}
