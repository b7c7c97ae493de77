/*
 * A pair of double x and y components used as a 2D vector.
 */
namespace Ixrodor.Frontend.Views.OverlayGdi.LiveDesigners
{
	using System.Xml.Serialization;
	using Ixrodor.Frontend.Configuration.Settings;
	
	public struct Vector
	{
		public double x;
		public double y;
	}
}
