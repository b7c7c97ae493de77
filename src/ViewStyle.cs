/*
 * Lists display constraint levels, view styles and live chat modes; Bubble, Flow and Map all share
 * the value 2.
 */
namespace Ixrodor.Frontend
{
	using System;

	// 現在制約条件
	public enum ConstraintLevel
	{
		Permissive,		// 制限なし
		Readable,		// 可読
		Liminary,		// 暫定
	}

	public enum ViewStyle
	{
		Nico = 1,
		Bubble = 2,
		[Obsolete] Flow = 2,
		[Obsolete] Map = 2,
	}

	public enum LiveChatMode
	{
		Overlay,
		Balloon,
		Bbs,
		ALL,
	}
}
