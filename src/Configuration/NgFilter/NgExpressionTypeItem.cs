/*
 * Pairs an NgExpressionType value with its Japanese display label, recomputed from Value on each
 * Text read.
 */
using System;

namespace Ixrodor.Frontend.Configuration.NgFilter
{
	class NgExpressionTypeItem
	{
		public static string GetUIText(NgExpressionType value)
		{
			switch (value)
			{
			case NgExpressionType.Plain:
				return "平文";
			case NgExpressionType.Wildcard:
				return "ワイルドカード";
			case NgExpressionType.RegularExp:
				return "正規表現";
			}

			// Values outside the three known members throw, including when read through Text.
			throw new ArgumentException();
		}
	
		public NgExpressionType Value { get; set; }
		
		public string Text {
			get { return GetUIText(Value); }
		}
	}
}
