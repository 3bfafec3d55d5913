/*
 * Typed EntitySpaces collection of LOA validation entities. The base makes entities through the
 * two factory overrides, from a fetched DataRow or blank for AddNew. Typed access comes from
 * AddNew, FindByPrimaryKey, a generic enumerator and an implicit List conversion. One lazily built
 * query is cached and shared by GetDynamicQuery, Query and Load.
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
	[XmlType("AdmLOAValidationCollection")]
	public class AdmLOAValidationCollection : esAdmLOAValidationCollection, IEnumerable<AdmLOAValidation>
	{
	    private AdmLOAValidationQuery query;
	
	    public AdmLOAValidationCollection() { }
	
		/// <summary>
		/// Builds a new List holding the same entity objects; later membership changes to the
		/// collection do not reach the list.
		/// </summary>
		public static implicit operator List<AdmLOAValidation>(AdmLOAValidationCollection coll)
        {
            List<AdmLOAValidation> list = new List<AdmLOAValidation>();
            
            foreach (AdmLOAValidation emp in coll)
            {
                list.Add(emp);
            }
            
            return list;
        }

        protected override IMetadata Meta 
        {
 	        get {
                return AdmLOAValidationMetadata.Meta();
            }
        }

		protected override esDynamicQuery GetDynamicQuery() {
		    if (this.query == null)
		    {
	    		this.query = new AdmLOAValidationQuery();
                this.InitQuery(query);
			}
		    return this.query;
		}

		protected override esEntity CreateEntityForCollection(DataRow row)
        {
            return new AdmLOAValidation(row);
        }

		protected override esEntity CreateEntity()
        {
            return new AdmLOAValidation();
        }

        /// <summary>
        /// Convience function calls the AddNew from esEntityCollection
        /// </summary>
        /// <returns></returns>
        public AdmLOAValidation AddNew()
        {
            // CreateEntity below supplies the object; the as-cast gives null if the base returns
            // another type.
            AdmLOAValidation entity = base.AddNewEntity() as AdmLOAValidation;
            
            return entity;
        }

        public AdmLOAValidation FindByPrimaryKey(System.Int32 id)
        {
            // Int32 key; a miss or a result of another type comes back as null.
            return base.FindByPrimaryKey(id) as AdmLOAValidation;
        }

		#region IEnumerable<AdmLOAValidation> Members

		/// <summary>
		/// Lazily yields each element of the untyped base enumeration; an element of another type
		/// throws InvalidCastException at the cast in foreach.
		/// </summary>
		IEnumerator<AdmLOAValidation> IEnumerable<AdmLOAValidation>.GetEnumerator()
		{
			System.Collections.IEnumerable enumer = this as System.Collections.IEnumerable;

			foreach (AdmLOAValidation entity in enumer)
			    yield return entity;
		}

		#endregion
		
        /// <summary>
        /// gives you access to the query level query object to change .From()
        /// </summary>
        [Browsable(false)]
        public AdmLOAValidationQuery Query
		{
			get {
		        if (this.query == null)
		        {
				    this.query = new AdmLOAValidationQuery();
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
		public bool Load(AdmLOAValidationQuery query)
		{
		    this.query = query;
			InitQuery(this.query);
            return Query.Load();
		}
    }
}
