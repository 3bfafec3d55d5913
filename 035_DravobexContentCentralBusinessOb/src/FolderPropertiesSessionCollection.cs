using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates a collection of FolderPropertiesSession objects.
	/// </summary>	
	[Serializable]
	[System.Xml.Serialization.XmlType("FolderPropertiesSessionCollection")]
	public class FolderPropertiesSessionCollection : esFolderPropertiesSessionCollection, IEnumerable<FolderPropertiesSession>
	{
        /// <summary>
        /// Deletes expired folder properties sessions (older than the given cutoff in UTC).
        /// Returns the number of rows deleted.
        /// </summary>
        public static int DeleteOlderThan(DateTime dtUtc)
        {
            FolderPropertiesSessionCollection c = new FolderPropertiesSessionCollection();
            // The table and column names come from metadata and are bracketed. The cutoff is
            // passed as a parameter rather than formatted into the SQL.
            string sql = string.Format("DELETE FROM [{0}] WHERE ([{1}] < @dt)",
                c.es.Source, FolderPropertiesSessionMetadata.ColumnNames.CreatedUtc);
            esParameters parms = new esParameters();
            // The cutoff should be UTC to match CreatedUtc. A local time shifts which rows count
            // as expired.
            parms.Add("dt", dtUtc);
            // This runs straight against the database and touches no loaded entities. The return
            // value is the affected-row count, so 0 means nothing was old enough.
            return c.ExecuteNonQuery(esQueryType.Text, sql, parms);
        }
        #region Standard Collection Stuff

		/// <summary>
		/// This copies the references into a new list. The collection itself is unchanged.
		/// </summary>
		public static implicit operator List<FolderPropertiesSession>(FolderPropertiesSessionCollection coll)
		{
			List<FolderPropertiesSession> list = new List<FolderPropertiesSession>();
			
			foreach(FolderPropertiesSession emp in coll)
			{
				list.Add(emp);
			}
			
			return list;
		}
		
		/// <summary>
		/// Gets the MetaData for the object.
		/// </summary>
		/// <value>The meta data.</value>
		protected override IMetadata Meta
		{
			get
			{
				return FolderPropertiesSessionMetadata.Meta();
			}
		}


		/// <summary>
		/// Create the DynamicQuery object for this object.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{

			if(this.query == null)
			{
				this.query = new FolderPropertiesSessionQuery();
				base.InitQuery(this.query);
			}
			return this.query;
		}
		
		/// <summary>
		/// Create a new entity in the collection.
		/// </summary>
		/// <param name="row">The row.</param>
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new FolderPropertiesSession(row);
		}
		
		/// <summary>
		/// Creates an empty Entity.
		/// </summary>
		protected override esEntity CreateEntity()
		{
			return new FolderPropertiesSession();
		}	

        /// <summary>
        /// Gets a <see cref="FolderPropertiesSessionQuery"/> that can be used to dynamically query the FolderPropertiesSession repeatedly.
        /// </summary>
		/// <value>The query.</value>
		/// <seealso cref="FolderPropertiesSessionQuery"/>		
		[Browsable(false)]
		public FolderPropertiesSessionQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new FolderPropertiesSessionQuery();
					base.InitQuery(this.query);
				}

				return this.query;
			}
		}
		
		/// <summary>
		/// Resets the query.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}	

		/// <summary>
		/// Loads a collection using a query.
		/// </summary>
		/// <param name="query">The query</param>
		public bool Load(FolderPropertiesSessionQuery query)
		{
			this.query = query;
			base.InitQuery(this.query);
			return this.Query.Load();
		}

		public FolderPropertiesSession AddNew()
		{
            FolderPropertiesSession entity = this.AddNewEntity() as FolderPropertiesSession;
			
			return entity;
		}
		
		/// <summary>
		/// Find a single entity in the collection.
		/// </summary>
		public FolderPropertiesSession FindByPrimaryKey(Guid id)
		{
            return this.FindByPrimaryKey((object)id) as FolderPropertiesSession;
		}
		
		#endregion

		#region IEnumerable<FolderPropertiesSession> Members

		IEnumerator<FolderPropertiesSession> IEnumerable<FolderPropertiesSession>.GetEnumerator()
		{
			System.Collections.IEnumerable enumer = this;
			System.Collections.IEnumerator iterator = enumer.GetEnumerator();
			while (iterator.MoveNext())
			{
				// Items that are not FolderPropertiesSession come through as null, because the
				// cast uses "as".
				yield return iterator.Current as FolderPropertiesSession;
			}
		}
		#endregion
		
		private FolderPropertiesSessionQuery query;
	}
}
