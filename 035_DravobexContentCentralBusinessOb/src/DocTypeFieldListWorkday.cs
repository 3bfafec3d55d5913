/*
 * Adds to the partial DocTypeFieldListWorkday entity a navigation property to its parent
 * IntegrationApplication, plus query handling. The getter loads the parent by
 * IntegrationApplicationId through the entity's connection and caches it. The setter rewrites the
 * key and raises a change notification when the reference differs. Both register the parent for
 * pre-save, and ApplyPreSaveKeys copies its Id into the foreign key before saving unless the
 * entity is deleted.
 */
using System;
using System.Data;
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public partial class DocTypeFieldListWorkday : esDocTypeFieldListWorkday
	{
		/// <summary>
		/// Shared by Query and GetDynamicQuery; null until first access or after QueryReset.
		/// </summary>
		private DocTypeFieldListWorkdayQuery query;

		[System.Xml.Serialization.XmlIgnore]
		public Dravobex.ContentCentral.BusinessObjects.IntegrationApplication UpToIntegrationApplicationByIntegrationApplicationId
		{
		    get
		    {
		        // After the first load the cached parent is returned without querying again.
		        if (this._UpToIntegrationApplicationByIntegrationApplicationId == null)
		        {
		            // A null key returns null without touching the database.
		            if (this.IntegrationApplicationId != null)
		            {
		                this._UpToIntegrationApplicationByIntegrationApplicationId = new Dravobex.ContentCentral.BusinessObjects.IntegrationApplication();
						// Keeps the parent on the same named connection as this entity.
						this._UpToIntegrationApplicationByIntegrationApplicationId.es.Connection.Name = this.es.Connection.Name;
		                // Registered so that ApplyPreSaveKeys can copy the parent's Id into the
		                // key at save time.
		                this.SetPreSave("UpToIntegrationApplicationByIntegrationApplicationId", this._UpToIntegrationApplicationByIntegrationApplicationId);
		                this._UpToIntegrationApplicationByIntegrationApplicationId.Query.Where(this._UpToIntegrationApplicationByIntegrationApplicationId.Query.Id == this.IntegrationApplicationId);
		                // The Load result is ignored, so a missing row still leaves an empty
		                // IntegrationApplication cached and returned.
		                this._UpToIntegrationApplicationByIntegrationApplicationId.Query.Load();
		            }
		        }

		        return this._UpToIntegrationApplicationByIntegrationApplicationId;
		    }
		    set
		    {
		        // Removes the old registration up front; only a non-null value is registered
		        // again.
		        this.RemovePreSave("UpToIntegrationApplicationByIntegrationApplicationId");
		        
		        // Taken before the field changes, so the notification fires only when the assigned
		        // reference differs from the cached one.
		        bool changed = this._UpToIntegrationApplicationByIntegrationApplicationId != value;

		        // Null clears both the key and the cache.
		        if (value == null)
				{
		            this.IntegrationApplicationId = null;
		            this._UpToIntegrationApplicationByIntegrationApplicationId = null;
		        }
				else
				{
		            this.IntegrationApplicationId = value.Id;
		            this._UpToIntegrationApplicationByIntegrationApplicationId = value;
					this.SetPreSave("UpToIntegrationApplicationByIntegrationApplicationId", this._UpToIntegrationApplicationByIntegrationApplicationId);
				}
		        
		        if (changed)
				{
		            this.OnPropertyChanged("UpToIntegrationApplicationByIntegrationApplicationId");
		        }
		    }
		}

		#region Protected Methods

		#region HierarchicalProperties
		
		/// <summary>
		/// Returns an empty list, so the entity reports no hierarchical properties.
		/// </summary>
		protected override System.Collections.Generic.List<EntitySpaces.Core.esPropertyDescriptor> GetHierarchicalProperties()
		{
			System.Collections.Generic.List<EntitySpaces.Core.esPropertyDescriptor> props = new System.Collections.Generic.List<EntitySpaces.Core.esPropertyDescriptor>();
			
			return props;
		}

		#endregion

		protected override void ApplyPreSaveKeys()
		{
			// Skipped for deleted entities; otherwise the key takes the parent's Id as it is at
			// save time.
			if (!this.es.IsDeleted && this._UpToIntegrationApplicationByIntegrationApplicationId != null)
			{
				this.IntegrationApplicationId = this._UpToIntegrationApplicationByIntegrationApplicationId.Id;
			}
		}

		protected override void ApplyPostSaveKeys()
		{
		}

		protected override void ApplyPostOneSaveKeys()
		{
		}

		#endregion

		#region Constructors

		public DocTypeFieldListWorkday() : base()
		{
		}

		/// <summary>
		/// DocTypeFieldListWorkdayCollection calls this for each loaded row.
		/// </summary>
		public DocTypeFieldListWorkday(DataRow row) : base(row)
		{
		}

		#endregion

		#region Protected Methods

		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get { return DocTypeFieldListWorkdayMetadata.Meta(); }
		}

		/// <summary>
		/// Creates the shared query on first use.
		/// </summary>
		protected override esDocTypeFieldListWorkdayQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
			    this.query = new DocTypeFieldListWorkdayQuery();
				this.InitQuery(query);
			}
			return query;
		}

		#endregion
		
		/// <summary>
		/// Returns the instance GetDynamicQuery builds, so conditions set here drive loading.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public DocTypeFieldListWorkdayQuery Query
		{
			get
			{
			    if (this.query == null)
			    {
			        this.query = new DocTypeFieldListWorkdayQuery();
			        this.InitQuery(query);
			    }

				return this.query;
			}
		}

		/// <summary>
		/// The next access to Query starts fresh, without old conditions.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Caches and initializes the caller's query, then loads through it.
		/// </summary>
		public bool Load(DocTypeFieldListWorkdayQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
	}
}
