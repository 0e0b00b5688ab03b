/*
 * Lists item permission kinds numbered 1 to 5, so the default value 0 names no member.
 */
namespace Nortavex.ObjectModel
{
	public enum ItemPermission
	{
		Read = 1,
		Create = 2,
		Edit = 3,
		Delete = 4,
		Export = 5,
	}
}
