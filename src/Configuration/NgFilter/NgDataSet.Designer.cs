namespace Ixrodor.Frontend.Configuration.NgFilter
{
	using System;
	using System.Xml.Serialization;

	[Flags]
	public enum NgTarget
	{
		Author = 0x0001,
		Mail = 0x0002,
		Trip = 0x0004,
		Hash = 0x0008,
		Date = 0x0010,
		Body = 0x0020,

		All = 0x7fffffff,
	}

	public enum NgExpressionType
	{
		Plain,
		Wildcard,
		RegularExp,
	}

	public enum NgAction
	{
		Accept,
		RemoveText,
		ReplaceText,
		IgnoreComment,
		ReplaceComment,
	}
}
