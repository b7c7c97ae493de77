/*
 * Pairs NG target and action enum values with Japanese display labels, so a combo box can hold the
 * value and show Text. Text is computed from Value on every read.
 */
using System;

namespace Ixrodor.Frontend.Configuration.NgFilter
{
	public class NgTargetItem
	{
		public static string GetUIText(NgTarget value)
		{
			switch(value)
			{
				case NgTarget.All:
					return "全て";
				case NgTarget.Author:
					return "名前";
				case NgTarget.Body:
					return "本文";
				case NgTarget.Date:
					return "日時";
				case NgTarget.Hash:
					return "ID";
				case NgTarget.Mail:
					return "メール";
				case NgTarget.Trip:
					return "トリップ";
				default:
					// A value with no label here, including a number cast to the enum outside the
					// listed cases, throws, so reading Text fails for it as well.
					throw new ArgumentException();
			}
		}

		public NgTarget Value { get; set; }

		public string Text { get { return GetUIText(Value); } }
	}

	public class NgActionItem
	{
		public static string GetUIText(NgAction value)
		{
			switch (value)
			{
				case NgAction.Accept:
					return "コメントを受理";
				case NgAction.RemoveText:
					return "文字列を削除";
				case NgAction.ReplaceText:
					return "文字列を置換";
				case NgAction.IgnoreComment:
					return "コメントを無視";
				case NgAction.ReplaceComment:
					return "コメントを置換";
				default:
					throw new ArgumentException();
			}
		}

		public NgAction Value { get; set; }

		public string Text { get { return GetUIText(Value); } }
	}
}
