/*
 * Describes one filter rule that tests a chat message against one field or every field, using
 * plain text, a wildcard or a regular expression, and then accepts, drops, blanks or edits the
 * message. Process first checks the chat mode. The public IsMatch then chooses the fields through
 * GetTargetValue and tests each one with the private string IsMatch, which builds and caches a
 * Regex in re. ReplaceText reuses that cached Regex, so it depends on IsMatch having just run with
 * the same Expression. Process returns false for Accept and IgnoreComment and true in every other
 * case.
 */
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
			// Stamps the creation time; deserialization overwrites it when the attribute is
			// present.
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
			// The copy is shallow and shares the cached Regex; either instance rebuilds its own
			// once its Expression no longer equals the cached pattern.
			return (NgCondition)MemberwiseClone();
		}

		public bool Process(LiveChatMode mode, ref Message message)
		{
			// ChatMode ALL applies to every mode; otherwise a message in a different mode is left
			// untouched and true is returned.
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
					// Clears the caller's variable through ref, so the caller must handle a null
					// message afterwards.
					message = null;
					return false;
				case NgAction.ReplaceComment:
					// Edits the message object in place, so every holder of that reference sees
					// the replaced author and body.
					message.Author = "あぼーん";
					message.Body = new[] { "あぼーん" };
					return true;
				case NgAction.RemoveText:
					// Removes the matched text from each body line while continuing.
					message.Body = ReplaceText(message.Body, String.Empty);
					return true;
				case NgAction.ReplaceText:
					message.Body = ReplaceText(message.Body, "あぼーん");
					return true;
				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Compiled expression cache, reused while re.ToString() still equals Expression and
		/// rebuilt when the pattern changes; ReplaceText reads it as well.
		/// </summary>
		Regex re = null;

		/// <summary>
		/// <paramref name="message"/>がこの<see cref="NgCondition"/>に一致するかを判定します。
		/// </summary>
		/// <param name="message"></param>
		/// <returns></returns>
		public bool IsMatch(Message message)
		{
			// A single-field target is resolved through GetTargetValue. Body and All are handled
			// below because the body has several lines; for example, with All, an Author of "foo"
			// and the Expression "fo", the match succeeds before any body line is tested.
			if (Target != NgTarget.Body && Target != NgTarget.All)
			{
				var input = GetTargetValue(message, Target);
				return IsMatch(input);
			}
			else // NgTarget.Body, NgTarget.All
			{
				// All matches if the name, trip, mail, date or ID matches.
				if (Target == NgTarget.All)
					foreach (var target in new[] { NgTarget.Author, NgTarget.Trip, NgTarget.Mail, NgTarget.Date, NgTarget.Hash })
						if (IsMatch(GetTargetValue(message, target)))
							return true;
				foreach (var input in message.Body)
					if (IsMatch(input))
						return true;
				return false;
			}
		}

		private bool IsMatch(string input)
		{
			// A missing value matches as an empty string.
			input = input ?? String.Empty;
			switch (ExpressionType)
			{
				// Ordinal and case-sensitive, unlike the two regex paths, which use IgnoreCase; an
				// empty Expression matches every input.
				case NgExpressionType.Plain:
					return input.Contains(Expression);
				case NgExpressionType.Wildcard:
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

		/// <summary>
		/// Puts <paramref name="replacement"/> in place of the matched text in each line; IsMatch has
		/// built the expression.
		/// </summary>
		private string[] ReplaceText(string[] body, string replacement)
		{
			// Plain mode skips an empty Expression because string.Replace rejects an empty
			// oldValue; the other modes use the Regex that IsMatch left in re.
			return Array.ConvertAll(body, line => ExpressionType == NgExpressionType.Plain
				? (Expression == String.Empty ? line : line.Replace(Expression, replacement)) : re.Replace(line, replacement));
		}

		private string GetTargetValue(Message message, NgTarget target)
		{
			switch (target)
			{
				case NgTarget.Author:
					return message.Author;
				case NgTarget.Body:
					// The body has several lines, so the public IsMatch scans it directly and
					// never asks for it here.
					throw new InvalidOperationException();
				case NgTarget.Date:
					// The local time, as the windows show it; messages without a time match against an
					// empty string.
					return message.Time == null ? String.Empty : message.Time.Value.ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss");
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
