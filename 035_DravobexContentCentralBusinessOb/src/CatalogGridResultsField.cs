/*
 * Holds one user's saved setting for one grid column: which grid, which column key, the field
 * type, an optional catalog, the display order, visibility, grouping and sort order, all kept as
 * strings or plain values. AddNew fills defaults, and Save refuses to run until a field type is
 * set. The enum-typed properties convert to and from the stored strings. One lazily created query
 * object is cached in a single field and shared by Query, Load, GetDynamicQuery and LoadByUser.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Xml.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class CatalogGridResultsField : esCatalogGridResultsField, IGridResultsField
	{
		public override void AddNew()
		{
			base.AddNew();

			// Empty strings rather than nulls, so a new row still fails Save's FieldType check and
			// FieldTypeEnum's parse until a real field type is assigned.
			this.UserId = Guid.Empty;
			this.GridType = "";
			this.FieldType = "";
			this.GridColumnKey = "";
			this.CatalogId = null;
			this.FieldOrder = 0;
			this.DisplayInGrid = true;
			this.IsGroupBy = false;
		}

		public override void Save()
		{
			// Throws before any database write when FieldType is null or "", as on a row from
			// AddNew that was never given a field type.
			if (string.IsNullOrEmpty(this.FieldType))
			{
				throw new ApplicationException("CatalogGridResultsField.FieldType is not set.");
			}
			base.Save();
		}

		public bool LoadByUser(Guid userId, GridColumn.TypeOfGrid gridType, string gridColumnKey)
		{
			// The three conditions go onto the cached Query, so this needs an exact match on user,
			// on the grid type's enum name and on the column key.
			this.Query.Where(
				this.Query.And(
					this.Query.UserId == userId,
					this.Query.GridType == gridType.ToString(),
					this.Query.GridColumnKey == gridColumnKey));
			return this.Query.Load();
		}

		public SortDirection2 SortDirection
		{
			get
			{
				// Matches by name: the stored text is compared with the Infragistics member names.
				// Setting Descending stores "Descending", which maps back to Descending here; any
				// text matching neither name reads as None.
				if (this.SortOrder.ToString() == Infragistics.Web.UI.SortDirection.Ascending.ToString())
				{
					return SortDirection2.Ascending;
				}
				else if (this.SortOrder.ToString() == Infragistics.Web.UI.SortDirection.Descending.ToString())
				{
					return SortDirection2.Descending;
				}
				else
				{
					return SortDirection2.None;
				}
			}
			set { this.SortOrder = value.ToString(); }
		}
		public GridColumn.TypeOfField FieldTypeEnum
		{
			get
			{
				// Enum.Parse throws when FieldType is empty or not a member name, so reading this
				// on a fresh row fails.
				return (GridColumn.TypeOfField)Enum.Parse(typeof(GridColumn.TypeOfField), this.FieldType);
			}
			set { this.FieldType = value.ToString(); }
		}
		public GridColumn.TypeOfGrid GridTypeEnum
		{
			get
			{
				return (GridColumn.TypeOfGrid)Enum.Parse(typeof(GridColumn.TypeOfGrid), this.GridType);
			}
			set { this.GridType = value.ToString(); }
		}

		/// <summary>
		/// No child collections take part in hierarchical binding, and the three save-key hooks
		/// below copy no keys before or after saving.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}
		protected override void ApplyPreSaveKeys()
		{
		}
		protected override void ApplyPostSaveKeys()
		{
		}
		protected override void ApplyPostOneSaveKeys()
		{
		}


		public CatalogGridResultsField()
		{

		}

		public CatalogGridResultsField(DataRow row)
			: base(row)
		{

		}

		#region IMetadataGuid Members

		protected override IMetadata Meta
		{
			get
			{
				return CatalogGridResultsFieldMetadata.Meta();
			}
		}

		#endregion

		[Browsable(false)]
		public CatalogGridResultsFieldQuery Query
		{
			get
			{
				// Created on first use and reused after that; QueryReset drops it so the next
				// access builds a fresh one.
				if (this.query == null)
				{
					this.query = new CatalogGridResultsFieldQuery();
					this.InitQuery(this.query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(CatalogGridResultsFieldQuery query)
		{
			// Replaces the cached query with the caller's, so later reads of Query return this
			// same object.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		protected override esCatalogGridResultsFieldQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new CatalogGridResultsFieldQuery();
				this.InitQuery(this.query);
			}

			return this.query;
		}

		private CatalogGridResultsFieldQuery query;
	}
}
