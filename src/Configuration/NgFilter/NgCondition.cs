using System;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;

namespace Ixrodor.Frontend.Configuration.NgFilter
{
	[XmlType]
	public class NgCondition
	{
		public NgCondition()
		{
			UpdateUtcTime = Chronos.UtcNow;
		}

		[XmlAttribute]
		public LiveChatMode ChatMode { get; set; }
		[XmlAttribute]
		public DateTime UpdateUtcTime { get; set; }
		[XmlIgnore]
		public string Scope { get; set; }
		[XmlAttribute]
		public NgTarget Target { get; set; }
		[XmlAttribute]
		public NgAction Action { get; set; }
		[XmlAttribute]
		public string Expression { get; set; }
		[XmlAttribute]
		public NgExpressionType ExpressionType { get; set; }

		[XmlIgnore]
		public string ModeText { get { return LiveChatModeItem.GetUIText(ChatMode); } }
		[XmlIgnore]
		public string ScopeText { get { return String.Empty; } }
		[XmlIgnore]
		public string TargetText { get { return NgTargetItem.GetUIText(Target); } }
		[XmlIgnore]
		public string ActionText { get { return NgActionItem.GetUIText(Action); } }
		[XmlIgnore]
		public string ExpressionTypeText { get { return NgExpressionTypeItem.GetUIText(ExpressionType); } }

		public NgCondition Clone()
		{
			return (NgCondition)MemberwiseClone();
		}

		/// <summary>
		/// Returns true to continue with later conditions and false to stop; IgnoreComment also
		/// sets message to null.
		/// </summary>
		public bool Process(LiveChatMode mode, ref Message message)
		{
			if (ChatMode != LiveChatMode.ALL)
				if (mode != ChatMode)
					return true;

			if (!IsMatch(message))
				return true;

			switch (Action)
			{
				case NgAction.Accept:
					return false;
				case NgAction.IgnoreComment:
					message = null;
					return false;
				case NgAction.ReplaceComment:
					// Replaces author and body in place while continuing to later conditions.
					message.Author = "あぼーん";
					message.Body = new[] { "あぼーん" };
					return true;
				case NgAction.RemoveText:
					throw new NotSupportedException();
				case NgAction.ReplaceText:
					throw new NotSupportedException();
				default:
					throw new InvalidOperationException();
			}
		}

		Regex re = null;

		/// <summary>
		/// <paramref name="message"/>がこの<see cref="NgCondition"/>に一致するかを判定します。
		/// </summary>
		/// <param name="message"></param>
		/// <returns></returns>
		public bool IsMatch(Message message)
		{
			if (Target != NgTarget.Body)
			{
				var input = GetTargetValue(message);
				return IsMatch(input);
			}
			else // NgTarget.Body
			{
				// Body matches if any of its lines matches.
				foreach (var input in message.Body)
					if (IsMatch(input))
						return true;
				return false;
			}
		}

		private bool IsMatch(string input)
		{
			switch (ExpressionType)
			{
				case NgExpressionType.Plain:
					return input.Contains(Expression);
				case NgExpressionType.Wildcard:
					// The compiled pattern is cached and rebuilt only when Expression changes.
					if (re == null || re.ToString() != Expression)
						re = new System.Text.WildcardExpression.Wildcard(Expression, RegexOptions.ExplicitCapture | RegexOptions.IgnoreCase);
					break;
				case NgExpressionType.RegularExp:
					if (re == null || re.ToString() != Expression)
						re = new Regex(Expression, RegexOptions.ExplicitCapture | RegexOptions.IgnoreCase);
					break;
				default:
					throw new InvalidOperationException();
			}
			return re.IsMatch(input);
		}

		private string GetTargetValue(Message message)
		{
			switch (Target)
			{
				case NgTarget.Author:
					return message.Author;
				case NgTarget.Body:
					throw new InvalidOperationException();
				case NgTarget.Date:
					// Messages without a time match against an empty string.
					return message.Time == null ? String.Empty : message.Time.Value.ToString("yyyy/MM/dd HH:mm:ss");
				case NgTarget.Hash:
					return message.Hash;
				case NgTarget.Mail:
					return message.Mail;
				case NgTarget.Trip:
					return message.Trip;
				default:
					throw new InvalidOperationException();
			}
		}

	}
}
