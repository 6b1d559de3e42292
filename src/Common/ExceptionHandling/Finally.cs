/*
 * Wraps an action in the policy that Try.To runs when it stops retrying.
 */
using System;

namespace CALVILIO.Common.ExceptionHandling
{
	public static class Finally
	{
		public static IFinallyPolicy Do(Action action)
		{
			return new FinallyPolicy(action);
		}
	}
}
