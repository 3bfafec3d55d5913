using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.CatalogManager.Tests
{
	internal static class Host
	{
		/// <summary>Points at no listening port of this machine: every SQL Server job fails to connect.</summary>
		public const string ConnectionInfoXml =
			"<Nini><Section Name=\"SQL\"><Key Name=\"ServerName\" Value=\"127.0.0.1\" /><Key Name=\"Port\" Value=\"1\" />" +
			"<Key Name=\"DbName\" Value=\"CCTests\" /><Key Name=\"AdminAuthType\" Value=\"SQL\" /><Key Name=\"AdminName\" Value=\"sa\" />" +
			"<Key Name=\"UserAuthType\" Value=\"SQL\" /><Key Name=\"UserName\" Value=\"cc\" /></Section></Nini>";

		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true).Single();
		}

		/// <summary>
		/// Runs <paramref name="action"/> while answering every message box it opens with <paramref name="answer"/>;
		/// returns the texts of those boxes.
		/// </summary>
		public static List<string> AnsweringMessageBoxes(Action action, DialogResult answer = DialogResult.OK)
		{
			List<string> texts = new List<string>();
			FieldInfo text = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic).GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
			using (Timer timer = new Timer { Interval = 200 })
			{
				timer.Tick += (sender, e) =>
				{
					foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => text.DeclaringType.IsInstanceOfType(f)).ToList())
					{
						texts.Add((string)text.GetValue(box));
						box.DialogResult = answer;
					}
				};
				timer.Start();
				action();
			}
			return texts;
		}

		/// <summary>Lets the shown forms load and paint.</summary>
		public static void Pump()
		{
			for (int i = 0; i < 20; i++)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
		}
	}

	/// <summary>
	/// Holds ConnectionInfo.xml (%ProgramData%, which Mono fixes at /usr/share) as a test wants it and puts back
	/// whatever was there.
	/// </summary>
	internal sealed class ConnectionInfoFile : IDisposable
	{
		private readonly string path = TheSystem.ConnectionInfoFilePath;
		private readonly string before;

		public ConnectionInfoFile(string xml)
		{
			before = File.Exists(path) ? File.ReadAllText(path) : null;
			File.WriteAllText(path, xml);
		}

		public void Dispose()
		{
			if (before == null)
				File.Delete(path);
			else
				File.WriteAllText(path, before);
		}
	}

	/// <summary>
	/// The database the business objects reach through the EntitySpaces hook (esProviderFactory.Factory): catalog
	/// queries answer with the catalogs given, group queries with the Administrators group (every new catalog's
	/// default doc type looks it up), every other query with no rows; each saved row is kept.
	/// </summary>
	internal sealed class FakeDatabase : IDataProviderFactory, IDataProvider
	{
		public readonly DataTable Catalogs = new DataTable();
		private readonly DataTable groups = new DataTable();
		public readonly List<KeyValuePair<string, DataRow>> Saved = new List<KeyValuePair<string, DataRow>>();

		public FakeDatabase()
		{
			Catalogs.Columns.Add("Id", typeof(Guid));
			Catalogs.Columns.Add("Name", typeof(string));
			Catalogs.Columns.Add("IndexPath", typeof(string));
			Catalogs.Columns.Add("DefaultDocTypeId", typeof(Guid));
			groups.Columns.Add("Id", typeof(Guid));
			groups.Columns.Add("Name", typeof(string));
			groups.Rows.Add(Guid.NewGuid(), "Administrators");
		}

		public static FakeDatabase Install()
		{
			FakeDatabase database = new FakeDatabase();
			esProviderFactory.Factory = database;
			if (esConfigSettings.DefaultConnection == null)
				esConfigSettings.ConnectionInfo.Connections.Add(new esConnectionElement { Name = "Tests", Provider = "FakeDatabase", ProviderClass = "FakeDatabase" });
			return database;
		}

		public IDataProvider GetDataProvider(string providerName, string providerClass) { return this; }

		public DataTable FillDataTable(esDataRequest request)
		{
			if (request.DynamicQuery is CatalogQuery)
				return Catalogs.Copy();
			return request.DynamicQuery is GroupQuery ? groups.Copy() : new DataTable();
		}

		public object ExecuteScalar(esDataRequest request) { return null; }

		public int ExecuteNonQuery(esDataRequest request) { return 0; }

		public IDataReader ExecuteReader(esDataRequest request) { return FillDataTable(request).CreateDataReader(); }

		public void SaveRow(esDataRequest request)
		{
			DataTable copy = request.Row.Table.Clone();
			copy.ImportRow(request.Row);
			Saved.Add(new KeyValuePair<string, DataRow>(request.ProviderMetadata.Destination, copy.Rows[0]));
		}
	}
}
