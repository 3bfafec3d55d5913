/*
 * Typed collection of capture-form sessions. It adds two static cleanups that remove old sessions
 * with a single SQL DELETE. The table name comes from a throwaway collection's es.Source and the
 * column names from the metadata, so the statements follow the mapped table. The date is always
 * sent as a named parameter rather than placed in the SQL text. The rest matches the other
 * generated collections: factories for the base class, typed AddNew, FindByPrimaryKey,
 * enumeration, List conversion, and one cached query shared by GetDynamicQuery, Query and Load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("CaptureFormSessionCollection")]
	public class CaptureFormSessionCollection : esCaptureFormSessionCollection, IEnumerable<CaptureFormSession>
	{
	    private CaptureFormSessionQuery query;
	    /// <summary>
	    /// Removes every session whose CreatedUtc is earlier than dtUtc and returns the count
	    /// ExecuteNonQuery reports. For example, passing UtcNow minus 7 days removes sessions
	    /// created more than a week ago. Rows with a NULL CreatedUtc never match the comparison, so
	    /// they stay.
	    /// </summary>
	    public static int DeleteOlderThan(DateTime dtUtc) {
            CaptureFormSessionCollection s = new CaptureFormSessionCollection();
            // Identifiers are wrapped in square brackets. The instance s is used only for its
            // Source and for running the statement; it loads no rows.
            string sql = string.Format(
                @"DELETE FROM [{0}] WHERE ([{1}] < @dt)",
                s.es.Source,
                CaptureFormSessionMetadata.ColumnNames.CreatedUtc);
            EntitySpaces.Interfaces.esParameters p =
                new EntitySpaces.Interfaces.esParameters();
            // The name "dt" pairs with @dt in the SQL text; the time is passed as a value, not
            // formatted into the string.
            p.Add("dt", dtUtc);
            return s.ExecuteNonQuery(EntitySpaces.Interfaces.esQueryType.Text, sql, p);
        }
	    /// <summary>
	    /// Removes every session whose ExpirationUtc is already before the current UTC time and
	    /// returns the affected-row count; a NULL expiration never compares true, so those rows
	    /// stay.
	    /// </summary>
	    public static int DeleteOldByExpirationUtc() {
            CaptureFormSessionCollection s = new CaptureFormSessionCollection();
            string sql = string.Format(
                @"DELETE FROM [{0}] WHERE @dtNow > [{1}]",
                s.es.Source,
                CaptureFormSessionMetadata.ColumnNames.ExpirationUtc);
            EntitySpaces.Interfaces.esParameters p =
                new EntitySpaces.Interfaces.esParameters();
            // The server-side test uses the application's UTC clock, so ExpirationUtc values must
            // be UTC, as from SetExpiration given a UTC now.
            p.Add("dtNow", DateTime.UtcNow);
            return s.ExecuteNonQuery(EntitySpaces.Interfaces.esQueryType.Text, sql, p);
        }
	
	    public CaptureFormSessionCollection() { }
	
		/// <summary>
		/// Copies the current members into a new List of the same entity objects; later membership
		/// changes on either side stay separate.
		/// </summary>
		public static implicit operator List<CaptureFormSession>(CaptureFormSessionCollection coll)
        {
            List<CaptureFormSession> list = new List<CaptureFormSession>();
            
            foreach (CaptureFormSession emp in coll)
            {
                list.Add(emp);
            }
            
            return list;
        }

        protected override IMetadata Meta 
        {
 	        get {
                return CaptureFormSessionMetadata.Meta();
            }
        }

		protected override esDynamicQuery GetDynamicQuery() {
		    if (this.query == null)
		    {
	    		this.query = new CaptureFormSessionQuery();
                this.InitQuery(query);
			}
		    return this.query;
		}

		protected override esEntity CreateEntityForCollection(DataRow row)
        {
            return new CaptureFormSession(row);
        }

		protected override esEntity CreateEntity()
        {
            return new CaptureFormSession();
        }

        /// <summary>
        /// Convience function calls the AddNew from esEntityCollection
        /// </summary>
        /// <returns></returns>
        public CaptureFormSession AddNew()
        {
            CaptureFormSession entity = base.AddNewEntity() as CaptureFormSession;
            
            return entity;
        }

        /// <summary>
        /// Sessions are keyed by Guid, unlike the Int32 keys of the other collections; a miss or an
        /// object of another type gives null.
        /// </summary>
        public CaptureFormSession FindByPrimaryKey(System.Guid id)
        {
            return base.FindByPrimaryKey(id) as CaptureFormSession;
        }

		#region IEnumerable<CaptureFormSession> Members

		IEnumerator<CaptureFormSession> IEnumerable<CaptureFormSession>.GetEnumerator()
		{
			System.Collections.IEnumerable enumer = this as System.Collections.IEnumerable;

			foreach (CaptureFormSession entity in enumer)
			    yield return entity;
		}

		#endregion
		
        /// <summary>
        /// gives you access to the query level query object to change .From()
        /// </summary>
        [Browsable(false)]
        public CaptureFormSessionQuery Query
		{
			get {
		        if (this.query == null)
		        {
				    this.query = new CaptureFormSessionQuery();
					InitQuery(query);
				}
                return this.query;
			}
		}
		
		public void QueryReset()
		{
		    this.query = null;
		}
		
		/// <summary>
		/// Replaces the cached query with the caller's, initializes it, and loads through it; it
		/// stays cached until QueryReset.
		/// </summary>
		public bool Load(CaptureFormSessionQuery query)
		{
		    this.query = query;
			InitQuery(this.query);
            return Query.Load();
		}
    }
}
