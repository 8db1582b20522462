/*
 * Error codes with explicit gaps: NetworkError is -1, then 0 to 5, then 99, 100, 101 and 200.
 */
using UnityEngine;

namespace GS
{
	public enum ErrorCode
	{
		NetworkError = -1,
		UndefinedServerError,
		MethodNotFound,
		InvalidInput,
		Unauthorized,
		InvalidSignature,
		AccessDenied,
		InvalidServiceType = 99,
		StateCheckMismatch,
		FacebookError = 101,
		ClientOutdated = 200,
	}
}
