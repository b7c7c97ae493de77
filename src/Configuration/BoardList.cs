/*
 * Loads the board list from boardlist.xml in the working directory, where each board element
 * becomes a BoardEntry with title and url attributes.
 */
using System.Xml.Serialization;
using System.IO;

namespace Ixrodor.Frontend.Configuration
{
	[XmlType]
	public class BoardEntry
	{
		[XmlAttribute("title")]
		public string title;

		[XmlAttribute("url")]
		public string uri;
	}

	[XmlRoot("boardList")]
	public class BoardList
	{
		[XmlElement("board")]
		public BoardEntry[] boardList;

		public static BoardList Read()
		{
			XmlSerializer serializer = new XmlSerializer(typeof(BoardList));
			try
			{
				using (Stream stream = new FileStream("boardlist.xml", FileMode.Open))
					return (BoardList)serializer.Deserialize(stream);
			}
			catch
			{
				// Any failure, such as a missing file or malformed XML, yields an empty BoardList
				// whose boardList array is null.
				return new BoardList();
			}
		}
	}
}
