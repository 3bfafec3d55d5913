/*
 * Drives the Catalog Manager's main form in two ways. First, the program's entry point is invoked
 * with a connection file aimed at an unreachable server. Second, with the fake database installed,
 * a catalog action is chosen and Go is pressed, and the test reads which ServiceCommand rows were
 * saved.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.CatalogManager.ResourceFiles;
using Xunit;

namespace Dravobex.ContentCentral.CatalogManager.Tests
{
	/// <summary>The program's start and the catalog list's actions that queue commands for the Catalog Service.</summary>
	public class CatalogListTests
	{
		[Fact]
		public void Without_SQL_Server_the_program_stops_with_its_connection_message()
		{
			// The connection file is put back, or removed, when the block ends.
			using (new ConnectionInfoFile(Host.ConnectionInfoXml))
			{
				// The entry point runs on this thread, so the helper's timer answers the error box
				// while Main waits on it.
				List<string> texts = Host.AnsweringMessageBoxes(() => typeof(formManage).Assembly.EntryPoint.Invoke(null, null));

				Assert.EndsWith(LocalizedResources.SR_formManage_Main_SqlConnectError, Assert.Single(texts));
				// No main form may remain open after the connection failure.
				Assert.Empty(Application.OpenForms.OfType<formManage>());
			}
		}

		/// <summary>
		/// Saved rows are compared with the expected commands by position, so the array order is
		/// the expected save order.
		/// </summary>
		[Theory]
		[InlineData(0, new[] { "AddAndUpdate" })]           // add documents to the selected catalog
		[InlineData(2, new[] { "UpdateModified", "Clear" })] // rebuild the selected catalog (confirmed)
		public void Go_queues_the_chosen_commands_for_the_selected_catalog(int action, string[] commands)
		{
			FakeDatabase database = FakeDatabase.Install();
			Guid id = Guid.NewGuid();
			// With this single row in the table, index 0 in the list is this catalog.
			database.Catalogs.Rows.Add(id, "Invoices", "/tmp/cc-tests-index", Guid.NewGuid());

			using (formManage form = new formManage())
			{
				List<string> texts = Host.AnsweringMessageBoxes(() =>
				{
					form.Show();
					Host.Pump();
					form.listCatalogs.SelectedIndex = 0;
					Host.Find<ComboBox>(form, "cbCatalogUpdateAction").SelectedIndex = action;
					Host.Find<Button>(form, "btnCatalogActionGo").PerformClick();
				}, DialogResult.Yes);

				// The last text is checked because action 2 first shows its confirmation box,
				// which is answered Yes.
				Assert.Equal(LocalizedResources.SR_CatalogUpdateShortly, texts.Last());
				List<DataRow> queued = database.Saved.Where(s => s.Key == "ServiceCommand").Select(s => s.Value).ToList();
				Assert.Equal(commands.Length, queued.Count);
				for (int i = 0; i < commands.Length; i++)
				{
					Assert.Equal(id, queued[i]["CatalogId"]);
					// Matching >name< requires the command to be the whole text of an XML element
					// in CommandXml.
					Assert.Contains(">" + commands[i] + "<", (string)queued[i]["CommandXml"]);
				}
			}
		}
	}
}
