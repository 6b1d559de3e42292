/*
 * Runs the updater's Program.Main end to end against an older server installed by Install: its
 * files, database, NHibernate configuration, server settings and a service script. Each test then
 * checks the effects: commands recorded in Host.StubLog, rewritten configuration files, the
 * updates folder, the service state and the dialogs shown. A refusal either throws
 * ApplicationException with a Spanish message or shows a dialog and stops before msiexec is
 * recorded. Tests that start the service stop it in a finally block.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CALVILIO.POS.Setup.Common;
using CALVILIO.POS.Updater;
using CALVILIO.POS.Updater.ConfigurationUpdates;
using CALVILIO.POS.Updater.DeployVersion;
using Xunit;

namespace CALVILIO.Tests.Updater
{
	public class UpdaterTests
	{
		/// <summary>
		/// Property written into hibernate.cfg.xml so tests can check that the update removes it.
		/// </summary>
		const string ProxyFactory = "<property name=\"proxyfactory.factory_class\">NHibernate.Bytecode.DefaultProxyFactoryFactory, NHibernate</property>";
		/// <summary>
		/// Root folder read from CALVILIO_STUBS; its bin subfolder becomes the updater's working
		/// directory.
		/// </summary>
		static readonly string Stubs = Environment.GetEnvironmentVariable("CALVILIO_STUBS");
		/// <summary>
		/// Script the 'Ágora' service runs when started through ServiceController.
		/// </summary>
		static string Service => Path.Combine(Host.ServicesDir, "Ágora");

		/// <summary>
		/// An installed server of an older version, its database on the SQL Server stand-in and its
		/// licence server on the stand-in, with the updater's working directory at stubs/bin.
		/// </summary>
		static string Install(bool hub = false, string sql = null)
		{
			Environment.CurrentDirectory = Path.Combine(Stubs, "bin");
			var install = Host.Install();
			// The installed CALVILIO.POS.Common.dll is where the updater reads the installed
			// version; ThePreconditionsRefuse swaps it to change that version.
			File.Copy(typeof(CALVILIO.POS.Common.Maybe<>).Assembly.Location, Path.Combine(install, "CALVILIO.POS.Common.dll"));
			// The optional sql seeds the database, as the hub test does with its tables.
			Host.Database(install, sql);
			// The proxy factory property goes in just before </session-factory>, inside the
			// element.
			File.WriteAllText(Path.Combine(install, "hibernate.cfg.xml"), File.ReadAllText(Path.Combine(install, "hibernate.cfg.xml")).Replace("</session-factory>", ProxyFactory + "</session-factory>"));
			// Hub is true only when the hub test asks for it, which makes the updater list
			// workplaces before stopping anything.
			File.WriteAllText(Path.Combine(install, "server.settings.xml"), $"<ServerSettings><Hub>{(hub ? "true" : "false")}</Hub><AgoraCenter>{Host.ActivationUrl}</AgoraCenter></ServerSettings>");
			File.WriteAllText(Service, $"sh -c 'touch \"{install}/server.started\"; exec sleep 300'");
			return install;
		}

		/// <summary>
		/// A paid licence S-PAID-1 bound to this machine's id for one POS device, with the given
		/// owner XML.
		/// </summary>
		static string License(string owner) =>
			Licensing.LicensingSystemTests.Document("S-PAID-1", MachineId(), "<module>POS</module><devices>1</devices>", "<owner>" + owner + "</owner>");

		static string MachineId()
		{
			// The dummy MAC is ensured before the id is generated, so the licence matches the
			// machine the updater sees.
			DummyMac.GenerateIfNeeded();
			return new CALVILIO.POS.Licensing.Impl.MachineIdGenerator().Generate();
		}

		static void StopService() => new System.ServiceProcess.ServiceController("Ágora").Stop();

		[Fact]
		public void AnInstalledServerIsUpdatedWithTheDemoLicence()
		{
			var install = Install();
			// Files of an older version in shared/updates; afterwards only setup.7.0.0.exe must
			// remain, the same size as the updater assembly.
			var updates = Directory.CreateDirectory(Path.Combine(install, "shared", "updates")).FullName;
			foreach (var old in new[] { "setup.6.9.0.exe", "version.xml", "update.available" })
				File.WriteAllText(Path.Combine(updates, old), "");
			// ServerCfg.exe is a script that leaves ran.ServerCfg, showing it ran after the
			// update.
			Host.Script(Path.Combine(install, "ServerCfg.exe"), "touch ran.ServerCfg");
			var calls = Host.Length(Host.StubLog);
			try
			{
				using (var dialogs = new Dialogs())
				{
					// No licence file is present, so the update goes through with the demo licence
					// and no dialog.
					Program.Main();
					Assert.Empty(dialogs.Captions);
				}
				var log = Host.Read(Host.StubLog, calls);
				// The MSI is written to the temp folder as data.msi and installed quietly without
				// a restart.
				Assert.Contains($"msiexec.exe /i {Path.GetTempPath()}data.msi /qn /norestart", log);
				Assert.Contains("secedit.exe /CONFIGURE /CFG", log);
				Assert.Contains("netsh http add urlacl url=http://+:1988/", log);
				// The update removes the added proxy factory and creates log4net.config.
				Assert.DoesNotContain("proxyfactory", File.ReadAllText(Path.Combine(install, "hibernate.cfg.xml")));
				Assert.True(File.Exists(Path.Combine(install, "log4net.config")));
				Assert.Equal(new[] { "setup.7.0.0.exe" }, Directory.GetFiles(updates).Select(Path.GetFileName));
				Assert.Equal(new FileInfo(typeof(Program).Assembly.Location).Length, new FileInfo(Path.Combine(updates, "setup.7.0.0.exe")).Length);
				Assert.Equal(System.ServiceProcess.ServiceControllerStatus.Running, new System.ServiceProcess.ServiceController("Ágora").Status);
				// The half-second pause gives ServerCfg time to leave its marker.
				Thread.Sleep(500);
				Assert.True(File.Exists(Path.Combine(install, "ran.ServerCfg")));
			}
			finally
			{
				StopService();
			}
		}

		[Fact]
		public void CastleConfigIsMigratedAndDeleted()
		{
			// From the start a castle.config install never gets here: the preconditions and the
			// licence dates read hibernate.cfg.xml first. The deployers run on it directly.
			var install = Host.Install();
			File.WriteAllText(Path.Combine(install, "castle.config"), "<configuration><facilities><facility id=\"nhibernate\"><factory id=\"nhibernate.factory\"><settings>" +
				"<item key=\"hibernate.connection.connection_string\">Data Source=castle;Initial Catalog=agora</item></settings></factory></facility></facilities>" +
				"<components><component id=\"Settings\"><parameters><AutoCreateBackup>True</AutoCreateBackup><BackupInterval>12</BackupInterval><BackupFolder>C:\\copias</BackupFolder></parameters></component></components></configuration>");
			// FilesDeployer then HibernateSettingsUpdater: the connection string moves into
			// hibernate.cfg.xml, the backup settings into server.settings.xml, pos.settings.xml is
			// created and castle.config is deleted.
			new FilesDeployer().Deploy();
			new HibernateSettingsUpdater().Update();
			var hibernate = File.ReadAllText(Path.Combine(install, "hibernate.cfg.xml"));
			Assert.Contains(">Data Source=castle;Initial Catalog=agora<", hibernate);
			Assert.DoesNotContain("proxyfactory", hibernate);
			var settings = File.ReadAllText(Path.Combine(install, "server.settings.xml"));
			// 'True' is written back as 'true', and MaxRollBackupsNumber, absent from
			// castle.config, is not added.
			Assert.Contains("<AutoCreateBackup>true</AutoCreateBackup>", settings);
			Assert.Contains("<BackupInterval>12</BackupInterval>", settings);
			Assert.Contains("<BackupFolder>C:\\copias</BackupFolder>", settings);
			Assert.DoesNotContain("MaxRollBackupsNumber", settings);
			Assert.True(File.Exists(Path.Combine(install, "pos.settings.xml")));
			Assert.False(File.Exists(Path.Combine(install, "castle.config")));
		}

		[Fact]
		public void ThePreconditionsRefuse()
		{
			Environment.CurrentDirectory = Path.Combine(Stubs, "bin");
			// With no install path the updater throws 'no se encuentra instalado' before anything
			// else.
			Host.SetInstallPath(null);
			Assert.Contains("no se encuentra instalado", Assert.Throws<ApplicationException>(() => Program.Main()).Message);

			var install = Install();
			File.Delete(Service);
			// The updater's own assembly as the Common library makes the installed version equal
			// to the updater's.
			File.Copy(typeof(Program).Assembly.Location, Path.Combine(install, "CALVILIO.POS.Common.dll"), true);
			Assert.Equal("Ágora ya está actualizada a la última versión.", Assert.Throws<ApplicationException>(() => Program.Main()).Message);
			// Version 15.0.0.0, newer than the updater's 7.0.0.
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Microsoft.VisualStudio.TestPlatform.ObjectModel.dll"), Path.Combine(install, "CALVILIO.POS.Common.dll"), true);
			Assert.Equal("Ágora ya dispone de una versión más moderna.", Assert.Throws<ApplicationException>(() => Program.Main()).Message);

			// SQL Server 2012 (11.x): a second stand-in that answers that version.
			var sql2012 = new ProcessStartInfo("dotnet", $"{Stubs}/SqlServer/bin/Debug/net10.0/SqlServerStandIn.dll 14331 {install}/old.db") { UseShellExecute = false, RedirectStandardOutput = true };
			sql2012.EnvironmentVariables["CALVILIO_SQL_PRODUCT_VERSION"] = "11.0.2100.60";
			var oldServer = Process.Start(sql2012);
			try
			{
				oldServer.StandardOutput.ReadLine();
				var hibernate = Path.Combine(install, "hibernate.cfg.xml");
				// The connection string's port, CALVILIO_SQL_PORT or 14330, is redirected to
				// 14331.
				File.WriteAllText(hibernate, File.ReadAllText(hibernate).Replace("127.0.0.1," + (Environment.GetEnvironmentVariable("CALVILIO_SQL_PORT") ?? "14330"), "127.0.0.1,14331"));
				Assert.Equal("Esta versión sólo es compatible con SQL Server 2014 o superior.", Assert.Throws<ApplicationException>(() => Program.Main()).Message);
			}
			finally
			{
				// Killed in finally so the second server never outlives the test.
				oldServer.Kill();
			}
		}

		[Fact]
		public void CancellingTheHubWarningStopsBeforeAnythingIsKilled()
		{
			// Four workplaces: 1 and 3 report versions, 2 an empty one, and 4 is deleted; the
			// dialog lists 1 as 6.7.0 and 2 as 'Desconocida', and leaves out 3 at 6.8.3 and the
			// deleted 4.
			var install = Install(hub: true, sql: "drop table if exists Workplace; drop table if exists HubComms; create table Workplace (Id integer, Name nvarchar(50), DeletionDate datetime); create table HubComms (WorkplaceId int, CheckVersion nvarchar(20));" +
				"insert into Workplace values (1, 'Centro', null), (2, 'Playa', null), (3, 'Puerto', null), (4, 'Cerrado', '2024-01-01');" +
				"insert into HubComms values (1, '6.7.0'), (2, ''), (3, '6.8.3'), (4, '1.0');");
			var calls = Host.Length(Host.StubLog);
			new System.ServiceProcess.ServiceController("Ágora").Start();
			try
			{
				string[] listed = null;
				// The callback reads the Workplaces list, then closes the form, which cancels the
				// update.
				using (new Dialogs(form =>
				{
					listed = ((ListView)form.Controls["Workplaces"]).Items.Cast<ListViewItem>().Select(i => i.SubItems[0].Text + " " + i.SubItems[1].Text).ToArray();
					form.Close();
				}))
				{
					Program.Main();
				}
				Assert.Equal(new[] { "Centro 6.7.0", "Playa Desconocida" }, listed);
				// After cancelling, the service is still running and msiexec was never recorded.
				Assert.Equal(System.ServiceProcess.ServiceControllerStatus.Running, new System.ServiceProcess.ServiceController("Ágora").Status);
				Assert.DoesNotContain("msiexec", Host.Read(Host.StubLog, calls));
			}
			finally
			{
				StopService();
			}
		}

		[Fact]
		public void ARefusedLicenceUpgradeIsShownAndStopsTheUpdate()
		{
			var install = Install();
			Directory.CreateDirectory(Path.Combine(install, "licenses"));
			// The owner has a CIF and a business type; the licence server refuses the upgrade, the
			// error is logged and shown, and msiexec is never run.
			File.WriteAllText(Path.Combine(install, "licenses", "S-PAID-1.lic"), License("<cif>B12345678</cif><businessType>Bar</businessType>"));
			var calls = Host.Length(Host.StubLog);
			var offset = Host.Length(Host.SetupLog);
			using (var dialogs = new Dialogs())
			{
				Program.Main();
				Assert.Equal(new[] { "Error" }, dialogs.Captions);
			}
			Assert.Contains("ERROR: No ha sido posible actualizar las licencias\r\n----- EXCEPTION -----\r\nCALVILIO.POS.Common.Exceptions.LicenseException: El servidor de licencias no ha podido", Host.Read(Host.SetupLog, offset));
			Assert.DoesNotContain("msiexec", Host.Read(Host.StubLog, calls));
		}

		[Fact]
		public void TheOwnerIsAskedForWithoutABusinessTypeAndCancellingStops()
		{
			var install = Install();
			Directory.CreateDirectory(Path.Combine(install, "licenses"));
			// Without a business type the owner form opens with CIF and fiscal name taken from the
			// licence and its OK button disabled; closing it stops the update before msiexec.
			File.WriteAllText(Path.Combine(install, "licenses", "S-PAID-1.lic"), License("<cif>B12345678</cif><fiscalName>Bar Uno SL</fiscalName>"));
			var calls = Host.Length(Host.StubLog);
			string cif = null, fiscalName = null;
			bool? canAccept = null;
			using (new Dialogs(form =>
			{
				cif = form.Controls["Cif"].Text;
				fiscalName = form.Controls["FiscalName"].Text;
				canAccept = form.Controls.OfType<Button>().Single(b => b.DialogResult == DialogResult.OK).Enabled;
				form.Close();
			}))
			{
				Program.Main();
			}
			Assert.Equal("B12345678", cif);
			Assert.Equal("Bar Uno SL", fiscalName);
			Assert.False(canAccept);
			Assert.DoesNotContain("msiexec", Host.Read(Host.StubLog, calls));
		}
	}
}
