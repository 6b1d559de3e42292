/*
 * Tests for system helpers: the replaceable clock, the message collector behind validation,
 * process start and kill by name, and registry writes and reads. SystemTime.Custom changes global
 * state, so each replacement is scoped by a using block. The process test needs /bin/sleep and a
 * temp folder, and the registry test writes a real value under the current user.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using CALVILIO.Common.DBC;
using CALVILIO.Common.System;
using CALVILIO.Common.System.Impl;
using CALVILIO.Common.Validation;
using Microsoft.Win32;
using Xunit;

namespace CALVILIO.Tests.Common
{
	public class SystemTests
	{
		[Fact]
		public void SystemTimeCustomLastsUntilDisposed()
		{
			// Today is the date part of the custom clock, and NowTruncToSeconds drops its 600
			// milliseconds.
			var fixedNow = new DateTime(2020, 1, 2, 3, 4, 5, 600);
			using (SystemTime.Custom(() => fixedNow))
			{
				Assert.Equal(fixedNow, SystemTime.Now());
				Assert.Equal(fixedNow.Date, SystemTime.Today());
				Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), SystemTime.NowTruncToSeconds());
			}
			// Once the handle is disposed, Now follows the real clock again; the one-minute margin
			// allows for the run time.
			Assert.True((DateTime.Now - SystemTime.Now()).Duration() < TimeSpan.FromMinutes(1));
		}

		[Fact]
		public void NotificationCollectsMessagesByProperty()
		{
			// A new Notification is valid, and messages are kept per property in the order they
			// were added.
			var notification = new Notification();
			Assert.True(notification.IsValid);
			notification.AddMessage("Name", "vacío");
			notification.AddMessage("Name", "corto");
			notification.AddMessage("Age", "negativa");
			Assert.False(notification.IsValid);
			Assert.Equal(new[] { "vacío", "corto" }, notification.GetMessagesForProperty("Name"));
			Assert.Equal("vacío|corto", notification.JoinMessagesForProperty("Name", "|"));
			// Property lookup is case sensitive, so "name" finds nothing and the join with the
			// default separator is empty.
			Assert.Equal("", notification.JoinMessagesForProperty("name"));
			// A null property name fails a design-by-contract precondition that carries this exact
			// message.
			var ex = Assert.Throws<PreconditionException>(() => notification.AddMessage(null, "x"));
			Assert.Equal("propertyName debe ser != null", ex.Message);
			Assert.True(new NullValidator<object>().Validate(null).IsValid);
		}

		[Fact]
		public void ProcessManagerRunsAndWaitsAndKillsByName()
		{
			IProcessManager manager = new ProcessManager();
			manager.RunAndWait("true", "", TimeSpan.FromSeconds(30));

			// sleep is copied under a distinct name so that Kill by name can match only this
			// process; the 200 ms pause lets it start first.
			var program = Path.Combine(Path.GetTempPath(), "calvsleep");
			File.Copy("/bin/sleep", program, true);
			var sleeper = Process.Start(program, "60");
			Thread.Sleep(200);
			Assert.True(manager.Kill("calvsleep"));
			Assert.True(sleeper.WaitForExit(10000));
			// Kill returns false when no process has the name.
			Assert.False(manager.Kill("calvilio-no-such-process"));
		}

		[Fact]
		public void WindowsRegistrySetsThenGetsThroughTheRegistry()
		{
			IWindowsRegistry registry = new WindowsRegistry();
			const string key = @"HKEY_CURRENT_USER\Software\CALVILIO.Tests";
			// A DWord value reads back as the int 42, and a missing value name gives back the
			// supplied default.
			registry.SetValue(key, "Answer", 42, RegistryValueKind.DWord);
			Assert.Equal(42, registry.GetValue(key, "Answer", null));
			Assert.Equal("none", registry.GetValue(key, "Missing", "none"));
		}
	}
}
