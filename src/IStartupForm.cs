/*
 * Describes a form that can restore its saved state at startup.
 */
namespace Ixrodor.Frontend
{
	using System.Windows.Forms;
	using System.Xml.Serialization;
	using MISAZO.Utility;
	using Ixrodor.Frontend.Configuration.Settings;
	using Ixrodor.Frontend.Configuration;

	public interface IStartupForm
	{
		void RestoreState();
	}
}
