/*
 * Replaces a matched exception with one built by the translator. Handle never returns normally, so
 * the new exception leaves Try.To in place of the original.
 */
using System;

namespace CALVILIO.Common.ExceptionHandling
{
	public class ThrowExceptionHandler<TException> : ExceptionHandler<TException> where TException : Exception
	{
		readonly Func<TException, Exception> translator;
		
		
		public ThrowExceptionHandler ( Func<TException, Exception> translator )
		{
			this.translator = translator;
		}
		
		public override ExceptionHandlerResult Handle(Exception ex)
		{
			throw this.translator((TException)ex);
		}
	}
}
