/*
 * Wraps the install-registration rows as a typed EntitySpaces collection. The base class builds
 * entities through the two factory overrides: one takes a fetched DataRow, the other makes a blank
 * entity for AddNew. A typed view is laid over the untyped base through AddNew, FindByPrimaryKey,
 * a generic enumerator and an implicit List conversion. As in the entity, one query is built
 * lazily and cached; GetDynamicQuery, Query and Load all use it.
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
	[XmlType("AdmInstallRegistrationCollection")]
	public class AdmInstallRegistrationCollection : esAdmInstallRegistrationCollection, IEnumerable<AdmInstallRegistration>
	{
	    private AdmInstallRegistrationQuery query;
	
	    public AdmInstallRegistrationCollection() { }
	
		/// <summary>
		/// Copies the collection's current members into a new List holding the same entity objects;
		/// later adds or removals on either side do not affect the other.
		/// </summary>
		public static implicit operator List<AdmInstallRegistration>(AdmInstallRegistrationCollection coll)
        {
            List<AdmInstallRegistration> list = new List<AdmInstallRegistration>();
            
            foreach (AdmInstallRegistration emp in coll)
            {
                list.Add(emp);
            }
            
            return list;
        }

        protected override IMetadata Meta 
        {
 	        get {
                return AdmInstallRegistrationMetadata.Meta();
            }
        }

		/// <summary>
		/// Shares the cached query field with Query, so conditions set there are the ones the base
		/// applies when it loads.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery() {
		    if (this.query == null)
		    {
	    		this.query = new AdmInstallRegistrationQuery();
                this.InitQuery(query);
			}
		    return this.query;
		}

		protected override esEntity CreateEntityForCollection(DataRow row)
        {
            return new AdmInstallRegistration(row);
        }

		protected override esEntity CreateEntity()
        {
            return new AdmInstallRegistration();
        }

        /// <summary>
        /// Convience function calls the AddNew from esEntityCollection
        /// </summary>
        /// <returns></returns>
        public AdmInstallRegistration AddNew()
        {
            // The base builds the entity through CreateEntity below; the as-cast yields null if it
            // returns some other type.
            AdmInstallRegistration entity = base.AddNewEntity() as AdmInstallRegistration;
            
            return entity;
        }

        /// <summary>
        /// The key is an Int32 here; a miss in the base, or a result of another type, comes back as
        /// null through the as-cast.
        /// </summary>
        public AdmInstallRegistration FindByPrimaryKey(System.Int32 id)
        {
            return base.FindByPrimaryKey(id) as AdmInstallRegistration;
        }

		#region IEnumerable<AdmInstallRegistration> Members

		/// <summary>
		/// A lazy iterator over the untyped base enumeration; the implicit cast in foreach throws
		/// InvalidCastException if any element is not an AdmInstallRegistration.
		/// </summary>
		IEnumerator<AdmInstallRegistration> IEnumerable<AdmInstallRegistration>.GetEnumerator()
		{
			System.Collections.IEnumerable enumer = this as System.Collections.IEnumerable;

			foreach (AdmInstallRegistration entity in enumer)
			    yield return entity;
		}

		#endregion
		
        /// <summary>
        /// gives you access to the query level query object to change .From()
        /// </summary>
        [Browsable(false)]
        public AdmInstallRegistrationQuery Query
		{
			get {
		        if (this.query == null)
		        {
				    this.query = new AdmInstallRegistrationQuery();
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
		/// Swaps in the caller's query, initializes it, then loads through Query, which returns
		/// that object, so it stays cached until QueryReset.
		/// </summary>
		public bool Load(AdmInstallRegistrationQuery query)
		{
		    this.query = query;
			InitQuery(this.query);
            return Query.Load();
		}
    }
}
