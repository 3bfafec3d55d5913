using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public partial class CatalogAdminPermission : esCatalogAdminPermission
	{
		/// <summary>
		/// Stays false except on the temporary instance in Load, which makes AddNew a no-op
		/// everywhere else.
		/// </summary>
		private bool isFirstLoad = false;
		private CatalogAdminPermissionQuery query;

		/// <summary>
		/// This method will load an instance of this object with the existing record. If
		/// one if not there, it will create one with the default values. This method
		/// should be CALLED INSTEAD OF the LoadByPrimaryKey. It's necessary, because there
		/// is only ever one row in this table and we don't know its primary key.
		/// </summary>
		public void Load()
		{
			Guid primaryKey;

			// The table holds at most one row; when it is empty the row is created and saved with
			// defaults before loading.
			if (CatalogAdminPermissionCollection.Count == 0)
			{
				CatalogAdminPermission tempCapp = new CatalogAdminPermission();
				tempCapp.isFirstLoad = true;
				tempCapp.AddNew();					// this sets up the default values
				tempCapp.Save();
				primaryKey = tempCapp.Id.Value;
				// the isFirstLoad flag is very important. EntitySpaces calls AddNew when
				// LoadByPrimaryKey is called, and if that spawns another hand-made
				// AddNew, we can get into an infinite loop. Therefore, the other AddNew
				// should not be allowed to spawn another one. Therefore, the AddNew method
				// was overridden and if isFirstLoad = false, nothing happens.
			}
			else
			{
				CatalogAdminPermissionCollection capContainer = new CatalogAdminPermissionCollection();
				capContainer.LoadAll();
				// With more than one row, the first one returned by LoadAll is the one used.
				primaryKey = capContainer[0].Id.Value;
			}

			this.LoadByPrimaryKey(primaryKey);
		}

		public override void AddNew()
		{
			// LoadByPrimaryKey also calls AddNew; returning here stops it from creating a second
			// record or recursing.
			if (!this.isFirstLoad)
			{
				return;
			}

			// Checked against the stored count, so even a first-load instance cannot add a row
			// once one exists.
			if (CatalogAdminPermissionCollection.Count > 0)
			{
				throw new System.ApplicationException("CatalogAdminPermission can only " +
					"contain one record. This is a system setting.");
			}
			base.AddNew();
		}

		/// <summary>
		/// This adds all of the select boxes into the UI control. Typically this would
		/// be a Panel.
		/// </summary>
		/// <param name="UI"></param>
		public void GenerateTableForUI(System.Web.UI.Control UI)
		{
			System.Web.UI.WebControls.Table t = new System.Web.UI.WebControls.Table();
			UI.Controls.Add(t);
			
			
			System.Web.UI.WebControls.TableRow row = new System.Web.UI.WebControls.TableRow();
			// Two checkboxes per row: with 5 permission types, rows hold 2, 2 and 1.
			int numPerRow = 2;
			for (int i = 0; i < DocTypePermission.PermissionTypesForUI.Count; i++)
			{
				if (i % numPerRow == 0)
				{
					row = new System.Web.UI.WebControls.TableRow();
					t.Rows.Add(row);
				}
				System.Web.UI.WebControls.TableCell cell = new System.Web.UI.WebControls.TableCell();
				row.Cells.Add(cell);
				
				System.Web.UI.WebControls.CheckBox cb = new System.Web.UI.WebControls.CheckBox();
				cb.CssClass = "labelSmall";
				cb.Style.Add(System.Web.UI.HtmlTextWriterStyle.PaddingBottom, "0px");
				// The ID is what SetValuesFromUICheckBoxes looks up, so both must use the same
				// prefix and type name.
				cb.ID = DocTypePermission.CheckBoxPrefix +
					DocTypePermission.PermissionTypesForUI[i]; 
				cb.Text = LocalizedResources.ResourceManager.GetString(
					"SR_DocTypePermission_" + DocTypePermission.PermissionTypesForUI[i]);
				bool? tempbool = base.GetSystemBoolean(
					DocTypePermission.PermissionObjectPrefix +
					DocTypePermission.PermissionTypesForUI[i]);
				// A null stored value shows as unchecked.
				cb.Checked = tempbool.HasValue ? tempbool.Value : false;
				cell.Controls.Add(cb);
			}
			
		}
		
		/// <summary>
		/// Use this to set the values in the object based on what's in the UI controls
		/// checkboxes.
		/// </summary>
		/// <param name="UI"></param>
		public void SetValuesFromUICheckBoxes(System.Web.UI.Control UI)
		{
			foreach (string s in DocTypePermission.PermissionTypesForUI)
			{
				try
				{
					System.Web.UI.WebControls.CheckBox cb =
						UI.FindControl(DocTypePermission.CheckBoxPrefix + s) as
						System.Web.UI.WebControls.CheckBox;
					// A permission with no matching checkbox keeps its current value instead of
					// being cleared.
					if (cb != null)
					{
						this.SetSystemBoolean(DocTypePermission.PermissionObjectPrefix + s, 
							cb.Checked);
					}
				}
				catch {}
			}
		}

		public bool GetPermissionByColumnName(string columnName)
		{
			// Null in the column counts as not allowed.
			bool? b = base.GetSystemBoolean(columnName);
			if (b == null)
			{
				return false;
			}
			return b.Value;
		}

		public static bool AnyPermissionAllowed
		{
			get
			{
				CatalogAdminPermission cap = new CatalogAdminPermission();
				// Load may create the settings row, so reading this property can write to the
				// database.
				cap.Load();
				bool retVal = false;
				foreach (string s in DocTypePermission.PermissionTypesForUI)
				{
					if (cap.GetPermissionByColumnName(
						DocTypePermission.PermissionObjectPrefix + s))
					{
						retVal = true;
						break;
					}
				}
				return retVal;
			}
		}

		protected override System.Collections.Generic.List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			System.Collections.Generic.List<esPropertyDescriptor> props = new System.Collections.Generic.List<esPropertyDescriptor>();

			return props;
		}		
		
	
		protected override void ApplyPreSaveKeys() {  }

		protected override void ApplyPostSaveKeys()
		{
		}

		protected override void ApplyPostOneSaveKeys()
		{
		}

		public CatalogAdminPermission()
		{
		}

		public CatalogAdminPermission(DataRow row)
			: base(row)
		{
		}

		protected override IMetadata Meta
		{
			get{ return CatalogAdminPermissionMetadata.Meta(); }
		}

		protected override esCatalogAdminPermissionQuery GetDynamicQuery()
		{
			if (null == this.query)
			{
				this.query = new CatalogAdminPermissionQuery();
				this.InitQuery(query);
			}
			return query;
		}

		#region Query Logic

		[System.ComponentModel.Browsable(false)]
		public CatalogAdminPermissionQuery Query
		{
			get
			{
				if (null == this.query)
				{
					this.query = new CatalogAdminPermissionQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(CatalogAdminPermissionQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
	}
}
