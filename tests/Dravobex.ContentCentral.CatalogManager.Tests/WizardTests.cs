/*
 * Places single wizard pages, or a short chain of pages, in a formWizard, shows it, and drives
 * text boxes, radio buttons and buttons. Meanwhile the message-box helper records every warning.
 * The tests check CheckContinue's verdicts and messages, check that refused input is not copied
 * into the data object the pages share, and check how Next and Back move between the batch pages.
 * Some tests install the fake database first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.CatalogManager.ResourceFiles;
using Xunit;

namespace Dravobex.ContentCentral.CatalogManager.Tests
{
	/// <summary>The new-catalog and batch wizards: what their pages accept and how the wizard moves between them.</summary>
	public class WizardTests
	{
		[Fact]
		public void The_name_page_refuses_a_blank_name_and_one_already_used_in_any_case()
		{
			FakeDatabase.Install();
			// A new catalog as the wizard gets it: no name and no index location yet.
			DataTable row = new DataTable();
			row.Columns.Add("Name", typeof(string));
			row.Columns.Add("Description", typeof(string));
			row.Columns.Add("IndexPath", typeof(string));
			// The empty name is the starting value that the final assertion expects to find
			// unchanged.
			Catalog catalog = new Catalog(row.Rows.Add("", "", ""));
			// Invoices is the only name already in use. The page is given ' invoices ', so it must
			// ignore both the spaces and the case to report the name as taken.
			NewModifyCatalogData data = new NewModifyCatalogData(catalog, new[] { "Invoices" });
			using (formWizard wizard = new formWizard("New Catalog"))
			{
				ucCatalogName page = new ucCatalogName(data);
				wizard.AddPage(page);
				wizard.Show();
				Host.Pump();
				TextBox name = Host.Find<TextBox>(page, "textName");
				List<bool> answers = new List<bool>();
				List<string> texts = Host.AnsweringMessageBoxes(() =>
				{
					// A name made only of spaces counts as blank and gives the name-the-catalog
					// message.
					name.Text = "  ";
					answers.Add(page.CheckContinue());
					name.Text = " invoices ";
					answers.Add(page.CheckContinue());
				});

				Assert.Equal(new[] { false, false }, answers);
				Assert.Equal(new[] { LocalizedResources.SR_ucCatalogName_CheckContinue_NameCatalog, LocalizedResources.SR_ucCatalogName_CheckContinue_NameExists }, texts);
				// Neither refused name was written to the catalog.
				Assert.Equal("", catalog.Name);
			}
		}

		[Fact]
		public void Quick_new_catalog_refuses_a_blank_name_and_stays_open()
		{
			using (formNewCatalog form = new formNewCatalog())
			{
				form.Show();
				// Pressing OK with an empty name gives one message box; the form keeps no new
				// catalog and stays visible.
				List<string> texts = Host.AnsweringMessageBoxes(() => Host.Find<Button>(form, "btnOK").PerformClick());

				Assert.Single(texts);
				Assert.Null(form.NewCatalog);
				Assert.True(form.Visible);
			}
		}

		[Fact]
		public void Batch_folders_page_refuses_an_index_inside_the_document_folder()
		{
			string root = Path.Combine(Path.GetTempPath(), "cm-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(root);
			string loadFile = Path.Combine(root, "load.csv");
			File.WriteAllText(loadFile, "Smith\n");
			BatchNewCatalogsData data = new BatchNewCatalogsData();
			FakeDatabase.Install();
			try
			{
				using (formWizard wizard = new formWizard("Batch"))
				{
					ucBatchNewTemplateAndFolders page = new ucBatchNewTemplateAndFolders(data);
					wizard.AddPage(page);
					wizard.Show();
					Host.Pump();
					Host.Find<TextBox>(page, "uxLoadFile").Text = loadFile;
					Host.Find<TextBox>(page, "uxDocAndCapture").Text = Path.Combine(root, "docs");
					TextBox index = Host.Find<TextBox>(page, "uxIndexLocation");
					// The index is placed under the docs folder, which the page must refuse.
					index.Text = Path.Combine(root, "docs", "index");
					// Each flag starts at the opposite of its expected answer, so a CheckContinue
					// that never ran cannot pass the check.
					bool refused = true, accepted = false;
					List<string> texts = Host.AnsweringMessageBoxes(() => refused = page.CheckContinue());

					Assert.False(refused);
					Assert.Equal(new[] { LocalizedResources.SR_ucBatchNewTemplateAndFolders_CheckContinue_IndexSubOfDocumentFolder }, texts);
					// The load file path is still empty after the refusal, so nothing was copied
					// into data on that attempt.
					Assert.Equal("", data.LoadFilePath);

					index.Text = Path.Combine(root, "index");
					Assert.Empty(Host.AnsweringMessageBoxes(() => accepted = page.CheckContinue()));
					Assert.True(accepted);
					Assert.Equal(loadFile, data.LoadFilePath);
					// The index base folder is stored with a trailing separator; for example,
					// root/index is kept as root/index/.
					Assert.Equal(Path.Combine(root, "index") + Path.DirectorySeparatorChar, data.IndexLocationBaseFolder);
				}
			}
			finally
			{
				// The temporary tree is removed even when an assertion has failed.
				Directory.Delete(root, true);
			}
		}

		[Fact]
		public void Batch_wizard_skips_the_user_page_when_only_groups_are_created_and_finishes_with_OK()
		{
			BatchNewCatalogsData data = new BatchNewCatalogsData();
			using (formWizard wizard = new formWizard("Batch"))
			{
				ucBatchNewCreateUserGroup choice = new ucBatchNewCreateUserGroup(data);
				ucBatchNewCreateUser user = new ucBatchNewCreateUser(data);
				ucBatchNewCreateGroup group = new ucBatchNewCreateGroup(data);
				wizard.AddPage(choice);
				wizard.AddPage(user);
				wizard.AddPage(group);
				wizard.Show();
				Host.Pump();
				Button next = Host.Find<Button>(wizard, "btnNext");
				// With groups only chosen, Next goes straight from the choice page to the group
				// page.
				Host.Find<RadioButton>(choice, "uxCreateGroup").Checked = true;
				next.PerformClick();

				Assert.Equal(CreateUserGroupOption.Group, data.CreateUserGroup);
				Assert.Same(wizard, group.ParentForm);
				// The user page was skipped and never placed in the wizard.
				Assert.Null(user.Parent);
				// On the last page, the Next button reads Finish.
				Assert.Equal(LocalizedResources.SR_formWizard_UpdateNextFinishButton_Finish, next.Text);

				Host.Find<Button>(wizard, "btnBack").PerformClick();
				Assert.Same(wizard, choice.ParentForm);

				// Two clicks follow: the first goes from the choice page back to the group page,
				// and the second finishes the wizard with OK.
				next.PerformClick();
				next.PerformClick();
				Assert.Equal(DialogResult.OK, wizard.DialogResult);
			}
		}
	}
}
