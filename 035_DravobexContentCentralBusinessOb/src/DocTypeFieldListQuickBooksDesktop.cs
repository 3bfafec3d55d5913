/*
 * Represents one DocTypeFieldListQuickBooksDesktop row as an EntitySpaces entity, with a
 * many-to-one link to IntegrationApplication held in IntegrationApplicationId. The link property
 * loads its parent lazily through a query on the parent's Id and registers that parent for
 * pre-save. Before a save, ApplyPreSaveKeys writes the parent's current Id into the foreign key.
 * One cached query field serves GetDynamicQuery, Query and Load, and QueryReset clears it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	
	public class DocTypeFieldListQuickBooksDesktop : esDocTypeFieldListQuickBooksDesktop
	{

		#region UpToIntegrationApplicationByIntegrationApplicationId - Many To One
		[System.Xml.Serialization.XmlIgnore]
		public IntegrationApplication UpToIntegrationApplicationByIntegrationApplicationId
		{
			get
			{
				// The parent is fetched only while the cache is empty. Once the cache is set,
				// later changes to IntegrationApplicationId do not trigger a new load. A null key
				// leaves the cache empty, so the next read checks again.
				if(_UpToIntegrationApplicationByIntegrationApplicationId == null)
				{
                    if(this.IntegrationApplicationId != null)
					{
						_UpToIntegrationApplicationByIntegrationApplicationId = new IntegrationApplication();
						// Copies this entity's connection name so the parent is loaded from the
						// same database.
						_UpToIntegrationApplicationByIntegrationApplicationId.es.Connection.Name = this.es.Connection.Name;
						// Registered as pre-save before it is loaded, so it is tied to this
						// entity's save.
						this.SetPreSave("UpToIntegrationApplicationByIntegrationApplicationId", _UpToIntegrationApplicationByIntegrationApplicationId);
						_UpToIntegrationApplicationByIntegrationApplicationId.Query.Where(_UpToIntegrationApplicationByIntegrationApplicationId.Query.Id == this.IntegrationApplicationId);
						// When no row matches, the unloaded parent object stays cached and is
						// returned.
						_UpToIntegrationApplicationByIntegrationApplicationId.Query.Load();
					}
				}
				return _UpToIntegrationApplicationByIntegrationApplicationId;
			}
			
			set
			{
				// Any earlier registration is removed; only a non-null value is registered again.
				this.RemovePreSave("UpToIntegrationApplicationByIntegrationApplicationId");
				

				// Compares references, so reassigning the same object raises no notification.
				bool changed = _UpToIntegrationApplicationByIntegrationApplicationId != value;

				if(value == null)
				{
					// Assigning null unlinks the parent by clearing both the key and the cache.
					this.IntegrationApplicationId = null;
					_UpToIntegrationApplicationByIntegrationApplicationId = null;
				}
				else
				{
					// The key is taken from the parent now, and again by ApplyPreSaveKeys at save
					// time.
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
			// Skipped for deleted entities, whose key is left as it is.
			if (!this.es.IsDeleted)
        	{
            	// Update
	            if (_UpToIntegrationApplicationByIntegrationApplicationId != null)
				{
					// Picks up an Id the parent received after it was assigned, for example on its
					// own save.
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
        /// Null until first requested; QueryReset returns it to null.
        /// </summary>
        private DocTypeFieldListQuickBooksDesktopQuery query;

        public DocTypeFieldListQuickBooksDesktop()
		{
		
		}
		
        /// <summary>
        /// Used by DocTypeFieldListQuickBooksDesktopCollection.CreateEntityForCollection to wrap a
        /// row that has already been loaded.
        /// </summary>
        public DocTypeFieldListQuickBooksDesktop(DataRow row) : base(row)
		{
		}
		
        #region Protected Methods
		
        protected override IMetadata Meta
        {
            get { return DocTypeFieldListQuickBooksDesktopMetadata.Meta(); }
        }

        protected override esDocTypeFieldListQuickBooksDesktopQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new DocTypeFieldListQuickBooksDesktopQuery();
				// Follows the same lazy pattern as the Query getter, so both hand out one
				// instance.
				base.InitQuery(this.query);
			}
			return this.query;
		}

        #endregion
		
        #region Public Methods

        [System.ComponentModel.Browsable(false)]
        public DocTypeFieldListQuickBooksDesktopQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new DocTypeFieldListQuickBooksDesktopQuery();
                     base.InitQuery(query);
                }
                return this.query;
            }
        }

        public void QueryReset()
        {
        	this.query = null;
        }
        		
        public bool Load(DocTypeFieldListQuickBooksDesktopQuery query)
        {
			// The given query replaces the cached one and stays in use for later Query reads.
			this.query = query;
			base.InitQuery(this.query);
			return this.Query.Load();
        }
		#endregion
	}
}
