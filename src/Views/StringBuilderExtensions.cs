/*
 * Adds an AppendLine overload that formats its arguments like AppendFormat and then ends the line.
 */
using System.Text;

namespace Ixrodor.Frontend.Views
{
	static public class StringBuilderExtensions
	{
		public static void AppendLine(this StringBuilder self, string format, params object[] args)
		{
			self.AppendFormat(format, args);
			self.AppendLine();
		}
	}
}
