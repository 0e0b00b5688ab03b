/*
 * Declares lookup of translated text by key, with an optional language number.
 */
using System;

namespace Nortavex
{
	public interface ITranslationService
	{
		#region Methods
		String GetTranslationByKey(String key);

		String GetTranslationByKey(String key, Int32 languageNumber);
		#endregion Methods
	}
}
