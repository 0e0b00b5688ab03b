/*
 * Chooses which ends of a range are included; Both (3) is Left (1) and Right (2) combined as bits.
 */
namespace Nortavex
{
	public enum IncludeEndPoints
	{
		None = 0,
		Left = 1,
		Right = 2,
		Both = 3,
	}
}
