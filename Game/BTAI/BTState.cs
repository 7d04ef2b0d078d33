/*
 * Four-value BTState enum; Failure is zero, so default(BTState) is Failure.
 */
namespace BTAI
{
	public enum BTState
	{
		Failure,
		Success,
		Continue,
		Abort
	}
}
