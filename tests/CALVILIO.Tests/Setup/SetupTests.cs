/*
 * Exercises the setup library against the host the tests run on: the 64-bit registry wrapper, the
 * dummy MAC, the log file, the global exception handler, installation prerequisites, the URL
 * reservation, the security policy and the handling of the service and applications. Many tests
 * note the length of a shared log before acting and read only from that offset, so earlier output
 * does not count. Dialogs shown are counted through the captions a Dialogs scope records. Registry
 * values, environment variables and the service are put back in finally blocks so later tests see
 * the usual host.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CALVILIO.POS.Setup.Common;
using CALVILIO.POS.Setup.Common.UI;
using Microsoft.Win32;
using Xunit;

namespace CALVILIO.Tests.Setup
{
	public class SetupTests
	{
		[Fact]
		public void DummyMacIsWrittenOnceAndSeenByTheRegistry()
		{
			// Blanking 'dmac' first makes GenerateIfNeeded treat it as missing and write a new
			// one.
			using (var key = Registry64.OpenOrCreate(RegistryHive.LocalMachine, Host.AgoraKey))
				key.SetStringValue("dmac", "");
			DummyMac.GenerateIfNeeded();
			string dmac;
			using (var key = Registry64.Open(RegistryHive.LocalMachine, Host.AgoraKey))
				dmac = key.GetStringValue("dmac");
			// The shape of a MAC address: 'X', one hex digit, then five colon-separated hex pairs.
			Assert.Matches("^X[0-9A-F]:([0-9A-F]{2}:){4}[0-9A-F]{2}$", dmac);

			// A second call keeps the existing value, and the plain Microsoft.Win32 64-bit view
			// reads the same string.
			DummyMac.GenerateIfNeeded();
			using (var key = Registry64.Open(RegistryHive.LocalMachine, Host.AgoraKey))
				Assert.Equal(dmac, key.GetStringValue("dmac"));
			using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(Host.AgoraKey))
				Assert.Equal(dmac, key.GetValue("dmac"));
		}

		[Fact]
		public void Registry64WritesWhatMicrosoftWin32RegistryReads()
		{
			const string path = @"Software\CALVILIO Tests\Registry64";
			using (var key = Registry64.OpenOrCreate(RegistryHive.LocalMachine, path))
			{
				// Accented letters and XML-special characters round-trip unchanged, and a missing
				// value reads as null.
				key.SetStringValue("Name", "Ágora & <co>");
				key.SetValue("Count", 42);
				Assert.Equal("Ágora & <co>", key.GetStringValue("Name"));
				Assert.Null(key.GetStringValue("Missing"));
			}
			// Registry.GetValue sees what the wrapper wrote, with Count stored as the number 42,
			// not as a string.
			Assert.Equal(42, Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + path, "Count", null));
			Assert.Equal("Ágora & <co>", Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + path, "Name", null));
			// Open on a path that does not exist returns null rather than throwing.
			Assert.Null(Registry64.Open(RegistryHive.LocalMachine, @"Software\CALVILIO Tests\Missing"));
		}

		[Fact]
		public void LogWritesEachLevelAndTheException()
		{
			// A fresh name per run keeps earlier output out of the file, which is read back from
			// the temp folder.
			var name = "calvilio-test-" + Guid.NewGuid().ToString("N") + ".log";
			// The file is read only after the using block has disposed the log.
			using (var log = new Log(name))
			{
				log.Debug("uno");
				log.Error("dos", new InvalidOperationException("causa"));
				log.Fatal("tres");
			}
			var text = File.ReadAllText(Path.Combine(Path.GetTempPath(), name));
			// Each entry starts with a date and time, then the level in capitals and the message.
			Assert.Matches(@"^\d\d/\d\d/\d{4} \d\d:\d\d:\d\d DEBUG: uno", text);
			// An exception follows its message after CRLF and a '----- EXCEPTION -----' line, as
			// type and message.
			Assert.Contains("ERROR: dos\r\n----- EXCEPTION -----\r\nSystem.InvalidOperationException: causa", text);
			Assert.Contains("FATAL: tres", text);
		}

		[Fact]
		public void AnUnhandledExceptionIsShownLoggedAndEndsTheApplication()
		{
			// Only log text written after this offset is checked.
			var offset = Host.Length(Host.SetupLog);
			// Program.Main in other tests attached handlers too, where an application attaches one.
			typeof(Application).GetField("ThreadException", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			// The handler is attached after the static field is cleared, so it is the only one the
			// form's thread reports to.
			new GlobalExceptionHandler().AttachToUnhandledExceptions();
			using (var dialogs = new Dialogs())
			using (var form = new Form())
			{
				var thrown = false;
				// Mono reports to ThreadException what a message handler such as Paint throws.
				form.Paint += (s, e) => { if (!thrown) { thrown = true; throw new InvalidOperationException("fallo {0} inesperado"); } };
				// Application.Run gets its own thread so a hang fails the 20-second Join instead
				// of blocking the test; Join returns only if the handler ends the application.
				var run = new Thread(() => Application.Run(form));
				run.Start();
				Assert.True(run.Join(20000), "the application did not exit");
				Assert.Equal(new[] { "Error" }, dialogs.Captions);
			}
			// The '{0}' in the exception message appears literally in the log.
			Assert.Contains("FATAL: Error inesperado\r\n----- EXCEPTION -----\r\nSystem.InvalidOperationException: fallo {0} inesperado", Host.Read(Host.SetupLog, offset));
		}

		[Fact]
		public void InstallationPrerequisitesRefuseEachUnsupportedHost()
		{
			const string os = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion";
			const string net = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";
			var offset = Host.Length(Host.SetupLog);
			// With no install path the first Check passes, since no existing installation is
			// found.
			Host.SetInstallPath(null);
			using (var dialogs = new Dialogs())
			{
				Assert.True(new InstallationPrerequisites().Check());
				try
				{
					// Build 10240 is refused; then, with the build set to 14393, the .NET Release
					// 461808 is refused; the log mentions build 14393 and .NET Framework 4.8.
					Registry.SetValue(os, "CurrentBuildNumber", "10240");
					Assert.False(new InstallationPrerequisites().Check());
					Registry.SetValue(os, "CurrentBuildNumber", "14393");
					Registry.SetValue(net, "Release", 461808, RegistryValueKind.DWord);
					Assert.False(new InstallationPrerequisites().Check());
				}
				finally
				{
					// The finally restores values that pass, so a failed assertion does not leave
					// later checks refusing the host.
					Registry.SetValue(os, "CurrentBuildNumber", "19045");
					Registry.SetValue(net, "Release", 528040, RegistryValueKind.DWord);
				}
				// An existing installation is the third refusal; the pause lets the three error
				// dialogs be recorded before counting.
				Host.Install(server: false);
				Assert.False(new InstallationPrerequisites().Check());
				Thread.Sleep(500);
				Assert.Equal(3, dialogs.Captions.Count);
			}
			var log = Host.Read(Host.SetupLog, offset);
			Assert.Contains("build 14393", log);
			Assert.Contains(".NET Framework 4.8", log);
			Assert.Contains("Ya está instalada una versión", log);
		}

		[Fact]
		public void NativeBridgeReservationIsAddedReplacedAndARefusalRaises()
		{
			// CALVILIO_URLACL_FILE points the configurator at a temp file that the test reads
			// back.
			var store = Path.Combine(Path.GetTempPath(), "urlacl-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("CALVILIO_URLACL_FILE", store);
			try
			{
				new NativeBridgeConfigurator().Configure();
				// Configuring twice still leaves a single reservation line, so a second run does
				// not duplicate it.
				new NativeBridgeConfigurator().Configure();
				Assert.Equal(new[] { "http://+:1988/" }, File.ReadAllLines(store));

				// A path that cannot be written makes the reservation fail with an
				// InvalidOperationException carrying code 5.
				Environment.SetEnvironmentVariable("CALVILIO_URLACL_FILE", "/nonexistent/urlacl");
				var ex = Assert.Throws<InvalidOperationException>(() => new NativeBridgeConfigurator().Configure());
				Assert.Contains("Error al agregar la reserva de URL: 5", ex.Message);
			}
			finally
			{
				// Cleared so later tests use the default.
				Environment.SetEnvironmentVariable("CALVILIO_URLACL_FILE", null);
			}
		}

		[Fact]
		public void SecurityPolicyIsAppliedAndAFailureIsShownAndLogged()
		{
			// Apply writes the named resource to SecurityConfig.inf in the temp folder and runs
			// secedit with it; 0 is the success result.
			var template = Path.Combine(Path.GetTempPath(), "SecurityConfig.inf");
			var calls = Host.Length(Host.StubLog);
			var offset = Host.Length(Host.SetupLog);
			using (var dialogs = new Dialogs())
			{
				Assert.Equal(0, new SecurityPolicyManager().Apply("CALVILIO.Tests.SecurityConfig.inf"));
				Assert.Contains($"secedit.exe /CONFIGURE /CFG {template} /DB dummy.sdb", Host.Read(Host.StubLog, calls));
				Assert.Equal("[Version]", File.ReadLines(template).First());
				Assert.Empty(dialogs.Captions);

				// CALVILIO_SECEDIT_EXIT_CODE makes secedit exit with 3; Apply does not throw, it
				// shows the failure and logs the code.
				Environment.SetEnvironmentVariable("CALVILIO_SECEDIT_EXIT_CODE", "3");
				try { new SecurityPolicyManager().Apply("CALVILIO.Tests.SecurityConfig.inf"); }
				finally { Environment.SetEnvironmentVariable("CALVILIO_SECEDIT_EXIT_CODE", null); }
				// A missing resource is also shown and logged, giving the second 'Error' dialog.
				new SecurityPolicyManager().Apply("CALVILIO.Tests.Missing.inf");
				Thread.Sleep(500);
				Assert.Equal(new[] { "Error", "Error" }, dialogs.Captions);
			}
			var log = Host.Read(Host.SetupLog, offset);
			Assert.Contains("El proceso secedit.exe finalizó con código de error 3", log);
			Assert.Contains("No se encuentra el recurso CALVILIO.Tests.Missing.inf", log);
		}

		[Fact]
		public void ProcessManagerStopsKillsRestartsAndRuns()
		{
			var install = Host.Install();
			var service = Path.Combine(Host.ServicesDir, "Ágora");
			// The service script touches server.started and then sleeps, so a start is visible as
			// a file.
			File.WriteAllText(service, $"sh -c 'touch \"{install}/server.started\"; exec sleep 300'");
			try
			{
				new System.ServiceProcess.ServiceController("Ágora").Start();
				var posCfg = Path.Combine(install, "PosCfg");
				// A process named PosCfg in the install folder is among those
				// KillRequiredApplications ends, alongside stopping the service.
				File.Copy("/bin/sleep", posCfg);
				var listed = Process.Start(posCfg, "300");
				Thread.Sleep(300);

				AgoraProcessManager.KillRequiredApplications();
				Assert.Equal(System.ServiceProcess.ServiceControllerStatus.Stopped, new System.ServiceProcess.ServiceController("Ágora").Status);
				Assert.True(listed.WaitForExit(5000));

				// Deleting the marker shows that the restart really started the service again.
				File.Delete(Path.Combine(install, "server.started"));
				AgoraProcessManager.RestartServerIfInstalled();
				Assert.Equal(System.ServiceProcess.ServiceControllerStatus.Running, new System.ServiceProcess.ServiceController("Ágora").Status);
				Assert.True(File.Exists(Path.Combine(install, "server.started")));

				// pwd written to ran.ServerCfg shows ServerCfg.exe runs with the install folder as
				// working directory; AgoraPos.exe under pos is launched too.
				Host.Script(Path.Combine(install, "ServerCfg.exe"), "pwd > ran.ServerCfg");
				Host.Script(Path.Combine(install, "pos", "AgoraPos.exe"), "touch ran.AgoraPos");
				AgoraProcessManager.ExecuteRequiredApplicationsAfterInstall(restartAgoraPos: true);
				Thread.Sleep(1000);
				Assert.Equal(install, File.ReadAllText(Path.Combine(install, "ran.ServerCfg")).Trim());
				Assert.True(File.Exists(Path.Combine(install, "ran.AgoraPos")));
			}
			finally
			{
				// The service is stopped and its script removed even when an assertion fails.
				new System.ServiceProcess.ServiceController("Ágora").Stop();
				File.Delete(service);
			}
		}
	}
}
