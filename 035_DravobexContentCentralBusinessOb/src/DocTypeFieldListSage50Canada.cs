/*
 * Adds to the partial DocTypeFieldListSage50Canada entity a navigation property to its parent
 * IntegrationApplication, plus query handling. The getter loads the parent by
 * IntegrationApplicationId on the entity's connection and caches it, and the setter rewrites the
 * foreign key. Each registers the parent for pre-save, and ApplyPreSaveKeys copies that parent's
 * Id into IntegrationApplicationId before a save of a non-deleted entity.
 */
using System;
using System.Data;
using Newtonsoft.Json;
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public partial class DocTypeFieldListSage50Canada : esDocTypeFieldListSage50Canada
	{
		/// <summary>
		/// Shared by Query and GetDynamicQuery; null until first access or after QueryReset.
		/// </summary>
		private DocTypeFieldListSage50CanadaQuery query;

		[System.Xml.Serialization.XmlIgnore]
		public Dravobex.ContentCentral.BusinessObjects.IntegrationApplication UpToIntegrationApplicationByIntegrationApplicationId
		{
		    get
		    {
		        // Once cached, the parent is returned without another query.
		        if (this._UpToIntegrationApplicationByIntegrationApplicationId == null)
		        {
		            // A null foreign key yields null and no database call.
		            if (this.IntegrationApplicationId != null)
		            {
		                this._UpToIntegrationApplicationByIntegrationApplicationId = new Dravobex.ContentCentral.BusinessObjects.IntegrationApplication();
						// Reads the parent through the same named connection as this entity.
						this._UpToIntegrationApplicationByIntegrationApplicationId.es.Connection.Name = this.es.Connection.Name;
		                // The registration lets ApplyPreSaveKeys pull the parent's Id into the key
		                // before saving.
		                this.SetPreSave("UpToIntegrationApplicationByIntegrationApplicationId", this._UpToIntegrationApplicationByIntegrationApplicationId);
		                this._UpToIntegrationApplicationByIntegrationApplicationId.Query.Where(this._UpToIntegrationApplicationByIntegrationApplicationId.Query.Id == this.IntegrationApplicationId);
		                // Load's result is not checked, so a missing row still leaves an empty
		                // IntegrationApplication cached and returned.
		                this._UpToIntegrationApplicationByIntegrationApplicationId.Query.Load();
		            }
		        }

				return this._UpToIntegrationApplicationByIntegrationApplicationId;
			}
		    set
		    {
		        // Clears the old registration before any branch; only a non-null value is
		        // registered again.
		        this.RemovePreSave("UpToIntegrationApplicationByIntegrationApplicationId");
		        
		        // Null clears the key and the cache; a value copies its Id and is cached. This
		        // setter raises no property-changed notification.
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
		        
		    }
		}

		#region Protected Methods

		#region HierarchicalProperties
		
		/// <summary>
		/// An empty list means no hierarchical properties are exposed.
		/// </summary>
		protected override System.Collections.Generic.List<EntitySpaces.Core.esPropertyDescriptor> GetHierarchicalProperties()
		{
			System.Collections.Generic.List<EntitySpaces.Core.esPropertyDescriptor> props = new System.Collections.Generic.List<EntitySpaces.Core.esPropertyDescriptor>();
			
			return props;
		}

		#endregion

		protected override void ApplyPreSaveKeys()
		{
			// Not applied to deleted entities; otherwise the key follows the cached parent's
			// current Id.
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

		public DocTypeFieldListSage50Canada() : base()
		{
		}

		/// <summary>
		/// DocTypeFieldListSage50CanadaCollection calls this for each loaded row.
		/// </summary>
		public DocTypeFieldListSage50Canada(DataRow row) : base(row)
		{
		}

		#endregion

		#region Protected Methods

		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get { return DocTypeFieldListSage50CanadaMetadata.Meta(); }
		}

		/// <summary>
		/// Creates and initializes the shared query on first use.
		/// </summary>
		protected override esDocTypeFieldListSage50CanadaQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
			    this.query = new DocTypeFieldListSage50CanadaQuery();
				this.InitQuery(query);
			}
			return query;
		}

		#endregion
		
		/// <summary>
		/// Returns the same instance GetDynamicQuery builds, so conditions added here drive the
		/// base's loads.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public DocTypeFieldListSage50CanadaQuery Query
		{
			get
			{
			    if (this.query == null)
			    {
			        this.query = new DocTypeFieldListSage50CanadaQuery();
			        this.InitQuery(query);
			    }

				return this.query;
			}
		}

		/// <summary>
		/// Forces a fresh query on the next access, discarding earlier conditions.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// The passed query becomes the cached one, is initialized, and is then loaded.
		/// </summary>
		public bool Load(DocTypeFieldListSage50CanadaQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
	}
}
