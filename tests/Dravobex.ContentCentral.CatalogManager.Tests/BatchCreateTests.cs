/*
 * Runs the batch-create form on a temporary load file and checks that its first pass stops at a
 * repeated or invalid name. It must show exactly one message naming the line and the rule, and
 * leave the OK/Cancel button's DialogResult at Abort. A WinForms synchronization context is set
 * for the run; afterwards the earlier context is restored and the file is deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Dravobex.ContentCentral.CatalogManager.ResourceFiles;
using Xunit;

namespace Dravobex.ContentCentral.CatalogManager.Tests
{
	/// <summary>The batch run's first pass over the load file, which checks the names before anything is created.</summary>
	public class BatchCreateTests
	{
		[Theory]
		[InlineData("Smith,Documents of John Smith\nJones\nsmith,again\n", "3", "smith", "ExistsMoreThanOnce")]
		[InlineData("Smith\nJones@Home\n", "2", "Jones@Home", "InvalidUserName")]
		public void A_repeated_or_invalid_name_stops_the_batch_naming_its_line(string loadFile, string line, string name, string rule)
		{
			string path = Path.GetTempFileName();
			File.WriteAllText(path, loadFile);
			SynchronizationContext before = SynchronizationContext.Current;
			// With a WinForms context, work the form posts is run on this thread when
			// Application.DoEvents pumps messages in the loop below.
			SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
			try
			{
				using (formBatchCreateCatalogs form = new formBatchCreateCatalogs(new BatchNewCatalogsData { LoadFilePath = path }))
				{
					Button okCancel = Host.Find<Button>(form, "uxOkCancel");
					List<string> texts = Host.AnsweringMessageBoxes(() =>
					{
						form.Show();
						// The button text changing to OK marks the pass as over. The 30 second
						// limit ends the wait if it never changes, and the assertions then fail.
						DateTime until = DateTime.Now.AddSeconds(30);
						while (okCancel.Text != LocalizedResources.SR_OK && DateTime.Now < until)
						{
							Application.DoEvents();
							Thread.Sleep(10);
						}
					});

					// Assert.Single also proves that the pass stopped after the first bad line
					// rather than reporting more.
					string message = Assert.Single(texts);
					Assert.Contains(string.Format(LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_Line, line), message);
					string ruleText = rule == "ExistsMoreThanOnce"
						? LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_ExistsMoreThanOnce
						: LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_InvalidUserName;
					Assert.Contains(string.Format(ruleText, name), message);
					Assert.Equal(DialogResult.Abort, okCancel.DialogResult);
					form.Close();
				}
			}
			finally
			{
				SynchronizationContext.SetSynchronizationContext(before);
				File.Delete(path);
			}
		}
	}
}
