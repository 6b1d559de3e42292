/*
 * Lists the three outcomes an IExceptionHandler returns from Handle.
 */
namespace CALVILIO.Common.ExceptionHandling
{
	public enum ExceptionHandlerResult
	{
		Retry,
		Rethrow,
		Handled
	}
}
