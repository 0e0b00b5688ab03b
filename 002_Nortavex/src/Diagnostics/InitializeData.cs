/*
 * Null data gives no entries. Each pair splits at its first '=', so a value may contain '='. Pairs
 * with no '=' or a leading '=' are skipped, and a later duplicate key overwrites the earlier
 * value.
 */
using System;
using System.Collections.Generic;

namespace Nortavex.Diagnostics
{
	/// <summary>
	/// Reads a listener's initializeData written as "Key=Value;Key=Value"; keys ignore case.
	/// </summary>
	public class InitializeData
	{
		private readonly Dictionary<string, string> m_Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public InitializeData(string data)
		{
			foreach (var pair in (data ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				var i = pair.IndexOf('=');
				if (i > 0)
				{
					m_Values[pair.Substring(0, i).Trim()] = pair.Substring(i + 1).Trim();
				}
			}
		}

		public string GetStringValue(string key, string defaultValue)
		{
			return m_Values.TryGetValue(key, out var value) ? value : defaultValue;
		}
	}
}
