/*
 * Loads, creates and orders a user's grid column settings, stored as GridResultsField rows, on top
 * of an EntitySpaces collection base. Loading goes either through the query object, which is
 * created on first use (LoadAll, LoadByGridType), or through hand-built parameterized SQL that
 * joins the folder table (LoadByGridTypeAndParameter). GenerateDefaultByUserAndGridType saves one
 * row per master column. ColumnInfoCollectionInOrder turns the loaded rows back into column
 * descriptions in FieldOrder order. Query and GetDynamicQuery share the one query field, which
 * QueryReset clears and Load(query) replaces.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Web.UI.WebControls;
using System.Xml;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("GridResultsFieldCollection")]
	public partial class GridResultsFieldCollection : esGridResultsFieldCollection, IGridResultsFieldCollection<GridResultsField>, IEnumerable<GridResultsField>, IEnumerable
	{
        private GridResultsFieldQuery query;

        GridResultsField IGridResultsFieldCollection<GridResultsField>.GetAtIndex(int index) { return this[index]; }

        public IGridResultsField AttachEntity(IGridResultsField entity)
        {
            return base.AttachEntity((GridResultsField)entity);
        }

        public override bool LoadAll()
        {
            // Sorting by UserId and then FieldOrder keeps each user's rows together, in display
            // order.
            this.Query.OrderBy(Query.UserId.Ascending, Query.FieldOrder.Ascending);
            return base.LoadAll();
        }

        public bool LoadByGridType(Guid userId, 
            GridColumn.TypeOfGrid gridType, bool loadForAllBrowserFolders)
        {
            // gridType is compared by its enum name, because that is how GridType is stored.
            Query.Where(Query.And(Query.UserId.Equal(userId),
                Query.GridType.Equal(gridType.ToString())));
            // When loadForAllBrowserFolders is false, a second Where on the same query keeps only
            // rows with no DocumentFolderId.
            if ( !loadForAllBrowserFolders )
            { Query.Where(Query.And(Query.DocumentFolderId.IsNull())); }
            // These conditions stay on the cached query object until QueryReset discards it.
            Query.OrderBy(Query.FieldOrder.Ascending);
            return Query.Load(); // true for success
        }

        public bool LoadByGridTypeAndParameter(Guid userId, 
            GridColumn.TypeOfGrid gridType, string docFolder)
        {
            // df is used only for its es.Source table name.
            DocumentFolder df = new DocumentFolder();

            // The path is trimmed and given a trailing backslash, so " Reports " becomes
            // "Reports\" before it is compared with the DocFolder column.
            docFolder = docFolder.Trim();
            if (!docFolder.EndsWith(@"\")) docFolder += @"\";
            StringBuilder s = new StringBuilder();
            // Table and column names come from es.Source and the metadata. Caller values reach the
            // SQL only through the @ parameters added below.
            s.AppendFormat("SELECT [{0}].* FROM {0}", this.es.Source );
            // The join links each settings row to its folder through DocumentFolderId, so rows
            // with no folder drop out of this result.
            s.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", 
                new object[] { df.es.Source, this.es.Source, 
                    GridResultsFieldMetadata.ColumnNames.DocumentFolderId,
                    DocumentFolderMetadata.ColumnNames.Id });
            s.AppendFormat(" WHERE [{0}].[{1}] = @gridType", this.es.Source,
                GridResultsFieldMetadata.ColumnNames.GridType);
            s.AppendFormat("  AND [{0}].[{1}] = @userId", this.es.Source,
                GridResultsFieldMetadata.ColumnNames.UserId);
            s.AppendFormat("  AND [{0}].[{1}] = @docFolder", df.es.Source,
                DocumentFolderMetadata.ColumnNames.DocFolder);
            s.AppendFormat(" ORDER BY [{0}].[{1}] ASC", this.es.Source,
                GridResultsFieldMetadata.ColumnNames.FieldOrder);

            esParameters eSParams = new esParameters();
            eSParams.Add("userId", userId);
            eSParams.Add("gridType", gridType.ToString());
            eSParams.Add("docFolder", docFolder);

            // Only the settings table's columns are selected, so the loaded rows hold only
            // GridResultsField data.
            return this.Load(esQueryType.Text, s.ToString(), eSParams);
        }

        public static GridResultsFieldCollection GenerateDefaultByUserAndGridType(
            Guid userId, GridColumn.TypeOfGrid gridType)
        {
            GridResultsFieldCollection c = new GridResultsFieldCollection();

            GridColumn.ColumnInfoCollection masterColumn = 
                GridColumn.GetMasterGridColumnInfoByGridType(gridType);

            // counter gives FieldOrder values in master-list order, so three master columns get 0,
            // 1 and 2.
            int counter = 0;
            foreach (GridColumn.ColumnInfo col in masterColumn.Items)
	        {
                GridResultsField field = c.AddNew();
                field.UserId = userId;
                field.GridTypeEnum = gridType;
                field.FieldTypeEnum = col.FieldTypeEnum;
                field.GridColumnKey = col.Key;
                field.FieldOrder = counter++;
            }
            // All the new rows are saved in one call before the collection is returned.
            c.Save();
            return c;
        }

        public GridColumn.ColumnInfoCollection ColumnInfoCollectionInOrder
        {
            get
            {
                GridColumn.ColumnInfoCollection ret = new GridColumn.ColumnInfoCollection();

                // Returning early on an empty collection avoids reading this[0] below.
                if (Count == 0) { return ret; }

                // This sets the collection's own Sort, so enumeration follows FieldOrder and the
                // setting stays after the getter returns.
                base.Sort = GridResultsFieldMetadata.ColumnNames.FieldOrder;

                // The grid type of the first row chooses the master list for every row.
                GridColumn.ColumnInfoCollection masterColumn =
                    GridColumn.GetMasterGridColumnInfoByGridType(this[0].GridTypeEnum);
                GridColumn.ColumnInfoCollection systemColumn =
                    SystemField.MasterColumnInfo;
                foreach (GridResultsField @field in this)
                {
                    // Rows that are not shown in the grid are left out of the result.
                    if ( @field.DisplayInGrid.Value )
                    {
                        GridColumn.ColumnInfo cd = null;
                        GridColumn.ColumnInfo ci = null;
                        DocTypeFieldDataType ft = DocTypeFieldDataType.Text;
                        // Grid fields are looked up in the master list and System fields in the
                        // system list. Any other field type leaves ci null.
                        switch ( @field.FieldTypeEnum )
                        {
                            case GridColumn.TypeOfField.Grid:
                                ci = masterColumn.FromKey(@field.GridColumnKey);
                                break;
                            case GridColumn.TypeOfField.System:
                                ci = systemColumn.FromKey(@field.GridColumnKey);
                                break;
                        }
                        // When no description is found, a Text placeholder with only the field
                        // type and key is built, so the column still appears.
                        if (ci == null)
                        {
                            cd = new GridColumn.ColumnInfo(@field.FieldTypeEnum,
                                @field.GridColumnKey, GridColumn.TypeOfData.Text,
                                null, false, false, null, null, null);
                        }
                        else
                        {
                            cd = ci;
                        }
                        ret.Add(cd);
                    }
                }
                return ret;
            }
        }

        public GridResultsFieldCollection()
		{
		}

		/// <summary>
		/// Builds a new list that holds the same entity references, in enumeration order.
		/// </summary>
		public static implicit operator List<GridResultsField>(GridResultsFieldCollection coll)
		{
			List<GridResultsField> list = new List<GridResultsField>();
			
			foreach (GridResultsField emp in coll)
			{
				list.Add(emp);
			}
				
			return list;
		}

		protected override IMetadata Meta
		{
			get
			{
				return GridResultsFieldMetadata.Meta();
			} 
		}
				
		/// <summary>
		/// Uses the same create-once logic as Query, so both return one shared instance.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new GridResultsFieldQuery();
				this.InitQuery(query);
			}
			return this.query;
		}
		
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new GridResultsField(row);
		}
		
		protected override esEntity CreateEntity()
		{
			return new GridResultsField();
		}
			

		[Browsable(false)]
		public GridResultsFieldQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new GridResultsFieldQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}
		

		public void QueryReset()
		{
			this.query = null;
		}
		

		/// <summary>
		/// Replaces any cached query with the caller's query and initializes it before loading.
		/// </summary>
		public bool Load(GridResultsFieldQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
			
		public GridResultsField AddNew()
		{
			GridResultsField entity = base.AddNewEntity() as GridResultsField;
			
			return entity;
		}
		
        public GridResultsField FindByPrimaryKey(System.Guid id)
        {
            return base.FindByPrimaryKey(id) as GridResultsField;
        }

				
		#region IEnumerable<GridResultsField> Members

		/// <summary>
		/// Wraps the non-generic enumerator and casts each item with as.
		/// </summary>
		IEnumerator<GridResultsField> IEnumerable<GridResultsField>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			System.Collections.IEnumerator baseEnumerator = enumerable.GetEnumerator();
			while (baseEnumerator.MoveNext())
			{
				yield return baseEnumerator.Current as GridResultsField;
			}
		}
		#endregion
		
		string IGridResultsFieldCollection<GridResultsField>.Sort
		{
			get { return base.Sort; }
			set { base.Sort = value; }
		}	
		
		string IGridResultsFieldCollection<GridResultsField>.Filter
		{
			get { return  base.Filter; }
			set { base.Filter = value; }
		}	
	}
}
