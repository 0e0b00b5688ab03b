namespace Nortavex.Utils
{
	public static class StringExtensions
	{
		/// <summary>
		/// Cuts the text to at most maxChars characters; markTruncated ends a cut text with "...",
		/// e.g. "abcdefgh" with a limit of 6 gives "abc...". Null stays null.
		/// </summary>
		public static string TruncateTo(this string value, int maxChars, bool markTruncated)
		{
			if (value == null || value.Length <= maxChars)
			{
				return value;
			}
			return markTruncated && maxChars >= 3 ? value.Substring(0, maxChars - 3) + "..." : value.Substring(0, maxChars);
		}
	}
}
