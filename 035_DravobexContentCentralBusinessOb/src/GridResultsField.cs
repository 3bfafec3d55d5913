/*
 * Holds one saved grid column setting per user, grid type and column key, with an optional
 * document folder and user as parents. AddNew fills defaults but leaves FieldType empty, and Save
 * rejects an empty FieldType, so callers must set FieldType or FieldTypeEnum first. Enum
 * properties map the GridType, FieldType and SortOrder text columns to and from enums. Parent
 * properties load lazily on first read and register with SetPreSave, and ApplyPreSaveKeys copies
 * the parents' Ids into DocumentFolderId and UserId before a save. One cached query, shared by
 * Query, GetDynamicQuery and Load, drives LoadByUser and Load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Xml.Serialization;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class GridResultsField : esGridResultsField, IGridResultsField
	{
		private GridResultsFieldQuery query;

		public GridResultsField()
		{
		}

		public GridResultsField(DataRow row) : base(row)
		{
		}

		/// <summary>
		/// Re-implement AddNew to assign default values to a new field.
		/// </summary>
		public override void AddNew()
		{
			base.AddNew();
			//--- assign certain items the default values
			this.UserId = Guid.Empty;
			this.GridType = "";
			this.FieldType = "";
			this.GridColumnKey = "";
			this.DocumentFolderId = null;
			this.FieldOrder = 0;
			this.DisplayInGrid = true;
			this.IsGroupBy = false;
		}

		/// <summary>
		/// Re-implement the save function so that a field is only saved when its field type is set.
		/// </summary>
		public override void Save()
		{
			if (string.IsNullOrEmpty(this.FieldType))
			{
				throw new System.ApplicationException("GridResultsField.FieldType is not set.");
			}
			base.Save();
		}

		/// <summary>
		/// Load the field saved for user.
		/// </summary>
		/// <param name="userId">User id.</param>
		/// <param name="gridType">Grid type.</param>
		/// <param name="gridColumnKey">Column key.</param>
		/// <returns>True if a row was found.</returns>
		public bool LoadByUser(Guid userId, GridColumn.TypeOfGrid gridType, string gridColumnKey)
		{
			// All three conditions must match. The grid type is compared by its enum member name,
			// which is how GridTypeEnum stores it.
			this.Query.Where(this.Query.And(this.Query.UserId.Equal(userId), this.Query.GridType.Equal(gridType.ToString()),
				this.Query.GridColumnKey.Equal(gridColumnKey)));
			return this.Query.Load();
		}

		/// <summary>
		/// Returns and sets the field order direction for sorting.
		/// </summary>
		public SortDirection2 SortDirection
		{
			// Only text equal to the Infragistics Ascending or Descending name is recognised. Any
			// other stored value reads as None.
			get
			{
				/* if asc */
				if (this.SortOrder.ToString() == Infragistics.Web.UI.SortDirection.Ascending.ToString())
				{
					return SortDirection2.Ascending;
				}
				/* if desc */
				else if (this.SortOrder.ToString() == Infragistics.Web.UI.SortDirection.Descending.ToString())
				{
					return SortDirection2.Descending;
				}
				/* if none */
				else
				{
					return SortDirection2.None;
				}
			}

			set
			{
				// Stores the SortDirection2 member name, which the getter compares against the
				// Infragistics names.
				this.SortOrder = value.ToString();
			}
		}

		/// <summary>
		/// The field type in an enum.
		/// </summary>
		public GridColumn.TypeOfField FieldTypeEnum
		{
			get
			{
				// This Enum.Parse overload is case-sensitive. It throws ArgumentException for an
				// empty or unknown name, including the empty string that AddNew assigns.
				return (GridColumn.TypeOfField)System.Enum.Parse(typeof(GridColumn.TypeOfField), this.FieldType);
			}
			set
			{
				this.FieldType = value.ToString();
			}
		}

		/// <summary>
		/// The grid type in an enum.
		/// </summary>
		public GridColumn.TypeOfGrid GridTypeEnum
		{
			get
			{
				// Parses the same way as FieldTypeEnum, so an empty or unknown GridType throws.
				return (GridColumn.TypeOfGrid)System.Enum.Parse(typeof(GridColumn.TypeOfGrid), this.GridType);
			}
			set
			{
				this.GridType = value.ToString();
			}
		}

		#region Up to parents

		[XmlIgnore]
		public DocumentFolder UpToDocumentFolderByDocumentFolderId
		{
			get
			{
				// The parent is loaded only on a read where nothing is cached yet and a folder id
				// is set.
				if (this._UpToDocumentFolderByDocumentFolderId == null
					&& DocumentFolderId != null)
				{
					this._UpToDocumentFolderByDocumentFolderId = new DocumentFolder();
					// The parent loads over the same named connection as this field.
					this._UpToDocumentFolderByDocumentFolderId.es.Connection.Name = this.es.Connection.Name;
					// Registering the parent lets ApplyPreSaveKeys copy its Id into
					// DocumentFolderId at save time.
					this.SetPreSave("UpToDocumentFolderByDocumentFolderId", this._UpToDocumentFolderByDocumentFolderId);
					this._UpToDocumentFolderByDocumentFolderId.Query.Where(this._UpToDocumentFolderByDocumentFolderId.Query.Id == this.DocumentFolderId);
					this._UpToDocumentFolderByDocumentFolderId.Query.Load();
				}
				return this._UpToDocumentFolderByDocumentFolderId;
			}
			
			set
			{
				// The old registration is removed first, so a replaced or cleared parent no longer
				// writes its Id at save time.
				this.RemovePreSave("UpToDocumentFolderByDocumentFolderId");
				
				bool changed = this._UpToDocumentFolderByDocumentFolderId != value;

				if(value == null)
				{
					this.DocumentFolderId = null;
					this._UpToDocumentFolderByDocumentFolderId = null;
				}
				else
				{
					this.DocumentFolderId = value.Id;
					this._UpToDocumentFolderByDocumentFolderId = value;
					this.SetPreSave("UpToDocumentFolderByDocumentFolderId", this._UpToDocumentFolderByDocumentFolderId);					
				}
				
				// The event fires only when the reference differs, so assigning the same object
				// again raises nothing.
				if(changed)
				{
					this.OnPropertyChanged("UpToDocumentFolderByDocumentFolderId");
				}
			}
		}

		[XmlIgnore]
		public User UpToUserByUserId
		{
			get
			{
				// Same lazy load as the folder parent, keyed on UserId and using the user's own
				// query.
				if (this._UpToUserByUserId == null
					&& UserId != null)
				{
					this._UpToUserByUserId = new User();
					this._UpToUserByUserId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
					this._UpToUserByUserId.Query.Where(this._UpToUserByUserId.Query.Id == this.UserId);
					this._UpToUserByUserId.Query.Load();
				}
				return this._UpToUserByUserId;
			}
			
			set
			{
				this.RemovePreSave("UpToUserByUserId");
				
				bool changed = this._UpToUserByUserId != value;

				if(value == null)
				{
					this.UserId = null;
					this._UpToUserByUserId = null;
				}
				else
				{
					this.UserId = value.Id;
					this._UpToUserByUserId = value;
					this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);					
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToUserByUserId");
				}
			}
		}

		#endregion

		#region Query

		protected override IMetadata Meta
		{
			get
			{
				return GridResultsFieldMetadata.Meta();
			}
		}

		protected override esGridResultsFieldQuery GetDynamicQuery()
		{
			// Shares the query field with Query, so conditions set through either land on the same
			// object.
			if (this.query == null)
			{
				this.query = new GridResultsFieldQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}

		[Browsable(false)]
		public GridResultsFieldQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new GridResultsFieldQuery();
					this.InitQuery(this.query);
				}
				return this.query;
			}
		}

		public void QueryReset()
		{
			// Nulling the cache makes the next Query or GetDynamicQuery call build and initialise
			// a fresh query.
			this.query = null;
		}

		public bool Load(GridResultsFieldQuery query)
		{
			// Replaces the cached query. The Query getter then returns it because the field is no
			// longer null.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		#endregion

		#region Private functions  

		override protected List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}

		override protected void ApplyPreSaveKeys()
		{
			// Deleted rows skip this step. For other rows, the cached parent's current Id
			// overrides any foreign key set directly, so a parent whose Id changes before the save
			// is still linked.
			if (!this.es.IsDeleted && this._UpToDocumentFolderByDocumentFolderId != null)
			{
				this.DocumentFolderId = this._UpToDocumentFolderByDocumentFolderId.Id;
			}
			if (!this.es.IsDeleted && this._UpToUserByUserId != null)
			{
				this.UserId = this._UpToUserByUserId.Id;
			}
		}

		override protected void ApplyPostSaveKeys()
		{
		}

		override protected void ApplyPostOneSaveKeys()
		{
		}

		#endregion
	}
}
