/*
 * Lists the voices a caller can pick, with Default first.
 */
namespace MISAZO.Utility
{
	public enum VoiceType
	{
		Default,
		Female1,
		Female2,
		Male1,
		Male2,
		Imd1,
		Robot1,
		Machine1,
		Machine2,
	}
}
