/*
 * Represents one DocTypeFieldListEpicor row as an EntitySpaces entity, with a many-to-one link to
 * IntegrationApplication through IntegrationApplicationId. Reading the link property loads the
 * parent lazily and registers it as a pre-save object. Before a save, ApplyPreSaveKeys copies the
 * parent's Id back into the foreign key, so the key matches the linked parent at save time.
 * Queries are created on demand and cached in one field shared by GetDynamicQuery, Query and Load.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	
	public class DocTypeFieldListEpicor : esDocTypeFieldListEpicor
	{

		#region UpToIntegrationApplicationByIntegrationApplicationId - Many To One
		[System.Xml.Serialization.XmlIgnore]
		public IntegrationApplication UpToIntegrationApplicationByIntegrationApplicationId
		{
			get
			{
				// Loads at most once: after the first load, the cached parent is returned even if
				// IntegrationApplicationId changes. While the key is null, this returns null and
				// tries again on the next read.
				if(_UpToIntegrationApplicationByIntegrationApplicationId == null)
				{
                    if(this.IntegrationApplicationId != null)
					{
						_UpToIntegrationApplicationByIntegrationApplicationId = new IntegrationApplication();
						// Gives the parent this entity's connection name, so it is read from the
						// same database.
						_UpToIntegrationApplicationByIntegrationApplicationId.es.Connection.Name = this.es.Connection.Name;
						// Registered before the load, so the parent takes part in this entity's
						// save.
						this.SetPreSave("UpToIntegrationApplicationByIntegrationApplicationId", _UpToIntegrationApplicationByIntegrationApplicationId);
						_UpToIntegrationApplicationByIntegrationApplicationId.Query.Where(_UpToIntegrationApplicationByIntegrationApplicationId.Query.Id == this.IntegrationApplicationId);
						// If no row matches, the created but unloaded parent is still cached and
						// returned.
						_UpToIntegrationApplicationByIntegrationApplicationId.Query.Load();
					}
				}
				return _UpToIntegrationApplicationByIntegrationApplicationId;
			}
			
			set
			{
				// The old registration is cleared first and is re-added below only for a non-null
				// value.
				this.RemovePreSave("UpToIntegrationApplicationByIntegrationApplicationId");
				

				// This is a reference comparison, so assigning the same instance again raises no
				// change notification.
				bool changed = _UpToIntegrationApplicationByIntegrationApplicationId != value;

				if(value == null)
				{
					// Null unlinks the parent by clearing both the foreign key and the cache.
					this.IntegrationApplicationId = null;
					_UpToIntegrationApplicationByIntegrationApplicationId = null;
				}
				else
				{
					this.IntegrationApplicationId = value.Id;
					_UpToIntegrationApplicationByIntegrationApplicationId = value;
					this.SetPreSave("UpToIntegrationApplicationByIntegrationApplicationId", _UpToIntegrationApplicationByIntegrationApplicationId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToIntegrationApplicationByIntegrationApplicationId");
				}
			}
		}
		#endregion
		
		#region Protected Properties


        protected override List<esPropertyDescriptor> GetHierarchicalProperties()
        {
	        // Returns an empty list, so no hierarchical properties are reported.
	        List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
	        return props;
        }
		
		protected override void ApplyPreSaveKeys()
		{
			// A deleted entity keeps its key as it is.
			if (!this.es.IsDeleted)
        	{
            	// Update
	            if (_UpToIntegrationApplicationByIntegrationApplicationId != null)
				{
					// For example, a parent first assigned with an empty Id that gets its Id later
					// has the final value copied here.
					this.IntegrationApplicationId = _UpToIntegrationApplicationByIntegrationApplicationId.Id;
				}
			}
		}
		
		/// <summary>
		/// Applies the post save keys.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
		}
		
		/// <summary>
		/// Applies the post one save keys.
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
		}
		#endregion

        /// <summary>
        /// Null until first needed; QueryReset sets it back to null.
        /// </summary>
        private DocTypeFieldListEpicorQuery query;

        public DocTypeFieldListEpicor()
		{
		
		}
		
        /// <summary>
        /// Used by DocTypeFieldListEpicorCollection.CreateEntityForCollection to wrap a row that
        /// has already been loaded.
        /// </summary>
        public DocTypeFieldListEpicor(DataRow row) : base(row)
		{
		}
		
        #region Protected Methods
		
        protected override IMetadata Meta
        {
            get { return DocTypeFieldListEpicorMetadata.Meta(); }
        }

        protected override esDocTypeFieldListEpicorQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new DocTypeFieldListEpicorQuery();
				// Same lazy pattern as the Query getter, so both return one instance.
				base.InitQuery(this.query);
			}
			return this.query;
		}

        #endregion
		
        #region Public Methods

        [System.ComponentModel.Browsable(false)]
        public DocTypeFieldListEpicorQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new DocTypeFieldListEpicorQuery();
                     base.InitQuery(query);
                }
                return this.query;
            }
        }

        public void QueryReset()
        {
        	this.query = null;
        }
        		
        public bool Load(DocTypeFieldListEpicorQuery query)
        {
			// The supplied query replaces the cached one, and later Query reads return it.
			this.query = query;
			base.InitQuery(this.query);
			return this.Query.Load();
        }
		#endregion
	}
}
