/*
 * Gives EntitySpaces a concrete entity type for the install-registration table, with its metadata
 * and one lazily built, cached query object. Every load runs through that cached query: the
 * protected GetDynamicQuery and the public Query property fill and return the same field. Settings
 * made through Query therefore last until QueryReset clears it or Load(query) swaps in another
 * one. The key hooks and the hierarchical property list are empty, so no related entities are
 * attached around a save.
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
	public class AdmInstallRegistration : esAdmInstallRegistration
	{
	    /// <summary>
	    /// Backing field shared by GetDynamicQuery, Query and Load; null means the next access
	    /// builds a new query and passes it to InitQuery.
	    /// </summary>
	    private AdmInstallRegistrationQuery query;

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

        public AdmInstallRegistration()
		{
		}
 
        public AdmInstallRegistration(DataRow row) : base(row)
        {
        }
		
        protected override IMetadata Meta 
        {
 	        get {
                return AdmInstallRegistrationMetadata.Meta();
            }
        }
        
		/// <summary>
		/// The base class asks for its query through this, so it gets the same object callers reach
		/// through Query.
		/// </summary>
		protected override esAdmInstallRegistrationQuery GetDynamicQuery() {
		    if (this.query == null)
		    {
			    this.query = new AdmInstallRegistrationQuery();
				this.InitQuery(query);
			}
            return this.query;
		}
		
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
		
		/// <summary>
		/// Drops the cached query, so earlier Where or Top settings are gone and the next access
		/// starts from a new one.
		/// </summary>
		public void QueryReset()
		{
		    this.query = null;
		}
		
		/// <summary>
		/// Replaces the cached query with the caller's, initializes it, then loads through Query,
		/// which now returns that same object.
		/// </summary>
		public bool Load(AdmInstallRegistrationQuery query)
		{
		    this.query = query;
			InitQuery(this.query);
            return Query.Load();
		}
    }
}
