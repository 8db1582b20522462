/// <summary>
/// Show outcomes: Failed, Skipped or Finished, numbered from zero.
/// </summary>
public enum ShowResult
{
	Failed,
	Skipped,
	Finished
}
