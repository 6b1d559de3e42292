/*
 * Tests for the retry and exception-handling helpers. And.On<T>() starts a handler chain, Retry,
 * RetryWhile, Throw, Do and RethrowAfter decide what happens to a caught exception, and Try.To
 * runs the action under that chain with an optional Finally. The tests count how often the action
 * runs to show how each handler behaves.
 */
using System;
using System.IO;
using CALVILIO.Common.ExceptionHandling;
using Xunit;

namespace CALVILIO.Tests.Common
{
	public class TryTests
	{
		[Fact]
		public void RetryRunsAgainAndItsBudgetIsSharedAcrossCalls()
		{
			// The same handler is used for two calls. After the first call needed three runs, the
			// second call is not retried and its exception escapes after one run.
			var handler = And.On<IOException>().Retry(3);
			var runs = 0;
			Try.To(() => { if (++runs < 3) throw new IOException(); }, handler);
			Assert.Equal(3, runs);

			runs = 0;
			Assert.Throws<IOException>(() => Try.To(() => { runs++; throw new IOException(); }, handler));
			Assert.Equal(1, runs);
		}

		[Fact]
		public void RetryWhileRetriesUntilTheConditionIsFalse()
		{
			var runs = 0;
			// The predicate is checked after each failure: it holds after runs 1 to 3, fails at
			// run 4, and the exception then propagates.
			Assert.Throws<IOException>(() => Try.To(() => { runs++; throw new IOException(); }, And.On<IOException>().RetryWhile(e => runs < 4)));
			Assert.Equal(4, runs);
		}

		[Fact]
		public void ThrowTranslatesTheException()
		{
			var original = new IOException();
			// Throw swaps the caught exception for the one the function returns, and here the
			// original becomes its inner exception.
			var ex = Assert.Throws<ApplicationException>(() => Try.To(() => throw original, And.On<IOException>().Throw(e => new ApplicationException("traducida", e))));
			Assert.Same(original, ex.InnerException);
		}

		[Fact]
		public void DoHandlesAndRethrowAfterRethrowsTheSameException()
		{
			Exception seen = null;
			// Do runs the action and then swallows the exception.
			Try.To(() => throw new IOException(), And.On<IOException>().Do(e => seen = e));
			Assert.IsType<IOException>(seen);

			var original = new InvalidOperationException();
			seen = null;
			// RethrowAfter runs the action and then rethrows the same instance, not a wrapper.
			var thrown = Assert.Throws<InvalidOperationException>(() => Try.To(() => throw original, And.On<InvalidOperationException>().RethrowAfter(e => seen = e)));
			Assert.Same(original, thrown);
			Assert.Same(original, seen);
		}

		[Fact]
		public void FinallyRunsOnceAfterTheRetries()
		{
			var runs = 0;
			var finallyRuns = 0;
			// The Finally action runs once per Try.To call, not once per attempt: three runs, one
			// Finally.
			Try.To(() => { if (++runs < 3) throw new IOException(); }, And.On<IOException>().Retry(5), Finally.Do(() => finallyRuns++));
			Assert.Equal(3, runs);
			Assert.Equal(1, finallyRuns);
		}

		[Fact]
		public void AnExceptionNoHandlerCoversPassesThrough()
		{
			var handled = false;
			// Links are added with On<T>; an exception that no link names passes through, and none
			// of the actions run.
			var handler = And.On<IOException>().Do(e => handled = true).On<ArgumentException>().Do(e => handled = true);
			Assert.Throws<InvalidOperationException>(() => Try.To(() => throw new InvalidOperationException(), handler));
			Assert.False(handled);
		}
	}
}
