/*
 * Two-value PoolInflationType enum; INCREMENT is zero and so the default.
 */
namespace SG
{
	public enum PoolInflationType
	{
		INCREMENT,
		DOUBLE
	}
}
