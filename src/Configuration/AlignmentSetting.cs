/*
 * Wraps one ContentAlignment value (MiddleCenter by default) as a bindable setting. It can be
 * built from an enum name through Parse and read back through the implicit conversion. The
 * Alignment setter raises change notification for itself and for all nine AlignmentIs flags, so
 * controls bound to any one grid cell stay in step. GetLocation turns the alignment into the
 * top-left point that places a child of a given size inside a parent.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Drawing;

namespace Ixrodor.Frontend.Configuration
{
	public class AlignmentSetting : NotifyPropertyChangedImpl
	{
		public static AlignmentSetting Parse( string text )
		{
			// Enum.Parse matches case-sensitively and throws for text that names no
			// ContentAlignment member.
			return new AlignmentSetting( (ContentAlignment) Enum.Parse( typeof( ContentAlignment ), text ) );
		}

		private ContentAlignment alignment = ContentAlignment.MiddleCenter;
		public AlignmentSetting() { }
		public AlignmentSetting( ContentAlignment value ) { this.alignment = value; }

		public static implicit operator ContentAlignment( AlignmentSetting self )
		{
			// A null AlignmentSetting reaching this conversion throws NullReferenceException.
			return self.alignment;
		}

		[XmlAttribute( "align" )]
		public ContentAlignment Alignment
		{
			get { return alignment; }
			set
			{
				// Notifications fire even when the new value equals the old one, and every flag is
				// announced because one change flips two of them.
				this.alignment = value;
				this.FirePropertyChanged( "Alignment" );
				this.FirePropertyChanged( "AlignmentIsTL" );
				this.FirePropertyChanged( "AlignmentIsTR" );
				this.FirePropertyChanged( "AlignmentIsTC" );
				this.FirePropertyChanged( "AlignmentIsML" );
				this.FirePropertyChanged( "AlignmentIsMR" );
				this.FirePropertyChanged( "AlignmentIsMC" );
				this.FirePropertyChanged( "AlignmentIsBL" );
				this.FirePropertyChanged( "AlignmentIsBR" );
				this.FirePropertyChanged( "AlignmentIsBC" );
			}
		}
		public bool AlignmentIsTL { get { return alignment == ContentAlignment.TopLeft; } }
		public bool AlignmentIsTR { get { return alignment == ContentAlignment.TopRight; } }
		public bool AlignmentIsTC { get { return alignment == ContentAlignment.TopCenter; } }
		public bool AlignmentIsML { get { return alignment == ContentAlignment.MiddleLeft; } }
		public bool AlignmentIsMR { get { return alignment == ContentAlignment.MiddleRight; } }
		public bool AlignmentIsMC { get { return alignment == ContentAlignment.MiddleCenter; } }
		public bool AlignmentIsBL { get { return alignment == ContentAlignment.BottomLeft; } }
		public bool AlignmentIsBR { get { return alignment == ContentAlignment.BottomRight; } }
		public bool AlignmentIsBC { get { return alignment == ContentAlignment.BottomCenter; } }

		public Point GetLocation( Size parent, Size child )
		{
			// Starts from the full free space, which is already the bottom or right position; the
			// switches below only shrink it. Example: parent 100x50, child 40x10, MiddleCenter
			// gives (60/2, 40/2) = (30, 20). A child larger than its parent gives negative values.
			int x = parent.Width - child.Width;
			int y = parent.Height - child.Height;

			switch ( alignment )
			{
				case ContentAlignment.TopLeft:
				case ContentAlignment.TopCenter:
				case ContentAlignment.TopRight:
					y = 0;
					break;
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.MiddleRight:
					y /= 2;
					break;
			}
			switch ( alignment )
			{
				case ContentAlignment.TopLeft:
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.BottomLeft:
					x = 0;
					break;
				case ContentAlignment.TopCenter:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.BottomCenter:
					x /= 2;
					break;
			}
			return new Point( x, y );
		}
	}
}
