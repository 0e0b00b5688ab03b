/*
 * Names months by three-letter abbreviation with values 1 to 12, the same numbers DateTime.Month
 * uses.
 */
namespace Nortavex
{
	public enum MonthShort
	{
		Jan = 1,
		Feb = 2,
		Mar = 3,
		Apr = 4,
		May = 5,
		Jun = 6,
		Jul = 7,
		Aug = 8,
		Sep = 9,
		Oct = 10,
		Nov = 11,
		Dec = 12,
	}
}
