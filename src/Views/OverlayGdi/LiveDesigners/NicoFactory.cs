/*
 * Declares the factory contract that pairs a ViewStyle with a designer builder, and exports
 * NicoFactory through MEF to produce a NicoDesigner for ViewStyle.Nico.
 */
using System.ComponentModel.Composition;
using Ixrodor.Gfx;

namespace Ixrodor.Frontend.Views.OverlayGdi.LiveDesigners
{
	abstract class LiveDesignerFactory
	{
		public abstract ViewStyle ViewStyle { get; }
		public abstract LiveDesigner Produce(Device refsurface);
	}

	[Export(typeof(LiveDesignerFactory))]
	class NicoFactory : LiveDesignerFactory
	{
		public override ViewStyle ViewStyle
		{
			get { return ViewStyle.Nico; }
		}

		public override LiveDesigner Produce(Device refsurface)
		{
			return new NicoDesigner(refsurface);
		}
	}
}
