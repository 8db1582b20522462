/// <summary>
/// Validation outcomes: Success, Failed, Error, and a separate SuccessTest value.
/// </summary>
public enum ValidationResult
{
	Success,
	Failed,
	Error,
	SuccessTest,
}
