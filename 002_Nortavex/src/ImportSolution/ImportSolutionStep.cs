/*
 * Names the stages of a solution import with explicit values from 0 to 19, so each stage keeps its
 * number if members move; Complete is 10, in the middle of the range.
 */
namespace Nortavex.ImportSolution
{
	public enum ImportSolutionStep
	{
		Checking = 0,
		BeforeMerge = 1,
		ProcessOfStreams = 2,
		ProcessOfSecurityGroups = 3,
		ProcessOfTranslations = 4,
		ProcessOfImages = 5,
		ProcessOfNumbers = 6,
		ImportSystemAttachments = 7,
		AfterMerge = 8,
		PerformingConsistencyChecks = 9,
		Complete = 10,
		CleaningUpRegistryValues = 11,
		ImportAllData = 12,
		BeforeRestart = 13,
		ReloadAllCachedData = 14,
		RegeneratingContentTypes = 15,
		UpdateCache = 16,
		ImportingItems = 17,
		AfterDataImport = 18,
		ReadingImportedItems = 19,
	}
}
