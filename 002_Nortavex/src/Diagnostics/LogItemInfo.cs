using System;
using System.Xml.Serialization;

namespace Nortavex.Diagnostics
{
	/// <summary>
	/// The record TraceExecutionTime writes: the context and the time the action took.
	/// </summary>
	[Serializable]
	public class LogItemInfo
	{
		public LogContextInfo Context { get; set; }

		/// <summary>
		/// XmlSerializer writes a TimeSpan as an empty element, so the value is written through
		/// ElapsedText.
		/// </summary>
		[XmlIgnore]
		public TimeSpan Elapsed { get; set; }

		[XmlElement("Elapsed")]
		public string ElapsedText
		{
			get { return Elapsed.ToString(); }
			set { Elapsed = TimeSpan.Parse(value); }
		}
	}
}
