/*
 * Holds one action and invokes it on Execute, which Try.To calls after the last attempt ends.
 */
using System;

namespace CALVILIO.Common.ExceptionHandling
{
	public class FinallyPolicy : IFinallyPolicy
	{
		readonly Action finallyAction;
		
		public FinallyPolicy(Action finallyAction)
		{
			this.finallyAction = finallyAction;
		}
		
		public void Execute()
		{
			finallyAction();
		}
	}
}
