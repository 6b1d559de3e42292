/*
 * Declares a policy with one Execute step, taking and returning nothing.
 */
namespace CALVILIO.Common.ExceptionHandling
{
	public interface IFinallyPolicy
	{
		void Execute();
	}
}
