/*
 * Lists the possible outcomes of a posting attempt, from success through the various kinds of
 * rejection.
 */
namespace Ixrodor.Frontend.Views
{
	public enum PostingResult
	{
		Success,
		ProgramError,
		NoResponse,
		RejectToConfirm,
		RejectByContinuesPost,
		RejectByProxyAccess,
		RejectOfLessLevel,
		RejectByBlackList,
		RejectByOverflow,
		MaybeFailed,
	}
}
