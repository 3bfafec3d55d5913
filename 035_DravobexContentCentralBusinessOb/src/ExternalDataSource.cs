/*
 * Entity describing an external data source with ODBC connection settings. It lazily loads the
 * DocTypeFieldExternalLookup rows whose ExternalDataSourceId equals this Id and registers that
 * collection for post-save. After a save, ApplyPostSaveKeys writes this Id onto newly added
 * lookups. OdbcPassword keeps ciphertext in the base column and decrypts on read with the class's
 * pass phrase and init vector. DataSourceTypeEnum maps the string DataSourceType column to
 * ExternalDataSourceType, and LoadByDataSourceType filters on the same text. TestResult lives only
 * in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.Loader;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class ExternalDataSource : esExternalDataSource
    {
        #region DocTypeFieldExternalLookupCollection - OneToMany
        /// <summary>
        /// Cached child collection. It is null until first read, or after the setter clears it.
        /// </summary>
        private DocTypeFieldExternalLookupCollection _DocTypeFieldExternalLookupCollectionByExternalDataSourceId;

        [XmlIgnoreAttribute]
        public DocTypeFieldExternalLookupCollection DocTypeFieldExternalLookupCollectionByExternalDataSourceId
        {
            get
            {
                if(this._DocTypeFieldExternalLookupCollectionByExternalDataSourceId is null)
                {
                    // Created even when Id has no value, so an unsaved source still gets an empty
                    // collection to add lookups to.
                    this._DocTypeFieldExternalLookupCollectionByExternalDataSourceId = new DocTypeFieldExternalLookupCollection();
                    this._DocTypeFieldExternalLookupCollectionByExternalDataSourceId.es.Connection.Name = this.es.Connection.Name;
                    // Registered for post-save under this name. ApplyPostSaveKeys then fills in
                    // the foreign key of added children.
                    base.SetPostSave("DocTypeFieldExternalLookupCollectionByExternalDataSourceId", this._DocTypeFieldExternalLookupCollectionByExternalDataSourceId);
                    
                    // Without an Id, nothing is loaded and no foreign key is recorded for new
                    // children.
                    if(this.Id.HasValue)
                    {
                        this._DocTypeFieldExternalLookupCollectionByExternalDataSourceId.Query.Where(this._DocTypeFieldExternalLookupCollectionByExternalDataSourceId.Query.ExternalDataSourceId == this.Id);

                        this._DocTypeFieldExternalLookupCollectionByExternalDataSourceId.Query.Load();

                        // Auto-hookup Foreign Keys
                        this._DocTypeFieldExternalLookupCollectionByExternalDataSourceId.fks.Add(DocTypeFieldExternalLookupMetadata.ColumnNames.ExternalDataSourceId, this.Id);
                    }
                }

                return this._DocTypeFieldExternalLookupCollectionByExternalDataSourceId;
            }
            
            set
            {
				// Only null is accepted; assigning any collection throws.
				if (value != null) throw new Exception("'value' Must be null");
				
                // If nothing is cached, the setter does nothing and raises no change event.
                if (this._DocTypeFieldExternalLookupCollectionByExternalDataSourceId != null)
                {
                    base.RemovePostSave("DocTypeFieldExternalLookupCollectionByExternalDataSourceId");
                    // After clearing, the next get loads the lookups again from the database.
                    this._DocTypeFieldExternalLookupCollectionByExternalDataSourceId = null;
                    
                    this.OnPropertyChanged("DocTypeFieldExternalLookupCollectionByExternalDataSourceId");
                }
            }
        }
        #endregion

        protected override List<esPropertyDescriptor> GetHierarchicalProperties()
        {
        	List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			// The lookup collection is the only hierarchical property exposed.
			props.Add(new esPropertyDescriptor(this, "DocTypeFieldExternalLookupCollectionByExternalDataSourceId", typeof(DocTypeFieldExternalLookupCollection), new DocTypeFieldExternalLookup()));

            return props;
        }
        
        /// <summary>
        /// These two values are passed to QuickEncrypt and QuickDecrypt in OdbcPassword. Changing
        /// either means passwords already stored no longer decrypt to their original text.
        /// </summary>
        private const string passPhrase = "{PASS-PHRASE-PLACEHOLDER}";
        private const string initVector = "{IV-PLACEHOLDER}";

        protected override void ApplyPreSaveKeys()
        {
        }

        protected override void ApplyPostSaveKeys()
        {
            // If the collection was never read, there are no children to update.
            if (this._DocTypeFieldExternalLookupCollectionByExternalDataSourceId != null)
            {
                foreach(DocTypeFieldExternalLookup obj in this._DocTypeFieldExternalLookupCollectionByExternalDataSourceId)
                {
                    // Only newly added lookups get this Id; lookups already saved keep their
                    // existing ExternalDataSourceId.
                    if(obj.es.IsAdded)
                    {
                        obj.ExternalDataSourceId = this.Id;
                    }
                }
            }
        }
        
        protected override void ApplyPostOneSaveKeys()
        {
        }

        public bool LoadByDataSourceType(ExternalDataSourceType dataSourceType)
        {
            // Conditions go onto the cached Query, filtering on the enum name, which is the same
            // text DataSourceTypeEnum stores. Returns the result of Load.
            ExternalDataSourceQuery q = this.Query;
            q.Where(q.DataSourceType.Equal(dataSourceType.ToString()));
            return q.Load();
        }

        #region Overrides
        
        public override void AddNew()
        {
            base.AddNew();
            
            // Defaults to Odbc with empty strings. The empty OdbcPassword is passed through the
            // encrypting setter, not stored as plain text.
            this.DataSourceTypeEnum = ExternalDataSourceType.Odbc;
            this.Description = @"";
            this.Name = @"";
            this.OdbcDsn = @"";
            this.OdbcPassword = @"";
            this.OdbcUsername = @"";
        }
        #endregion
        
        #region Properties and methods
        
        public ExternalDataSourceType DataSourceTypeEnum
        {
            get 
            {
                // Parsing ignores case, so "odbc" gives Odbc. A null or unrecognised
                // DataSourceType makes Enum.Parse throw.
                return (ExternalDataSourceType)Enum.Parse(typeof(ExternalDataSourceType), this.DataSourceType, true);
            }
            set
            {
                // Stores the enum member name, such as "Odbc".
                this.DataSourceType = value.ToString();
            }
        }
        #endregion
        
        #region Encrypted properties

        public override string OdbcPassword
        {
            get
            {
                // Every read decrypts the stored base value, so callers see plain text.
                return Dravobex.NetExt.Security.Cryptography.RijndaelEnhancedFips.QuickDecrypt(base.OdbcPassword, passPhrase, initVector);
            }
            
            set
            {
                // Every write encrypts before it reaches the base column, so the stored value is
                // always ciphertext.
                base.OdbcPassword = Dravobex.NetExt.Security.Cryptography.RijndaelEnhancedFips.QuickEncrypt(value, passPhrase, initVector);
            }
        }
        #endregion
        
        #region Schema and Query Accessor

        protected override IMetadata Meta
        {
            get
            {
                return ExternalDataSourceMetadata.Meta();
            }
        }

        protected override esExternalDataSourceQuery GetDynamicQuery()
        {
            if (this.query is null)
            {
                this.query = new ExternalDataSourceQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        [Browsable(false)]
        public ExternalDataSourceQuery Query
        {
            get
            {
                if (this.query is null)
                {
                    this.query = new ExternalDataSourceQuery();
                    this.InitQuery(this.query);
                }
                return this.query;
            }
        }

        public void QueryReset()
        {
            this.query = null;
        }

        public bool Load(ExternalDataSourceQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        #endregion
        
        /// <summary>
        /// Starts as an empty string.
        /// </summary>
        private string testResult = "";
        
        /// <summary>
        /// Not persisted
        /// </summary>
        public string TestResult
        {
            get 
            { 
                return this.testResult; 
            }
            
            set 
            { 
            	this.testResult = value; 
            }
        }

        #region Constructors

        public ExternalDataSource() : base()
        {
        }

        public ExternalDataSource(DataRow row) : base(row)
        {
        }

        #endregion

        /// <summary>
        /// Shared by GetDynamicQuery, Query, QueryReset and Load.
        /// </summary>
        private ExternalDataSourceQuery query;
    }
}
