/*
 * Entity type for the LOA validation table, built like the other generated entities around one
 * lazily built, cached query. Two members are added: AddNew fills in fixed starting values, and
 * LoadTop loads only the first row. Because Query and GetDynamicQuery share one field, the Top
 * limit that LoadTop sets stays on the cached query until QueryReset clears it or Load(query)
 * replaces it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class AdmLOAValidation : esAdmLOAValidation
	{
	    private AdmLOAValidationQuery query;

        /// <summary>
        /// Sets fixed values on the newly created row: Id is always 1 and Version starts at 0. They
        /// are assigned after base.AddNew, so they land on that row.
        /// </summary>
        public override void AddNew() {
            base.AddNew();
            Id = 1;
            Version = 0;
            UserLicenseKey = "";
        }

        /// <summary>
        /// Sets Top to 1 on the cached query, so only the first matching row loads; the limit stays
        /// for later loads through Query until QueryReset.
        /// </summary>
        public bool LoadTop() {
            Query.es.Top = 1;
            return Query.Load();
        }

        protected override List<esPropertyDescriptor> GetHierarchicalProperties() {
            List<esPropertyDescriptor> propertyDescriptorList = new List<esPropertyDescriptor>();
    
            return propertyDescriptorList;
	    }
        
        protected override void ApplyPreSaveKeys()  {
        }
 
        protected override void ApplyPostSaveKeys() {
        }
 
        protected override void ApplyPostOneSaveKeys() {
        }

        public AdmLOAValidation()
		{
		}
 
        public AdmLOAValidation(DataRow row) : base(row)
        {
        }
		
        protected override IMetadata Meta 
        {
 	        get {
                return AdmLOAValidationMetadata.Meta();
            }
        }
        
		/// <summary>
		/// Returns the same cached object as Query, so a Top or Where set there also applies to
		/// loads the base starts.
		/// </summary>
		protected override esAdmLOAValidationQuery GetDynamicQuery() {
		    if (this.query == null)
		    {
			    this.query = new AdmLOAValidationQuery();
				this.InitQuery(query);
			}
            return this.query;
		}
		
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
		
		public bool Load(AdmLOAValidationQuery query)
		{
		    this.query = query;
			InitQuery(this.query);
            return Query.Load();
		}
    }
}
