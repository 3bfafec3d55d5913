/*
 * Maintains the set of external application records in a list box whose items are the live entity
 * objects. ShowControl loads every record, detaches each one and places it in the list. Selecting
 * an item copies its fields into the settings panel. Any edit in the panel flows back through
 * UpdateListItemFromUi into the selected entity. Two flags stop these two directions from
 * re-triggering each other. Deleted entities wait in a side collection until ApplyClicked saves
 * the deletions, validates the remaining items and saves them inside a DatabaseTransactionScope
 * that is completed only when every step succeeds.
 */
#region namespace imports

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq.Expressions;
using System.Windows.Forms;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.ConfigurationManager.ResourceFiles;
using Dravobex.ContentCentral.ConfigurationManager.UserControls.Interfaces;

using EntitySpaces.Interfaces;

#endregion  // namespace imports

namespace Dravobex.ContentCentral.ConfigurationManager.UserControls
{
	public class ExternalApplications : UserControl, IContentUserControl
	{
		/// <summary>
		/// Set while UpdateListItemFromUi removes and reinserts the selected item. Those list
		/// changes raise SelectedIndexChanged, and this flag makes that handler skip reloading the
		/// panel in the middle of an edit.
		/// </summary>
		private bool						_inUpdateListItemFromUi = false;
		/// <summary>
		/// Set while panel controls are being filled from an entity (and around the combo reverts),
		/// so their change events do not write partly filled values back into the entity.
		/// </summary>
		private bool						_inSetExternalApplicationSettingsInUi = false;
		/// <summary>
		/// Entities removed from the list stay here until ApplyClicked marks them deleted and saves
		/// them. Until then, a removal only changes the list.
		/// </summary>
		private ExternalApplicationCollection _itemsToDelete= new ExternalApplicationCollection();	

		#region Properties

		/// <summary>
		/// The setter ignores any index past the last item. For example, with 3 items, a value of 3
		/// is dropped, while -1 passes the check and clears the selection.
		/// </summary>
		private int							_selectedIndex
		{
			get
			{
				return uxApplicationList.SelectedIndex;
			}
			set
			{
				if (value <= (uxApplicationList.Items.Count - 1))
				{
					uxApplicationList.SelectedIndex = value;
				}
			}
		}

		/// <summary>
		/// Returns null when nothing is selected. The setter replaces the list item in place and
		/// does nothing when there is no selection or the value is null.
		/// </summary>
		private ExternalApplication			_selectedApp
		{
			get
			{
				ExternalApplication			retVal = null;
				
				if(_selectedIndex > -1)
				{
					retVal = uxApplicationList.Items[_selectedIndex] as ExternalApplication;
				}

				return retVal;
			}
			set
			{
				if ((_selectedIndex < 0) || (value == null))
					return;

				uxApplicationList.Items[_selectedIndex] = value;
			}
		}

		#endregion
		#region Event Handlers

		private void uxApplicationList_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_inUpdateListItemFromUi)
				return;

			// With no selection, a blank entity is loaded so the previous application's values
			// leave the panel; the panel is then disabled.
			if (_selectedIndex == -1)
			{
				ExternalApplication			selectedApp = new ExternalApplication();
				SetExternalApplicationSettingsInUi(selectedApp);
                uxApplicationSettingsPanel.Enabled = false;
				return;
			}

            uxApplicationSettingsPanel.Enabled = true;
			SetExternalApplicationSettingsInUi(_selectedApp);
		}

		private void uxDocumentBrowse_Click(object sender, EventArgs e)
		{
			OpenFileDialog					browseDialog = new OpenFileDialog();

			browseDialog.Reset();
			browseDialog.Title = LocalizedResources.SR_ExternalApplications_uxDocumentBrowseClick_SelectApplication;
			// The dialog starts at the current path. Only OK writes back, and that text change
			// then runs uxPath_TextChanged and UpdateListItemFromUi.
			browseDialog.FileName = uxPath.Text;

			if (browseDialog.ShowDialog(this) == DialogResult.OK)
			{
				uxPath.Text = browseDialog.FileName;
			}
		}

		private void uxAddApplication_Click(object sender, EventArgs e)
		{
			ExternalApplication				ea = new ExternalApplication();
			// AddNew is called before any property is assigned on the new entity.
			ea.AddNew();
			ea.Name = LocalizedResources.SR_Application;
			// Defaulting the escape character to a double quote makes the checkbox appear checked
			// for a new application.
			ea.DoubleQuoteEscapeCharacter = "\"";

			uxApplicationList.Items.Add(ea);
			
			// Selecting the new item raises SelectedIndexChanged, which enables the panel and
			// fills it from this entity.
			uxApplicationList.SelectedItem = ea;
			uxName.Focus();
		}

		private void uxDeleteApplication_Click(object sender, EventArgs e)
		{
			if (_selectedIndex == -1)
				return;

			int							itemToSelect;


			// Only saved applications (those with an Id) are checked. A saved one referenced by
			// any workflow action is refused with a warning and stays in the list.
			if (_selectedApp.Id.HasValue)
			{
				// Check and make sure the item can be deleted
				Guid					appId = _selectedApp.Id.Value;
				WorkflowActionQuery		waQuery = new WorkflowAction().Query;

				waQuery.Where(waQuery.ExternalApplicationId.Equal(appId));
				// A single row is enough to prove a reference exists.
				waQuery.es.Top = 1;

				if (waQuery.Load())
				{
					string				message;

					message = LocalizedResources.SR_ExternalApplications_uxDeleteApplicationClick_DeleteWorkflowAcitons;
					
					MessageBox.Show(this, message, LocalizedResources.SR_Warning);
					return;
				}
			}


			itemToSelect = _selectedIndex;

			// The entity is recorded for deletion before it leaves the list, so ApplyClicked can
			// still delete it.
			_itemsToDelete.AttachEntity(_selectedApp);
			uxApplicationList.Items.RemoveAt(itemToSelect);

			// The selection stays at the same position when possible. Removing index 0 of 3
			// selects the former second item at 0. Removing index 2 of 3 selects 1. Removing the
			// only item sets -1 and disables the panel.
			uxApplicationList.SelectedIndex = (uxApplicationList.Items.Count > itemToSelect) ?
				itemToSelect : itemToSelect - 1;
		}

		private void uxName_TextChanged(object sender, EventArgs e)
		{
			// Prevents an infinite loop caused by the fact this event handler
			// may be fired while calling SetExternalApplicationSettingsInUi
			if(_inSetExternalApplicationSettingsInUi)
				return;

			UpdateListItemFromUi();
		}

		private void uxPath_TextChanged(object sender, EventArgs e)
		{
			// Prevents an infinite loop caused by the fact this event handler
			// may be fired while calling SetExternalApplicationSettingsInUi
			if(_inSetExternalApplicationSettingsInUi)
				return;

			UpdateListItemFromUi();
		}

		private void uxArguments_TextChanged(object sender, EventArgs e)
		{
			// Prevents an infinite loop caused by the fact this event handler
			// may be fired while calling SetExternalApplicationSettingsInUi
			if(_inSetExternalApplicationSettingsInUi)
				return;

			UpdateListItemFromUi();
		}

		private void uxEnableDoubleQuoteEscapeCharacter_CheckedChanged(object sender, EventArgs e)
		{
			// Prevents an infinite loop caused by the fact this event handler
			// may be fired while calling SetExternalApplicationSettingsInUi
			if(_inSetExternalApplicationSettingsInUi)
				return;

			// This resets the text to the default "\"" in case it does not have any value set
			if (String.IsNullOrEmpty(_selectedApp.DoubleQuoteEscapeCharacter))
			{
				_selectedApp.DoubleQuoteEscapeCharacter = "\"";
			}

			UpdateListItemFromUi();
		}

		private void uxDoubleQuoteEscapeCharacter_TextChanged(object sender, EventArgs e)
		{
			// Prevents an infinite loop caused by the fact this event handler
			// may be fired while calling SetExternalApplicationSettingsInUi
			if(_inSetExternalApplicationSettingsInUi)
				return;

			UpdateListItemFromUi();
		}

		private void uxCatalogCombo_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Prevents an infinite loop caused by the fact this event handler
			// may be fired while calling SetExternalApplicationSettingsInUi
			if(_inSetExternalApplicationSettingsInUi)
				return;

			// This functionality checks if a catalog that is selected already has a workflow action
			// attached to it and reverts back to the original value if one exists
			if(_selectedApp != null)
			{
				if(_selectedApp.Id.HasValue)
				{
                    Guid oldVal = Guid.Empty;
                    if (_selectedApp.CatalogId.HasValue)
                    {
                        oldVal = _selectedApp.CatalogId.Value;
                    }

                    if (HasBindingWorkflowAction(_selectedApp.Id.Value))
					{
						_inSetExternalApplicationSettingsInUi = true;
						uxCatalogCombo.SelectedValue = oldVal;
						_inSetExternalApplicationSettingsInUi = false;
					}
				}
			}

			UpdateListItemFromUi();
		}

		private void uxDocTypeCombo_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Prevents an infinite loop caused by the fact this event handler
			// may be fired while calling SetExternalApplicationSettingsInUi
			if(_inSetExternalApplicationSettingsInUi)
				return;

			// This functionality checks if a docType that is selected already has a workflow action
			// attached to it and reverts back to the original value if one exists
			if(_selectedApp != null)
			{
				if(_selectedApp.Id.HasValue)
				{
                    Guid oldVal = Guid.Empty;
                    if (_selectedApp.DocTypeId.HasValue)
                    {
                        oldVal = _selectedApp.DocTypeId.Value;
                    }

                    // Same revert as for the catalog combo, using the stored DocTypeId.
                    if (HasBindingWorkflowAction(_selectedApp.Id.Value))
					{
						_inSetExternalApplicationSettingsInUi = true;
                        uxDocTypeCombo.SelectedValue = oldVal;
						_inSetExternalApplicationSettingsInUi = false;
					}
				}
			}

			UpdateListItemFromUi();
		}

		#endregion

		public ExternalApplications()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Returns true when at least one workflow action references the application. It shows the
		/// warning itself, so callers only need to revert.
		/// </summary>
		private bool HasBindingWorkflowAction(Guid appId)
		{
			WorkflowActionQuery query = new WorkflowAction().Query;
			query.Where(query.ExternalApplicationId.Equal(appId));
			query.es.Top = 1;

			if (query.Load())
			{
				string message = LocalizedResources.SR_ExternalApplications_HasBindingWorkflowAction_CannotChangeCatalogOrDocType;
				MessageBox.Show(this, message, LocalizedResources.SR_Warning);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Copies the panel into the entity, trimming the text fields. Escape character cases:
		/// checked with text takes the trimmed text; checked with an empty box but a stored value
		/// puts the stored value back into the box; unchecked clears it to "". Checked with both
		/// empty leaves the entity unchanged.
		/// </summary>
		private void GetExternalApplicationSettingsFromUi(ExternalApplication app)
		{
			app.Name = uxName.Text.Trim();
			app.Path = uxPath.Text.Trim();
			app.Arguments = uxArguments.Text.Trim();

			uxDoubleQuoteEscapeCharacter.Visible = uxEnableDoubleQuoteEscapeCharacter.Checked;
			if (uxEnableDoubleQuoteEscapeCharacter.Checked && !String.IsNullOrEmpty(uxDoubleQuoteEscapeCharacter.Text))
			{
				app.DoubleQuoteEscapeCharacter = uxDoubleQuoteEscapeCharacter.Text.Trim();
			}
			else if (uxEnableDoubleQuoteEscapeCharacter.Checked && !String.IsNullOrEmpty(app.DoubleQuoteEscapeCharacter))
			{
				uxDoubleQuoteEscapeCharacter.Text = app.DoubleQuoteEscapeCharacter;
			}
			else if (!uxEnableDoubleQuoteEscapeCharacter.Checked)
			{
				app.DoubleQuoteEscapeCharacter = "";
			}
			
			// Guid.Empty is the all-catalogs entry and is stored as a null CatalogId. A null
			// selection or an empty list is stored the same way.
			if(uxCatalogCombo.Items.Count > 0 && uxCatalogCombo.SelectedValue != null && (Guid)uxCatalogCombo.SelectedValue != Guid.Empty)
			{               
				app.CatalogId = (Guid)uxCatalogCombo.SelectedValue;
			}
			else
			{
				app.CatalogId = null;
			}

			// The same rule applies to doc types: the all-doc-types entry or no selection becomes
			// a null DocTypeId.
			if(uxDocTypeCombo.Items.Count > 0 && uxDocTypeCombo.SelectedValue != null && (Guid)uxDocTypeCombo.SelectedValue != Guid.Empty)
			{
				app.DocTypeId = (Guid)uxDocTypeCombo.SelectedValue;
			}
			else
			{
				app.DocTypeId = null;
			}

			// Keep Catalog / DocType in the UI up to date with this application.
			UpdateCatalogDocTypeLists(app);
		}

		/// <summary>
		/// A null app is ignored. The flag stays raised for the whole fill, so every text, check
		/// and combo event skips writing back.
		/// </summary>
		private void SetExternalApplicationSettingsInUi(ExternalApplication app)
		{
			if(app == null)
				return;

			_inSetExternalApplicationSettingsInUi = true;

			uxName.Text = app.Name;
			uxPath.Text = app.Path;
			uxArguments.Text = app.Arguments;

			// The checkbox state comes only from whether a value exists: null or empty unchecks it
			// and hides the text box.
			uxEnableDoubleQuoteEscapeCharacter.Checked = (!String.IsNullOrEmpty(app.DoubleQuoteEscapeCharacter)) ? true : false;
			uxDoubleQuoteEscapeCharacter.Visible = uxEnableDoubleQuoteEscapeCharacter.Checked;
			uxDoubleQuoteEscapeCharacter.Text = app.DoubleQuoteEscapeCharacter;

			UpdateCatalogDocTypeLists(app);

			_inSetExternalApplicationSettingsInUi = false;
		}

		/// <summary>
		/// Both lists are rebuilt from the database on every call. The catalog list always starts
		/// with a Guid.Empty all-catalogs entry, which stays selected when the app has no
		/// CatalogId.
		/// </summary>
		private void UpdateCatalogDocTypeLists(ExternalApplication app)
		{
			// Catalog
			List<ComboItem>				catalogItems = new List<ComboItem>();
			catalogItems.Add(new ComboItem(Guid.Empty, LocalizedResources.SR_ExternalApplications_UpdateCatalogDocTypeLists_AllCatalogs));

			CatalogCollection			catalogs = new CatalogCollection();
			catalogs.LoadAll();
			foreach (Catalog catalog in catalogs)
			{
				catalogItems.Add(new ComboItem(catalog.Id.Value, catalog.Name));
			}
			
			uxCatalogCombo.DisplayMember = "Name";
			uxCatalogCombo.ValueMember = "Id";
			uxCatalogCombo.DataSource = catalogItems;

            if (app.CatalogId.HasValue)
            {
                uxCatalogCombo.SelectedValue = app.CatalogId.Value;
            }

			// Doc types are offered only under a specific catalog. With all catalogs selected, the
			// doc type combo is hidden and its selection cleared, so a later read stores a null
			// DocTypeId.
			if ((Guid)uxCatalogCombo.SelectedValue == Guid.Empty)
			{
				uxDocTypeCombo.SelectedIndex = -1;
				uxDocTypeCombo.Visible = false;
				return;
			}

			// DocType
			uxDocTypeCombo.Visible = true;
			List<ComboItem>				docTypeItems = new List<ComboItem>();
			docTypeItems.Add(new ComboItem(Guid.Empty, LocalizedResources.SR_ExternalApplications_UpdateCatalogDocTypeLists_AllDocTypes));

			DocTypeCollection			docTypes = new DocTypeCollection();
			// Only doc types belonging to the selected catalog are loaded.
			docTypes.LoadByCatalogId((Guid)uxCatalogCombo.SelectedValue);
			foreach (DocType docType in docTypes)
			{
				docTypeItems.Add(new ComboItem(docType.Id.Value, docType.Name));
			}

			uxDocTypeCombo.DisplayMember = "Name";
			uxDocTypeCombo.ValueMember = "Id";
			uxDocTypeCombo.DataSource = docTypeItems;

			if (app.DocTypeId.HasValue)
			{
				uxDocTypeCombo.SelectedValue = app.DocTypeId.Value;
			}

		}

		/// <summary>
		/// Pushes the panel into the selected entity, then reinserts the entity at the same index
		/// so the list shows its edited name. The flag keeps the resulting selection events from
		/// reloading the panel.
		/// </summary>
		private void UpdateListItemFromUi()
		{
			if (_selectedIndex == -1)
				return;

			_inUpdateListItemFromUi = true;

			int								selectedIndex;
			ExternalApplication				selectedApp;

			selectedIndex = _selectedIndex;
			selectedApp = _selectedApp;
			uxApplicationList.Items.RemoveAt(selectedIndex);

			// Set the properties
			GetExternalApplicationSettingsFromUi(selectedApp);

			uxApplicationList.Items.Insert(selectedIndex, selectedApp);
			uxApplicationList.SelectedIndex = selectedIndex;
			
			_inUpdateListItemFromUi = false;
		}

		#region IContentUserControl Members

		public string BannerText
		{
			get { return LocalizedResources.SR_ExternalApplications_BannerText_ExternalApplications; }
		}

		public bool ShowApply
		{
			get { return true; }
		}

		public bool ReloadDataOnShow
		{
			get { return false; }
		}

		/// <summary>
		/// Returns false without loading anything when the schema check fails.
		/// </summary>
		public bool ShowControl()
		{
			// The database schema must be verified before the settings are shown
			if (!Program.TestSqlSchema())
			{
				return false;
			}

            uxApplicationList.DisplayMember = "Name";

            // Get all applications
            ExternalApplicationCollection apps = new ExternalApplicationCollection();
            apps.LoadAll();

            // Populate the application list
            while (apps.Count > 0)
            {
                // Each entity is detached from the loaded collection, which shrinks the collection
                // until the loop ends. It can then be attached later to _itemsToDelete or to the
                // save collection in ApplyClicked.
                uxApplicationList.Items.Add(apps.DetachEntity(apps[0]));
            }
            // The panel is disabled first. Selecting index 0 raises SelectedIndexChanged, which
            // enables it; with no records it stays disabled.
            uxApplicationSettingsPanel.Enabled = false;

            if (uxApplicationList.Items.Count > 0)
            {
                uxApplicationList.SelectedIndex = 0;
            }

            return true;
		}

		/// <summary>
		/// Pending deletions are saved first, then each item is validated and attached for saving.
		/// Any failed check or exception returns false without calling scope.Complete.
		/// </summary>
		public bool ApplyClicked()
		{
			using (DatabaseTransactionScope scope = new DatabaseTransactionScope())
			{
				try
				{
					// Delete removed items
					_itemsToDelete.MarkAllAsDeleted();
					_itemsToDelete.Save();

					// Save the apps
					ExternalApplicationCollection appCollection = new ExternalApplicationCollection();

					foreach(ExternalApplication app in uxApplicationList.Items)
					{
						int i = 0;
						// Counts items with an equal name, including the item itself, so a count
						// above 1 means a duplicate. The comparison is case-sensitive: "Editor"
						// and "editor" both pass. Two blank names are reported as duplicates
						// before the blank check is reached.
						foreach (ExternalApplication otherApp in uxApplicationList.Items)
						{
							if (otherApp.Name == app.Name)
							{
								i++;
							}
						}

						if (i > 1)
						{
							string message = String.Format(LocalizedResources.SR_ExternalApplications_ApplyClicked_ProvideUniqueName, app.Name);
							MessageBox.Show(this, message, LocalizedResources.SR_Warning);

							return false;
						}

						if (String.IsNullOrEmpty(app.Name))
						{
							string message = LocalizedResources.SR_ExternalApplications_ApplyClicked_NameBlank;
							MessageBox.Show(this, message, LocalizedResources.SR_Warning);
								
							return false;
						}

						if (String.IsNullOrEmpty(app.Path))
						{
							string message = LocalizedResources.SR_ExternalApplications_ApplyClicked_PathBlank;
							MessageBox.Show(this, message, LocalizedResources.SR_Warning);
								
							return false;
						}
						
						appCollection.AttachEntity(app);
					}

					appCollection.Save();

					scope.Complete();
					return true;
				}
				catch(Exception e)
				{
					MessageBox.Show(this, e.ToString());
					return false;
				}
			}

		}

		/// <summary>
		/// No change reaches the database before ApplyClicked, so there is nothing to undo here.
		/// </summary>
		public void CancelClicked()
		{

		}

		#endregion

		#region ComboItem

		/// <summary>
		/// Pairs an Id with a Name for combo binding. The property names must match the "Id"
		/// ValueMember and "Name" DisplayMember strings set in UpdateCatalogDocTypeLists.
		/// </summary>
		class ComboItem
		{
			Guid					_Id;
            public Guid Id
			{
				get { return _Id; }
				set { _Id = value; }
			}

			string					_Name;
			public string Name
			{
				get { return _Name; }
				set { _Name = value; }
			}

            public ComboItem(Guid id, string name)
			{
				Id = id;
				Name = name;
			}
		}

		#endregion  // ComboItem


		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ListBox uxApplicationList;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox uxName;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button uxDocumentBrowse;
		private System.Windows.Forms.CheckBox uxEnableDoubleQuoteEscapeCharacter;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Panel uxApplicationSettingsPanel;
		private System.Windows.Forms.ComboBox uxDocTypeCombo;
		private System.Windows.Forms.ComboBox uxCatalogCombo;
		private System.Windows.Forms.TextBox uxDoubleQuoteEscapeCharacter;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox uxArguments;
		private System.Windows.Forms.Button uxAddApplication;
		private System.Windows.Forms.Button uxDeleteApplication;
		protected System.Windows.Forms.TextBox uxPath;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				components?.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Every editing control is placed inside uxApplicationSettingsPanel, so enabling or
		/// disabling the panel switches them all together. Each change event is wired to a handler
		/// above.
		/// </summary>
		private void InitializeComponent()
		{
            var resources = new global::System.ComponentModel.ComponentResourceManager(typeof(ExternalApplications));
            this.label4 = new global::System.Windows.Forms.Label();
            this.uxApplicationList = new global::System.Windows.Forms.ListBox();
            this.label5 = new global::System.Windows.Forms.Label();
            this.uxName = new global::System.Windows.Forms.TextBox();
            this.label3 = new global::System.Windows.Forms.Label();
            this.label7 = new global::System.Windows.Forms.Label();
            this.uxPath = new global::System.Windows.Forms.TextBox();
            this.label1 = new global::System.Windows.Forms.Label();
            this.uxDocumentBrowse = new global::System.Windows.Forms.Button();
            this.uxEnableDoubleQuoteEscapeCharacter = new global::System.Windows.Forms.CheckBox();
            this.label6 = new global::System.Windows.Forms.Label();
            this.uxApplicationSettingsPanel = new global::System.Windows.Forms.Panel();
            this.uxDocTypeCombo = new global::System.Windows.Forms.ComboBox();
            this.uxCatalogCombo = new global::System.Windows.Forms.ComboBox();
            this.uxDoubleQuoteEscapeCharacter = new global::System.Windows.Forms.TextBox();
            this.label2 = new global::System.Windows.Forms.Label();
            this.uxArguments = new global::System.Windows.Forms.TextBox();
            this.uxAddApplication = new global::System.Windows.Forms.Button();
            this.uxDeleteApplication = new global::System.Windows.Forms.Button();
            this.uxApplicationSettingsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // uxApplicationList
            // 
            this.uxApplicationList.FormattingEnabled = true;
            resources.ApplyResources(this.uxApplicationList, "uxApplicationList");
            this.uxApplicationList.Name = "uxApplicationList";
            this.uxApplicationList.SelectedIndexChanged += new global::System.EventHandler(this.uxApplicationList_SelectedIndexChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.BorderStyle = global::System.Windows.Forms.BorderStyle.Fixed3D;
            this.label5.Name = "label5";
            // 
            // uxName
            // 
            resources.ApplyResources(this.uxName, "uxName");
            this.uxName.Name = "uxName";
            this.uxName.TextChanged += new global::System.EventHandler(this.uxName_TextChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // uxPath
            // 
            resources.ApplyResources(this.uxPath, "uxPath");
            this.uxPath.Name = "uxPath";
            this.uxPath.TextChanged += new global::System.EventHandler(this.uxPath_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxDocumentBrowse
            // 
            resources.ApplyResources(this.uxDocumentBrowse, "uxDocumentBrowse");
            this.uxDocumentBrowse.Name = "uxDocumentBrowse";
            this.uxDocumentBrowse.UseVisualStyleBackColor = true;
            this.uxDocumentBrowse.Click += new global::System.EventHandler(this.uxDocumentBrowse_Click);
            // 
            // uxEnableDoubleQuoteEscapeCharacter
            // 
            resources.ApplyResources(this.uxEnableDoubleQuoteEscapeCharacter, "uxEnableDoubleQuoteEscapeCharacter");
            this.uxEnableDoubleQuoteEscapeCharacter.Name = "uxEnableDoubleQuoteEscapeCharacter";
            this.uxEnableDoubleQuoteEscapeCharacter.UseVisualStyleBackColor = true;
            this.uxEnableDoubleQuoteEscapeCharacter.CheckedChanged += new global::System.EventHandler(this.uxEnableDoubleQuoteEscapeCharacter_CheckedChanged);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // uxApplicationSettingsPanel
            // 
            this.uxApplicationSettingsPanel.Controls.Add(this.uxDocTypeCombo);
            this.uxApplicationSettingsPanel.Controls.Add(this.uxCatalogCombo);
            this.uxApplicationSettingsPanel.Controls.Add(this.label6);
            this.uxApplicationSettingsPanel.Controls.Add(this.uxEnableDoubleQuoteEscapeCharacter);
            this.uxApplicationSettingsPanel.Controls.Add(this.uxDoubleQuoteEscapeCharacter);
            this.uxApplicationSettingsPanel.Controls.Add(this.label2);
            this.uxApplicationSettingsPanel.Controls.Add(this.uxArguments);
            this.uxApplicationSettingsPanel.Controls.Add(this.uxDocumentBrowse);
            this.uxApplicationSettingsPanel.Controls.Add(this.label1);
            this.uxApplicationSettingsPanel.Controls.Add(this.uxPath);
            this.uxApplicationSettingsPanel.Controls.Add(this.label7);
            this.uxApplicationSettingsPanel.Controls.Add(this.label3);
            this.uxApplicationSettingsPanel.Controls.Add(this.uxName);
            resources.ApplyResources(this.uxApplicationSettingsPanel, "uxApplicationSettingsPanel");
            this.uxApplicationSettingsPanel.Name = "uxApplicationSettingsPanel";
            // 
            // uxDocTypeCombo
            // 
            this.uxDocTypeCombo.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxDocTypeCombo.FormattingEnabled = true;
            resources.ApplyResources(this.uxDocTypeCombo, "uxDocTypeCombo");
            this.uxDocTypeCombo.Name = "uxDocTypeCombo";
            this.uxDocTypeCombo.SelectedIndexChanged += new global::System.EventHandler(this.uxDocTypeCombo_SelectedIndexChanged);
            // 
            // uxCatalogCombo
            // 
            this.uxCatalogCombo.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxCatalogCombo.FormattingEnabled = true;
            resources.ApplyResources(this.uxCatalogCombo, "uxCatalogCombo");
            this.uxCatalogCombo.Name = "uxCatalogCombo";
            this.uxCatalogCombo.SelectedIndexChanged += new global::System.EventHandler(this.uxCatalogCombo_SelectedIndexChanged);
            // 
            // uxDoubleQuoteEscapeCharacter
            // 
            resources.ApplyResources(this.uxDoubleQuoteEscapeCharacter, "uxDoubleQuoteEscapeCharacter");
            this.uxDoubleQuoteEscapeCharacter.Name = "uxDoubleQuoteEscapeCharacter";
            this.uxDoubleQuoteEscapeCharacter.TextChanged += new global::System.EventHandler(this.uxDoubleQuoteEscapeCharacter_TextChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // uxArguments
            // 
            resources.ApplyResources(this.uxArguments, "uxArguments");
            this.uxArguments.Name = "uxArguments";
            this.uxArguments.TextChanged += new global::System.EventHandler(this.uxArguments_TextChanged);
            // 
            // uxAddApplication
            // 
            resources.ApplyResources(this.uxAddApplication, "uxAddApplication");
            this.uxAddApplication.Name = "uxAddApplication";
            this.uxAddApplication.UseVisualStyleBackColor = true;
            this.uxAddApplication.Click += new global::System.EventHandler(this.uxAddApplication_Click);
            // 
            // uxDeleteApplication
            // 
            resources.ApplyResources(this.uxDeleteApplication, "uxDeleteApplication");
            this.uxDeleteApplication.Name = "uxDeleteApplication";
            this.uxDeleteApplication.UseVisualStyleBackColor = true;
            this.uxDeleteApplication.Click += new global::System.EventHandler(this.uxDeleteApplication_Click);
            // 
            // ExternalApplications
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = global::System.Drawing.Color.Transparent;
            this.Controls.Add(this.uxDeleteApplication);
            this.Controls.Add(this.uxAddApplication);
            this.Controls.Add(this.uxApplicationSettingsPanel);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.uxApplicationList);
            this.Controls.Add(this.label4);
            this.Name = "ExternalApplications";
            this.uxApplicationSettingsPanel.ResumeLayout(false);
            this.uxApplicationSettingsPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

	}
}
