/*
 * Declares a source of the current time, today's date and the local time zone, plus conversions to
 * DateTimeOffset.
 */
using System;

namespace Nortavex
{
	public interface ITimeService
	{
		#region Properties

		DateTime Now
		{
			get;
		}

		DateTime Today
		{
			get;
		}

		TimeZoneInfo LocalTimeZone
		{
			get;
		}
		#endregion Properties

		#region Methods
		DateTimeOffset ToLocalTime(DateTimeOffset dateTimeOffset);

		DateTimeOffset ToDateTimeOffset(DateTime dateTime);
		#endregion
	}
}
