/*
 * Entity carrying a CurrentValue, which new rows start at 1, tied to a DocTypeField parent. The
 * parent can be loaded lazily and is registered with SetPreSave, and ApplyPreSaveKeys copies its
 * Id into DocTypeFieldId when the row is saved. One lazily created query object is shared by
 * Query, GetDynamicQuery and Load until QueryReset clears it.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Entity for the DocTypeFieldCurrentNumericValue table 
    /// </summary>
    [Serializable]
    public class DocTypeFieldCurrentNumericValue : esDocTypeFieldCurrentNumericValue
    {
        public override void AddNew()
        {
            base.AddNew();
            // Assigned after base.AddNew so it lands on the newly created row; each new row starts
            // with CurrentValue 1.
            this.CurrentValue = 1;
        }

        private DocTypeField _UpToDocTypeField;

        [System.Xml.Serialization.XmlIgnore]
        public DocTypeField UpToDocTypeField
        {
            get
            {
                if (this._UpToDocTypeField == null)
                {
                    // Without a DocTypeFieldId the getter returns null and nothing is queried.
                    if (this.DocTypeFieldId.HasValue)
                    {
                        this._UpToDocTypeField = new DocTypeField();
                        // Uses the same connection name so the parent is read from the same
                        // database as this row.
                        this._UpToDocTypeField.es.Connection.Name = this.es.Connection.Name;
                        this.SetPreSave("UpToDocTypeField", this._UpToDocTypeField);
                        this._UpToDocTypeField.Query.Where(this._UpToDocTypeField.Query.Id == this.DocTypeFieldId);
                        // The object stays cached even if Load finds no row, so later reads return
                        // it without querying again.
                        this._UpToDocTypeField.Query.Load();
                    }
                }

                return this._UpToDocTypeField;
            }
            set
            {
                // Any earlier registered parent is dropped before the new one is registered.
                this.RemovePreSave("UpToDocTypeField");

                // DocTypeFieldId is not changed here: setting null leaves the key as it was, and a
                // non-null parent's Id is copied only in ApplyPreSaveKeys during save.
                if (value == null)
                {
                    this._UpToDocTypeField = null;
                }
                else
                {
                    this._UpToDocTypeField = value;
                    this.SetPreSave("UpToDocTypeField", this._UpToDocTypeField);
                }

                // Raised on every set, even when the same parent is assigned again.
                this.OnPropertyChanged("UpToDocTypeField");
            }
        }

        protected override System.Collections.Generic.List<EntitySpaces.Core.esPropertyDescriptor> GetHierarchicalProperties()
        {
            var props = new System.Collections.Generic.List<EntitySpaces.Core.esPropertyDescriptor>();
            return props;
        }

        protected override void ApplyPreSaveKeys()
        {
            // Skipped for deleted rows, so the key of a row being removed is not rewritten.
            if (!this.es.IsDeleted && this._UpToDocTypeField != null)
            {
                this.DocTypeFieldId = this._UpToDocTypeField.Id;
            }
        }

        protected override void ApplyPostSaveKeys()
        {
        }

        protected override void ApplyPostOneSaveKeys()
        {
        }

      #region Constructors
      /// <summary>
      /// Initializes a new instance of the <see cref="DocTypeFieldCurrentNumericValue"/> class.
      /// </summary>
      public DocTypeFieldCurrentNumericValue() : base() 
      {
      }
      /// <summary>
      /// Initializes a new instance of the <see cref="DocTypeFieldCurrentNumericValue"/> class
      /// using a <see cref="DataRow"/>.
      /// </summary>
      /// <param name="row"></param>
      public DocTypeFieldCurrentNumericValue(DataRow row) : base(row) 
      {
      }
      protected override EntitySpaces.Interfaces.IMetadata Meta
      {
        get
        {
          return DocTypeFieldCurrentNumericValueMetadata.Meta();
        }
      }

      protected override esDocTypeFieldCurrentNumericValueQuery GetDynamicQuery()
      {
        if (this.query == null)
        {
          this.query = new DocTypeFieldCurrentNumericValueQuery();
          this.InitQuery(this.query);
        }
        return this.query;
      }
      #endregion

    [System.ComponentModel.Browsable(false)]
    public DocTypeFieldCurrentNumericValueQuery Query
    {
      get
      {
        if (this.query == null)
        {
          this.query = new DocTypeFieldCurrentNumericValueQuery();
          this.InitQuery(this.query);
        }
        return this.query;
      }
    }

        public void QueryReset()
        {
            this.query = null;
        }        

		/// <summary>
		/// Loads this entity using the supplied query.
		/// </summary>
		/// <param name="query">The query to load from.</param>
		public bool Load(DocTypeFieldCurrentNumericValueQuery query)
		{
			// Adopts the caller's query, so later Query reads return it until QueryReset.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
        
        /// <summary>
        /// Null until first use and again after QueryReset.
        /// </summary>
        private DocTypeFieldCurrentNumericValueQuery query;
    }

}
