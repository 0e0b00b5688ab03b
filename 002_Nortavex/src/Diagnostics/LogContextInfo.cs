using System;
using System.Runtime.CompilerServices;

namespace Nortavex.Diagnostics
{
	/// <summary>
	/// Names a timed call in the trace: the calling member and an optional description.
	/// </summary>
	[Serializable]
	public class LogContextInfo
	{
		public LogContextInfo()
		{
		}

		public LogContextInfo(string description, [CallerMemberName] string memberName = null)
		{
			Description = description;
			MemberName = memberName;
		}

		public string MemberName { get; set; }

		public string Description { get; set; }
	}
}
