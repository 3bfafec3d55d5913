/*
 * Adds to the partial DocTypeFieldListSage50 entity a navigation property to its parent
 * IntegrationApplication, plus query handling. Reading the property loads the parent by
 * IntegrationApplicationId on the entity's own connection and caches it. Assigning it rewrites the
 * foreign key. In both cases the parent is registered under a pre-save key, and before a save
 * ApplyPreSaveKeys copies the parent's Id back into IntegrationApplicationId unless the entity is
 * deleted.
 */
using System;
using System.Data;
using Newtonsoft.Json;
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public partial class DocTypeFieldListSage50 : esDocTypeFieldListSage50
	{
		/// <summary>
		/// Shared by Query and GetDynamicQuery; null until first access or after QueryReset.
		/// </summary>
		private DocTypeFieldListSage50Query query;

		[System.Xml.Serialization.XmlIgnore]
		public Dravobex.ContentCentral.BusinessObjects.IntegrationApplication UpToIntegrationApplicationByIntegrationApplicationId
		{
		    get
		    {
		        // Loads only once: while the cache is set, the getter returns it without querying
		        // again.
		        if (this._UpToIntegrationApplicationByIntegrationApplicationId == null)
		        {
		            // With no foreign key the getter returns null and issues no query.
		            if (this.IntegrationApplicationId != null)
		            {
		                this._UpToIntegrationApplicationByIntegrationApplicationId = new Dravobex.ContentCentral.BusinessObjects.IntegrationApplication();
						// Uses this entity's named connection so the parent is read from the same
						// database.
						this._UpToIntegrationApplicationByIntegrationApplicationId.es.Connection.Name = this.es.Connection.Name;
		                // Registered so ApplyPreSaveKeys syncs IntegrationApplicationId from this
		                // object at save time.
		                this.SetPreSave("UpToIntegrationApplicationByIntegrationApplicationId", this._UpToIntegrationApplicationByIntegrationApplicationId);
		                this._UpToIntegrationApplicationByIntegrationApplicationId.Query.Where(this._UpToIntegrationApplicationByIntegrationApplicationId.Query.Id == this.IntegrationApplicationId);
		                // The Load result is ignored, so if no row matches, the getter still
		                // returns the new, unloaded IntegrationApplication rather than null.
		                this._UpToIntegrationApplicationByIntegrationApplicationId.Query.Load();
		            }
		        }

		        return this._UpToIntegrationApplicationByIntegrationApplicationId;
		    }
		    set
		    {
		        // Drops any earlier registration first; only a non-null value is registered again
		        // below.
		        this.RemovePreSave("UpToIntegrationApplicationByIntegrationApplicationId");
		        
		        // Computed before the field is overwritten, so the notification fires only when
		        // the assigned reference differs from the cached one.
		        bool changed = this._UpToIntegrationApplicationByIntegrationApplicationId != value;

		        // Assigning null clears both the foreign key and the cached parent.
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
			// Skipped for deleted entities. Otherwise the key takes the parent's Id as it stands
			// at save time, even if that Id changed after the parent was assigned.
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

		public DocTypeFieldListSage50() : base()
		{
		}

		/// <summary>
		/// DocTypeFieldListSage50Collection calls this to wrap each loaded row.
		/// </summary>
		public DocTypeFieldListSage50(DataRow row) : base(row)
		{
		}

		#endregion

		#region Protected Methods

		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get { return DocTypeFieldListSage50Metadata.Meta(); }
		}

		/// <summary>
		/// Builds the query on first use and shares it with the Query property.
		/// </summary>
		protected override esDocTypeFieldListSage50Query GetDynamicQuery()
		{
			if (this.query == null)
			{
			    this.query = new DocTypeFieldListSage50Query();
				this.InitQuery(query);
			}
			return query;
		}

		#endregion
		
		/// <summary>
		/// Same lazy creation as GetDynamicQuery, so conditions set here are the ones the base
		/// loads with.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public DocTypeFieldListSage50Query Query
		{
			get
			{
			    if (this.query == null)
			    {
			        this.query = new DocTypeFieldListSage50Query();
			        this.InitQuery(query);
			    }

				return this.query;
			}
		}

		/// <summary>
		/// The next access to Query builds a fresh query without the old conditions.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Installs and initializes the caller's query, then loads through it; it stays cached for
		/// later Query calls.
		/// </summary>
		public bool Load(DocTypeFieldListSage50Query query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
	}
}
