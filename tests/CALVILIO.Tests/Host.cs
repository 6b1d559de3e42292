using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CALVILIO.POS.Setup.Common;
using CALVILIO.POS.Setup.Common.UI;
using Microsoft.Win32;

namespace CALVILIO.Tests
{
	/// <summary>
	/// The stand-in Windows host that stubs/host.sh seeded: an install folder named in the registry,
	/// the service folder, the stand-ins' call log and the setup log.
	/// </summary>
	public static class Host
	{
		public const string AgoraKey = @"Software\CALVILIO Microelectronics\Agora";
		public static string ServicesDir => Environment.GetEnvironmentVariable("CALVILIO_SERVICES_DIR");
		public static string StubLog => Environment.GetEnvironmentVariable("CALVILIO_STUB_LOG") ?? "/tmp/calvilio-stubs.log";
		public static string SetupLog => Path.Combine(Path.GetTempPath(), "CALVILIO.POS.Setup.log");

		/// <summary>
		/// A new, empty install folder set as InstallPath; null uninstalls.
		/// </summary>
		public static string Install(bool server = true)
		{
			var folder = Path.Combine(Path.GetTempPath(), "calvilio-install-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			if (server)
				File.WriteAllText(Path.Combine(folder, "AgoraServer.exe"), "");
			SetInstallPath(folder);
			return folder;
		}

		/// <summary>
		/// hibernate.cfg.xml in folder, pointing at the SQL Server stand-in; sql runs there first.
		/// </summary>
		public static void Database(string folder, string sql = null)
		{
			var connection = $"Data Source=127.0.0.1,{Environment.GetEnvironmentVariable("CALVILIO_SQL_PORT") ?? "14330"};Initial Catalog=agora;User ID=sa;Password=sa";
			File.WriteAllText(Path.Combine(folder, "hibernate.cfg.xml"), "<?xml version=\"1.0\"?><hibernate-configuration xmlns=\"urn:nhibernate-configuration-2.2\"><session-factory>" +
				$"<property name=\"connection.connection_string\">{connection}</property></session-factory></hibernate-configuration>");
			if (sql != null)
				using (var db = new System.Data.SqlClient.SqlConnection(connection))
				{
					db.Open();
					new System.Data.SqlClient.SqlCommand(sql, db).ExecuteNonQuery();
				}
		}

		public static string ActivationUrl => "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("CALVILIO_ACTIVATION_PORT") ?? "14380");

		public static void SetInstallPath(string folder)
		{
			using (var key = Registry64.OpenOrCreate(RegistryHive.LocalMachine, AgoraKey))
				key.SetStringValue("InstallPath", folder ?? "");
		}

		public static string Script(string file, string body)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, "#!/bin/sh\n" + body + "\n");
			System.Diagnostics.Process.Start("chmod", "+x \"" + file + "\"").WaitForExit();
			return file;
		}

		/// <summary>
		/// What a text file holds from offset on, read while its writer keeps it open.
		/// </summary>
		public static string Read(string file, long offset = 0)
		{
			if (!File.Exists(file))
				return "";
			using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				stream.Seek(Math.Min(offset, stream.Length), SeekOrigin.Begin);
				return new StreamReader(stream).ReadToEnd();
			}
		}

		public static long Length(string file) => File.Exists(file) ? new FileInfo(file).Length : 0;
	}

	/// <summary>
	/// Answers the modal dialogs that the code under test opens, except wait forms: records each one's
	/// caption, then lets answer handle it or closes it.
	/// </summary>
	public sealed class Dialogs : IDisposable
	{
		public readonly List<string> Captions = new List<string>();
		readonly HashSet<Form> seen = new HashSet<Form>();
		readonly Action<Form> answer;
		readonly Thread watcher;
		volatile bool stopped;

		public Dialogs(Action<Form> answer = null)
		{
			this.answer = answer ?? (form => form.Close());
			watcher = new Thread(Watch) { IsBackground = true };
			watcher.Start();
		}

		void Watch()
		{
			while (true)
			{
				Thread.Sleep(150);
				if (stopped)
					return;
				Form[] forms;
				try { forms = Application.OpenForms.Cast<Form>().ToArray(); }
				catch (InvalidOperationException) { continue; }
				foreach (var form in forms.Where(f => !(f is WaitForm) && f.Modal && f.Visible && f.IsHandleCreated && seen.Add(f)))
				{
					form.BeginInvoke(new Action(() =>
					{
						lock (Captions) Captions.Add(form.Text);
						answer(form);
					}));
				}
			}
		}

		public void Dispose()
		{
			stopped = true;
			watcher.Join();
		}
	}
}
