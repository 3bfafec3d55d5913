/*
 * Adds to the partial DocTypeFieldSelectiveFieldChoices entity the lookups and helpers for a
 * choice list tied to a DocTypeField and, optionally, an IntegrationApplication.
 * LoadByDocTypeFieldAndParentTriggerValueAndTriggerValue filters the entity's cached query on
 * three columns and loads the match. GetFieldChoicesAsList hands parsing to DocTypeField through
 * the lazily loaded parent field. Integration filter parameters are stored as a JSON string and
 * converted with Newtonsoft.Json. Both parent navigation properties cache the loaded parent and
 * register it for pre-save, and ApplyPreSaveKeys copies each cached parent's Id into its foreign
 * key before a save of a non-deleted entity.
 */
using System;
using System.Data;
using Newtonsoft.Json;
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public partial class DocTypeFieldSelectiveFieldChoices : esDocTypeFieldSelectiveFieldChoices
	{
		/// <summary>
		/// Shared by Query and GetDynamicQuery; null until first access or after QueryReset.
		/// </summary>
		private DocTypeFieldSelectiveFieldChoicesQuery query;
        /// <summary>
        /// Declared static readonly rather than const, so other assemblies read its value at run
        /// time instead of compiling it in.
        /// </summary>
        public static readonly string ParentTriggerValue_ParentFieldHasSingleChoiceList = "parent_has_basic_choicelist";


		/// <summary>
		/// Builds on the cached query rather than a new one, so conditions already on it, or left
		/// by an earlier call, stay in force unless QueryReset is called first.
		/// </summary>
		public bool LoadByDocTypeFieldAndParentTriggerValueAndTriggerValue(Guid docTypeFieldId, string parentTriggerValue, string triggerValue)
		{
			// The local shadows the query field but points at the same cached object.
			var query = this.Query;
			// The three Where calls are combined as AND: for example (fieldId, "A", "B") matches
			// only rows whose DocTypeFieldId, ParentTriggerValue and TriggerValue equal those
			// three values.
			query.Where(query.DocTypeFieldId.Equal(docTypeFieldId));
			query.Where(query.ParentTriggerValue.Equal(parentTriggerValue));
			query.Where(query.TriggerValue.Equal(triggerValue));

			// Returns the result of Load on the filtered query.
			return query.Load();
		}

		/// <summary>
		/// Reading UpToDocTypeFieldByDocTypeFieldId queries the database on first use; the raw text
		/// itself is parsed by DocTypeField's static helper.
		/// </summary>
		public System.Collections.Generic.List<string> GetFieldChoicesAsList(string FieldChoicesRaw)
		{
			return DocTypeField.GetFieldChoicesAsList(this.UpToDocTypeFieldByDocTypeFieldId, FieldChoicesRaw);
		}

		// ===== INTEGRATION FILTER PARAMETERS =====

		// Helpers for accessing integration filter parameters as a typed object
		public DocTypeField.IntegrationFilterParametersData GetIntegrationFilterParameters()
		{
			// Null or empty storage gives null. JSON that fails to deserialize also gives null
			// because the catch swallows every exception, so callers cannot tell the two cases
			// apart.
			if (string.IsNullOrEmpty(this.IntegrationFilterParameters))
				return null;
			try
			{
				return Newtonsoft.Json.JsonConvert.DeserializeObject<DocTypeField.IntegrationFilterParametersData>(this.IntegrationFilterParameters);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Writes null for null input, so a later GetIntegrationFilterParameters call returns null.
		/// </summary>
		public void SetIntegrationFilterParameters(DocTypeField.IntegrationFilterParametersData data)
		{
			if (data == null)
				this.IntegrationFilterParameters = null;
			else
				this.IntegrationFilterParameters = Newtonsoft.Json.JsonConvert.SerializeObject(data);
		}

		// True if this field is sourced from an integration instead of a manually maintained list
		public bool IsIntegrationBacked
		{
			// Checks only the foreign key; it does not load the IntegrationApplication.
			get { return this.IntegrationApplicationId != null; }
		}

		[System.Xml.Serialization.XmlIgnore]
		public Dravobex.ContentCentral.BusinessObjects.DocTypeField UpToDocTypeFieldByDocTypeFieldId
		{
		    get
		    {
		        // Once cached, the parent field is returned without another query.
		        if (this._UpToDocTypeFieldByDocTypeFieldId == null)
		        {
		            // A null DocTypeFieldId returns null and issues no query.
		            if (this.DocTypeFieldId != null)
		            {
		                this._UpToDocTypeFieldByDocTypeFieldId = new Dravobex.ContentCentral.BusinessObjects.DocTypeField();
						// Loads the parent through this entity's named connection.
						this._UpToDocTypeFieldByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
		                // The registration lets ApplyPreSaveKeys copy this field's Id into
		                // DocTypeFieldId at save time.
		                this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId", this._UpToDocTypeFieldByDocTypeFieldId);
		                this._UpToDocTypeFieldByDocTypeFieldId.Query.Where(this._UpToDocTypeFieldByDocTypeFieldId.Query.Id == this.DocTypeFieldId);
		                // Load's result is not checked, so a missing row still leaves an empty
		                // DocTypeField cached and returned, and GetFieldChoicesAsList would
		                // receive that object.
		                this._UpToDocTypeFieldByDocTypeFieldId.Query.Load();
		            }
		        }

		        return this._UpToDocTypeFieldByDocTypeFieldId;
		    }
		    set
		    {
		        // Drops the previous registration first; only a non-null value is registered
		        // again.
		        this.RemovePreSave("UpToDocTypeFieldByDocTypeFieldId");
		        
		        // Taken before the field is overwritten, so the notification fires only for a
		        // different reference.
		        bool changed = this._UpToDocTypeFieldByDocTypeFieldId != value;

		        // Null clears both DocTypeFieldId and the cache.
		        if (value == null)
				{
		            this.DocTypeFieldId = null;
		            this._UpToDocTypeFieldByDocTypeFieldId = null;
		        }
				else
				{
		            this.DocTypeFieldId = value.Id;
		            this._UpToDocTypeFieldByDocTypeFieldId = value;
					this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId", this._UpToDocTypeFieldByDocTypeFieldId);
				}
		        
		        if (changed)
				{
		            this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
		        }
		    }
		}

		[System.Xml.Serialization.XmlIgnore]
		public Dravobex.ContentCentral.BusinessObjects.IntegrationApplication UpToIntegrationApplicationByIntegrationApplicationId
		{
		    get
		    {
		        // Works like the DocTypeField navigation above: it loads the parent once on the
		        // same connection and caches it, or returns null when the key is null.
		        if (this._UpToIntegrationApplicationByIntegrationApplicationId == null)
		        {
		            if (this.IntegrationApplicationId != null)
		            {
		                this._UpToIntegrationApplicationByIntegrationApplicationId = new Dravobex.ContentCentral.BusinessObjects.IntegrationApplication();
						this._UpToIntegrationApplicationByIntegrationApplicationId.es.Connection.Name = this.es.Connection.Name;
		                this.SetPreSave("UpToIntegrationApplicationByIntegrationApplicationId", this._UpToIntegrationApplicationByIntegrationApplicationId);
		                this._UpToIntegrationApplicationByIntegrationApplicationId.Query.Where(this._UpToIntegrationApplicationByIntegrationApplicationId.Query.Id == this.IntegrationApplicationId);
		                // As with the parent field, an unmatched Id still leaves an empty
		                // IntegrationApplication cached and returned.
		                this._UpToIntegrationApplicationByIntegrationApplicationId.Query.Load();
		            }
		        }

		        return this._UpToIntegrationApplicationByIntegrationApplicationId;
		    }
		    set
		    {
		        this.RemovePreSave("UpToIntegrationApplicationByIntegrationApplicationId");
		        
		        // Computed before assignment, so the notification fires only when the reference
		        // changes.
		        bool changed = this._UpToIntegrationApplicationByIntegrationApplicationId != value;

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
		/// An empty list means no hierarchical properties are reported.
		/// </summary>
		protected override System.Collections.Generic.List<EntitySpaces.Core.esPropertyDescriptor> GetHierarchicalProperties()
		{
			System.Collections.Generic.List<EntitySpaces.Core.esPropertyDescriptor> props = new System.Collections.Generic.List<EntitySpaces.Core.esPropertyDescriptor>();
			
			return props;
		}

		#endregion

		/// <summary>
		/// Each key is synced independently, and only from a parent that has been cached through
		/// its navigation property.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			// Deleted entities keep their current keys.
			if (!this.es.IsDeleted && this._UpToDocTypeFieldByDocTypeFieldId != null)
			{
				this.DocTypeFieldId = this._UpToDocTypeFieldByDocTypeFieldId.Id;
			}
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

		public DocTypeFieldSelectiveFieldChoices() : base()
		{
		}

		/// <summary>
		/// Wraps one loaded DataRow.
		/// </summary>
		public DocTypeFieldSelectiveFieldChoices(DataRow row) : base(row)
		{
		}

		#endregion

		#region Protected Methods

		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get { return DocTypeFieldSelectiveFieldChoicesMetadata.Meta(); }
		}

		/// <summary>
		/// Creates the shared query on first use and reuses it afterwards.
		/// </summary>
		protected override esDocTypeFieldSelectiveFieldChoicesQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
			    this.query = new DocTypeFieldSelectiveFieldChoicesQuery();
				this.InitQuery(query);
			}
			return query;
		}

		#endregion
		
		/// <summary>
		/// Returns the same instance as GetDynamicQuery, which is the object
		/// LoadByDocTypeFieldAndParentTriggerValueAndTriggerValue adds its conditions to.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public DocTypeFieldSelectiveFieldChoicesQuery Query
		{
			get
			{
			    if (this.query == null)
			    {
			        this.query = new DocTypeFieldSelectiveFieldChoicesQuery();
			        this.InitQuery(query);
			    }

				return this.query;
			}
		}

		/// <summary>
		/// Clears the cached query, so the next lookup starts with no conditions.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Installs and initializes the caller's query, then loads through it; it stays cached for
		/// later Query calls.
		/// </summary>
		public bool Load(DocTypeFieldSelectiveFieldChoicesQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
	}
}
