/*
 * Declares a flow style type that adds no members to LiveStyleSettings.
 */
using System.Xml.Serialization;
using Ixrodor.Gfx;

namespace Ixrodor.Frontend.Configuration.Settings.LiveStyles
{
	public class FlowStyleSettings : LiveStyleSettings
	{
	}
}
