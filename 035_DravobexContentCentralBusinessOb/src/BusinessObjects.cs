/*
 * Entity, collection and query classes over EntitySpaces for three tables: integration
 * applications, their key/value settings, and integration service tasks. Each class lazily creates
 * one cached query that its Load methods add filters to and then run; passing a query to Load
 * replaces the cached one. Settings can be read and written as plain text or through an encrypted
 * accessor. Service tasks of export types are stamped with a process-wide owner instance ID, and
 * LoadTopNotComplete builds raw SQL that picks the oldest incomplete task this owner may run. UpTo
 * properties lazily load parent rows and copy their keys back before save.
 */
#region Using Statements

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Xml.Serialization;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

using Dravobex.NetExt;
using Dravobex.NetExt.Security.Cryptography;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// A collection of IntegrationApplication entities.
	/// </summary>
	[Serializable]
	[XmlType("IntegrationApplicationCollection")]
	public class IntegrationApplicationCollection : esIntegrationApplicationCollection, System.Collections.Generic.IEnumerable<IntegrationApplication>
	{
        /// <summary>
        /// Cached query shared by Query, GetDynamicQuery, QueryReset and Load. It stays null until
        /// one of them first needs it.
        /// </summary>
        private IntegrationApplicationQuery query;

        #region Base Class Method Overrides

        /// <summary>
        /// Adds an ascending sort on the Application column to the cached query, then hands off to
        /// the base load and returns its result.
        /// </summary>
        public override bool LoadAll()
        {
            this.Query.OrderBy(this.Query.Application.Ascending);
            return base.LoadAll();
        }

        #endregion // Base Class Method Overrides

        #region Load Methods

        /// <summary>
        /// Compares the Application column with the enum member's name. A member whose ToString()
        /// gives "X" matches rows whose Application is "X". The filter goes onto the cached query
        /// object, so call QueryReset before reusing this instance with a different filter.
        /// </summary>
        public bool LoadByApplicationType(IntegrationApplication.ApplicationType applicationType)
        {
            IntegrationApplicationQuery query = this.Query;
            query.Where
            (
                query.Application.Equal(applicationType.ToString())
            );
            return query.Load();
        }

        #endregion // Load Methods

		/// <summary>
		/// Builds a new List by walking the typed enumerator below. Passing a null collection
		/// throws NullReferenceException when the foreach starts.
		/// </summary>
		public static implicit operator List<IntegrationApplication>(IntegrationApplicationCollection coll)
		{
			List<IntegrationApplication> list = new List<IntegrationApplication>();
			foreach (IntegrationApplication entity in (IEnumerable<IntegrationApplication>)coll)
				list.Add(entity);
			return list;
		}

        #region esIntegrationApplicationCollection Overrides

        protected override IMetadata Meta
        {
            get { return IntegrationApplicationMetadata.Meta(); }
        }

        /// <summary>
        /// Returns the same lazily built query as the Query property. The base class and callers
        /// therefore share one query object, and QueryReset or Load(query) affect both.
        /// </summary>
        protected override esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new IntegrationApplicationQuery();
                this.InitQuery(query);
            }
            return this.query;
        }

        /// <summary>
        /// Used when the base class fills the collection: each DataRow is wrapped in its own
        /// entity.
        /// </summary>
        protected override esEntity CreateEntityForCollection(DataRow row)
        {
            return new IntegrationApplication(row);
        }

        protected override esEntity CreateEntity()
        {
            return new IntegrationApplication();
        }

        #endregion // esIntegrationApplicationCollection Overrides

        #region Query Logic
		
        /// <summary>
        /// Lazily creates and initializes the query on first access and returns the same object on
        /// every later access.
        /// </summary>
        [BrowsableAttribute(false)]
		public IntegrationApplicationQuery Query
		{
			get
			{
                if (this.query == null)
                {
                    this.query = new IntegrationApplicationQuery();
                    this.InitQuery(query);
                }	
				
				return this.query;
			}
		}

        /// <summary>
        /// Drops the cached query. The next access to Query or GetDynamicQuery builds a fresh,
        /// unfiltered one.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Adopts the caller's query as the cached one and initializes it for this collection. The
        /// load then runs through Query, which now returns that same object. Later Load methods on
        /// this instance add their filters to the adopted query.
        /// </summary>
        public bool Load(IntegrationApplicationQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }
		
		#endregion // Query Logic

        #region Strongly Typed Methods

		/// <summary>
		/// Wraps the base AddNewEntity. The as-cast gives null if the base returns some other
		/// entity type.
		/// </summary>
		public IntegrationApplication AddNew()
		{
            IntegrationApplication entity = this.AddNewEntity() as IntegrationApplication;
			return entity;
		}

		/// <summary>
		/// The primary key is the single Guid Id. The as-cast turns a null or foreign base result
		/// into null.
		/// </summary>
		public IntegrationApplication FindByPrimaryKey(Guid id)
		{
			return base.FindByPrimaryKey(id) as IntegrationApplication;
		}

        #endregion // Strongly Typed Methods

        #region System.Collections.Generic.IEnumerable<IntegrationApplication> Members

        /// <summary>
        /// Walks the non-generic enumerator and casts each item with as. An item of another type
        /// would come out as null rather than throw.
        /// </summary>
        IEnumerator<IntegrationApplication> System.Collections.Generic.IEnumerable<IntegrationApplication>.GetEnumerator()
        {
            System.Collections.IEnumerable enumerable = this;
            foreach (object entity in enumerable)
                yield return entity as IntegrationApplication;
        }

        #endregion
    }



	/// <summary>
	/// Encapsulates a row of data in the DataTable named 'IntegrationApplicationKeyValuePair'.
	/// A single instance of this entity will be filled with DataRow data.
	/// When used in an Entity Collection, this object represents a single row of data.
	/// </summary>
	[Serializable]
	public class IntegrationApplicationKeyValuePair : esIntegrationApplicationKeyValuePair
	{
        #region Static Fields

        /// <summary>
        /// Public, static and read-only: fixed at 15 seconds for the whole process.
        /// </summary>
        public static readonly int LockTimeoutInSeconds = 15;

        #endregion // Static Fields

        #region Private Members

        /// <summary>
        /// Pass phrase and init vector used by ValueString_Secured in both directions. Values
        /// written through that accessor can only be read back with these same two strings.
        /// </summary>
        private const string _secured_passPhrase = @"{PASSPHRASE-PLACEHOLDER}";
        private const string _secured_initVector = @"{IV-PLACEHOLDER}";

        /// <summary>
        /// Cached query for this single entity, handled the same way as in the collections.
        /// </summary>
        private IntegrationApplicationKeyValuePairQuery query;

        #endregion // Private Members

        #region Load Methods

        /// <summary>
        /// Both conditions are ANDed, so at most the row for this application and key is loaded.
        /// GetSettingByIntegrationApplicationAndKey treats a false result as "no such setting".
        /// </summary>
        public bool LoadByIntegrationApplicationAndKey(Guid integrationApplicationId, string key)
        {
            IntegrationApplicationKeyValuePairQuery query = this.Query;
            query.Where
            (
                query.And
                (
                    query.IntegrationApplicationId.Equal(integrationApplicationId),
                    query.Key.Equal(key)
                )
            );
            return query.Load();
        }

        #endregion // Load Methods

        #region Static Methods

        /// <summary>
        /// Loads every setting with this key across all applications. It returns the
        /// IntegrationApplicationId of the first row whose raw ValueString or decrypted value
        /// equals value, or null if the load finds nothing or nothing matches. The raw value is
        /// compared first, so decryption runs only when that comparison fails. For example, a value
        /// stored encrypted differs in raw form but matches once decrypted.
        /// </summary>
        public static Guid? GetIntegrationApplicationIdByKeyAndStringValue(string key, string value)
        {
            Guid? integrationApplicationId = null;

            IntegrationApplicationKeyValuePairCollection coll =
                new IntegrationApplicationKeyValuePairCollection();
            if (coll.LoadByKey(key))
            {
                foreach (IntegrationApplicationKeyValuePair kvp in (IEnumerable<IntegrationApplicationKeyValuePair>)coll)
                {
                    if (kvp.ValueString == value || kvp.ValueString_Secured == value)
                    {
                        // Value throws InvalidOperationException if a matching row has no
                        // IntegrationApplicationId.
                        integrationApplicationId = kvp.IntegrationApplicationId.Value;
                        break;
                    }
                }
            }

            return integrationApplicationId;
        }

        /// <summary>
        /// Get-or-create. A null ID throws before any query runs. If the application has no row for
        /// the key, this same entity is turned into a new row carrying the ID and key and saved at
        /// once. The caller therefore gets a stored setting in both cases; this method sets no
        /// value on a new row.
        /// </summary>
        public static IntegrationApplicationKeyValuePair GetSettingByIntegrationApplicationAndKey(Guid? integrationApplicationId, string key)
        {
            if (!integrationApplicationId.HasValue)
                throw new Exception("IntegrationApplication has no Id");

            IntegrationApplicationKeyValuePair setting = new IntegrationApplicationKeyValuePair();
            if (!setting.LoadByIntegrationApplicationAndKey(integrationApplicationId.Value, key))
            {
                // AddNew runs only after the load has failed, so the entity switches from a loaded
                // row to an added one before the key columns are set.
                setting.AddNew();
                setting.IntegrationApplicationId = integrationApplicationId.Value;
                setting.Key = key;
                setting.Save();
            }
            return setting;
        }

        #endregion // Static Methods

        #region Field Accessors

        /// <summary>
        /// The getter decrypts ValueString and the setter stores the encrypted text in ValueString.
        /// Values written here are therefore persisted only as ciphertext, and reading ValueString
        /// directly returns that ciphertext.
        /// </summary>
        public string ValueString_Secured
        {
            get
            {
                return RijndaelEnhancedFips.QuickDecrypt(this.ValueString, _secured_passPhrase, _secured_initVector);
            }
            set
            {
                this.ValueString = RijndaelEnhancedFips.QuickEncrypt(value, _secured_passPhrase, _secured_initVector);
            }
        }

        #endregion // Field Accessors

        #region UpTo Properties

        /// <summary>
        /// The first read creates the parent entity on this row's connection name. It registers the
        /// parent for pre-save and loads it by Id. It returns null while IntegrationApplicationId
        /// has no value. Once cached, the parent is not reloaded if IntegrationApplicationId is
        /// later changed directly.
        /// </summary>
        [XmlIgnore()]
        public IntegrationApplication UpToIntegrationApplicationByIntegrationApplicationId
        {
            get
            {
                if (this._UpToIntegrationApplicationByIntegrationApplicationId == null)
                {
                    if (this.IntegrationApplicationId.HasValue == true)
                    {
                        this._UpToIntegrationApplicationByIntegrationApplicationId = new IntegrationApplication();
                        this._UpToIntegrationApplicationByIntegrationApplicationId.es.Connection.Name = this.es.Connection.Name;
                        this.SetPreSave("UpToIntegrationApplicationByIntegrationApplicationId", this._UpToIntegrationApplicationByIntegrationApplicationId);
                        this._UpToIntegrationApplicationByIntegrationApplicationId.Query.Where(this._UpToIntegrationApplicationByIntegrationApplicationId.Query.Id == this.IntegrationApplicationId);
                        this._UpToIntegrationApplicationByIntegrationApplicationId.Query.Load();
                    }
                }

                return this._UpToIntegrationApplicationByIntegrationApplicationId;
            }

            // Removes the earlier pre-save registration, then sets the foreign key from the new
            // parent's Id, or clears it for null. A non-null parent is re-registered so
            // ApplyPreSaveKeys can refresh the key before save.
            set
            {
                this.RemovePreSave("UpToIntegrationApplicationByIntegrationApplicationId");


                // Compared before the field is overwritten, so PropertyChanged fires only when a
                // different reference (or null versus non-null) is assigned.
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

        #endregion // UpTo Properties

        #region esIntegrationApplicationKeyValuePair Overrides

		/// <summary>
		/// Returns an empty list, so no child collections are exposed as hierarchical properties.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
            return props;
		}

        /// <summary>
        /// Before save, copies the cached parent's current Id into the foreign key. A parent whose
        /// Id changed after assignment is then still linked correctly. Deleted rows are left alone.
        /// </summary>
        protected override void ApplyPreSaveKeys()
		{
            if (!this.es.IsDeleted && this._UpToIntegrationApplicationByIntegrationApplicationId != null)
			{
                this.IntegrationApplicationId = this._UpToIntegrationApplicationByIntegrationApplicationId.Id;

            }
		}

		/// <summary>
		/// No key copying is needed after save, since no child collections are tracked.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
		}

		protected override void ApplyPostOneSaveKeys()
		{
		}

        #endregion // esIntegrationApplicationKeyValuePair Overrides

        #region Constructors

        public IntegrationApplicationKeyValuePair() : base() { }
        public IntegrationApplicationKeyValuePair(DataRow row) : base(row) { }

        #endregion Constructors

        #region esIntegrationApplicationKeyValuePair Overrides

        protected override IMetadata Meta
        {
            get { return IntegrationApplicationKeyValuePairMetadata.Meta(); }
        }

        /// <summary>
        /// Same lazily built query as the Query property, so base-class loads and callers share
        /// filters.
        /// </summary>
        protected override esIntegrationApplicationKeyValuePairQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new IntegrationApplicationKeyValuePairQuery();
                this.InitQuery(query);
            }
            return this.query;
        }

        #endregion // esIntegrationApplicationKeyValuePair Overrides

        #region Query Logic

        /// <summary>
        /// Lazily creates and initializes the query on first access.
        /// </summary>
        [BrowsableAttribute(false)]
        public IntegrationApplicationKeyValuePairQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new IntegrationApplicationKeyValuePairQuery();
                    this.InitQuery(query);
                }

                return this.query;
            }
        }

        /// <summary>
        /// Clears the cached query so the next load starts without earlier filters.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Adopts the caller's query, initializes it for this entity, and loads through it.
        /// </summary>
        public bool Load(IntegrationApplicationKeyValuePairQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        #endregion // Query Logic
    }


    /// <summary>
    /// A collection of IntegrationApplicationKeyValuePair entities.
    /// </summary>
    [Serializable]
    [XmlType("IntegrationApplicationKeyValuePairCollection")]
	public class IntegrationApplicationKeyValuePairCollection : esIntegrationApplicationKeyValuePairCollection, System.Collections.Generic.IEnumerable<IntegrationApplicationKeyValuePair>
    {
        /// <summary>
        /// Cached query shared by this collection's Load methods, Query and GetDynamicQuery.
        /// </summary>
        private IntegrationApplicationKeyValuePairQuery query;

        #region Load Methods

        /// <summary>
        /// Exact match on Key across every application. The == here is the query column operator,
        /// so it builds a condition rather than comparing strings.
        /// </summary>
        public bool LoadByKey(string key)
        {
            IntegrationApplicationKeyValuePairQuery query = this.Query;
            query.Where
            (
                query.Key == key
            );
            return query.Load();
        }

        /// <summary>
        /// Prefix match: "Sync" becomes LIKE 'Sync%' and matches keys such as "SyncUrl". Any % or _
        /// inside keyStart is passed through and acts as a LIKE wildcard.
        /// </summary>
        public bool LoadByKeyStart(string keyStart)
        {
            IntegrationApplicationKeyValuePairQuery query = this.Query;
            query.Where(query.Key.Like(keyStart + "%"));
            return query.Load();
        }

        /// <summary>
        /// Same prefix match as LoadByKeyStart, limited to one application by an AND with its ID.
        /// </summary>
        public bool LoadByIntegrationApplicationAndKeyStart(Guid integrationApplicationId, string keyStart)
        {
            IntegrationApplicationKeyValuePairQuery query = this.Query;
            query.Where
            (
                query.And
                (
                    query.IntegrationApplicationId.Equal(integrationApplicationId),
                    query.Key.Like(keyStart + "%")
                )
            );
            return query.Load();
        }

        #endregion // Load Methods

		/// <summary>
		/// Copies the entities into a new List through the typed enumerator. A null collection
		/// throws when the foreach starts.
		/// </summary>
		public static implicit operator List<IntegrationApplicationKeyValuePair>(IntegrationApplicationKeyValuePairCollection coll)
		{
			List<IntegrationApplicationKeyValuePair> list = new List<IntegrationApplicationKeyValuePair>();
			foreach (IntegrationApplicationKeyValuePair entity in (IEnumerable<IntegrationApplicationKeyValuePair>)coll)
				list.Add(entity);
			return list;
		}

        #region esIntegrationApplicationKeyValuePairCollection Overrides
        
        protected override IMetadata Meta
        {
            get { return IntegrationApplicationKeyValuePairMetadata.Meta(); }
        }

        /// <summary>
        /// Same lazily built query as the Query property below.
        /// </summary>
        protected override esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new IntegrationApplicationKeyValuePairQuery();
                this.InitQuery(query);
            }
            return this.query;
        }

        protected override esEntity CreateEntityForCollection(DataRow row)
        {
            return new IntegrationApplicationKeyValuePair(row);
        }

        protected override esEntity CreateEntity()
        {
            return new IntegrationApplicationKeyValuePair();
        }
        
        #endregion

        #region Query Logic
		
        /// <summary>
        /// Lazily creates and initializes the query on first access.
        /// </summary>
        [BrowsableAttribute(false)]
		public IntegrationApplicationKeyValuePairQuery Query
		{
			get
			{
                if (this.query == null)
                {
                    this.query = new IntegrationApplicationKeyValuePairQuery();
                    this.InitQuery(query);
                }	
				
				return this.query;
			}
		}

        /// <summary>
        /// Drops the cached query so filters from earlier loads are not reused.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Adopts the caller's query, initializes it for this collection, and loads through it.
        /// </summary>
        public bool Load(IntegrationApplicationKeyValuePairQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }
		
		#endregion // Query Logic

        #region Strongly Typed Methods

		/// <summary>
		/// Strongly typed wrapper around AddNewEntity; the as-cast gives null for any other type.
		/// </summary>
		public IntegrationApplicationKeyValuePair AddNew()
		{
            IntegrationApplicationKeyValuePair entity = this.AddNewEntity() as IntegrationApplicationKeyValuePair;
			return entity;
		}

		/// <summary>
		/// The composite key is passed as one object array in the order application ID, then key.
		/// </summary>
		public IntegrationApplicationKeyValuePair FindByPrimaryKey(Guid integrationApplicationId, string key)
		{
			return base.FindByPrimaryKey(new object[] { integrationApplicationId, key }) as IntegrationApplicationKeyValuePair;
		}

        #endregion // Strongly Typed Methods

        #region System.Collections.Generic.IEnumerable<IntegrationApplicationKeyValuePair> Members

        /// <summary>
        /// Casts each item of the non-generic enumerator with as, giving null instead of throwing
        /// for a foreign type.
        /// </summary>
        IEnumerator<IntegrationApplicationKeyValuePair> System.Collections.Generic.IEnumerable<IntegrationApplicationKeyValuePair>.GetEnumerator()
        {
            System.Collections.IEnumerable enumerable = this;
            foreach (object entity in enumerable)
                yield return entity as IntegrationApplicationKeyValuePair;
        }

        #endregion
    }



	/// <summary>
	/// Dynamic query for the 'IntegrationApplicationKeyValuePair' table.
	/// </summary>
	[Serializable]
	public class IntegrationApplicationKeyValuePairQuery : esIntegrationApplicationKeyValuePairQuery
	{
        public IntegrationApplicationKeyValuePairQuery() : base() { }
        /// <summary>
        /// Sets the alias under which this query's table appears when it is joined into another
        /// query.
        /// </summary>
        public IntegrationApplicationKeyValuePairQuery(string joinAlias) { this.es.JoinAlias = joinAlias; }
	}

	/// <summary>
	/// Dynamic query for the 'IntegrationApplication' table.
	/// </summary>
	[Serializable]
	public class IntegrationApplicationQuery : esIntegrationApplicationQuery
	{
        public IntegrationApplicationQuery() : base() { }
        /// <summary>
        /// Sets the alias under which this query's table appears when it is joined into another
        /// query.
        /// </summary>
        public IntegrationApplicationQuery(string joinAlias) { this.es.JoinAlias = joinAlias; }
	}

	/// <summary>
	/// Encapsulates a row of data in the DataTable named 'IntegrationServiceTask'.
	/// </summary>
	[Serializable]
	public class IntegrationServiceTask : esIntegrationServiceTask
	{
        /// <summary>
        /// Guards every read and write of the process-wide export owner ID.
        /// </summary>
        private static readonly object ExportOwnerLock = new object();
        /// <summary>
        /// Owner ID for export tasks created or processed by this process. Guid.Empty means "not
        /// configured", and in that state setting TaskEnum to an export type throws.
        /// </summary>
        private static Guid _currentExportOwnerInstanceId = Guid.Empty;

        /// <summary>
        /// Public, static and writable, so any assignment changes the value for all users in the
        /// process.
        /// </summary>
        public static TimeSpan CompleteTaskExpiration = TimeSpan.FromMinutes(5);
        public static TimeSpan IncompleteTaskExpiration = TimeSpan.FromSeconds(30);

        #region Enums

        /// <summary>
        /// Member names are stored as text in the Task column and parsed back by TaskEnum. The
        /// "Export" prefix decides ownership rules, so renaming a member changes both the stored
        /// values and IsExportTask.
        /// </summary>
        public enum TaskType
        {
            TestConnection,
            RetrieveListData,
            PerformLookup,
            ExportSingleExpenseAccountBasedBill,
            ExportMultiLineAccountBasedBill,
            ExportSingleExpenseAccountBasedCheck,
            ExportMultiLineAccountBasedCheck
        };

        #endregion // Enums

		private IntegrationServiceTaskQuery query;

        /// <summary>
        /// The getter parses the stored Task text. Enum.Parse throws if it is null or not a member
        /// name. The setter stamps export types with the configured owner ID, or throws when none
        /// is configured, and clears OwnerInstanceId for other types. Task is written last, so a
        /// throw leaves it unchanged.
        /// </summary>
        public IntegrationServiceTask.TaskType TaskEnum
        {
            get
            {
                return (IntegrationServiceTask.TaskType)Enum.Parse(typeof(IntegrationServiceTask.TaskType), this.Task);
            }
            set
            {
                if (IsExportTask(value))
                {
                    Guid ownerInstanceId = GetConfiguredExportOwnerInstanceId();
                    if (ownerInstanceId == Guid.Empty)
                    {
                        throw new InvalidOperationException(
                            "An export Integration Service task cannot be created without a process owner.");
                    }

                    this.OwnerInstanceId = ownerInstanceId;
                }
                else
                {
                    this.OwnerInstanceId = null;
                }

                this.Task = value.ToString();
            }
        }

        /// <summary>
        /// Ordinal prefix test on the member name: ExportMultiLineAccountBasedCheck gives true and
        /// PerformLookup gives false.
        /// </summary>
        public static bool IsExportTask(TaskType taskType)
        {
            return taskType.ToString().StartsWith("Export", StringComparison.Ordinal);
        }

        /// <summary>
        /// Non-export tasks may be processed by anyone. An export task needs a configured current
        /// owner equal to the task's owner. For example, a task owner of null or a current owner of
        /// Guid.Empty gives false.
        /// </summary>
        public static bool CanProcessForOwner(
            TaskType taskType,
            Guid? taskOwnerInstanceId,
            Guid currentOwnerInstanceId)
        {
            if (!IsExportTask(taskType))
                return true;

            return
                currentOwnerInstanceId != Guid.Empty &&
                taskOwnerInstanceId.HasValue &&
                taskOwnerInstanceId.Value == currentOwnerInstanceId;
        }

        /// <summary>
        /// Empty IDs are rejected. Otherwise the value is replaced under the lock, so the last call
        /// wins for the whole process.
        /// </summary>
        public static void ConfigureExportOwnerInstance(Guid ownerInstanceId)
        {
            if (ownerInstanceId == Guid.Empty)
            {
                throw new ArgumentException("The export owner instance ID cannot be empty.", nameof(ownerInstanceId));
            }

            lock (ExportOwnerLock)
            {
                _currentExportOwnerInstanceId = ownerInstanceId;
            }
        }

        /// <summary>
        /// Reads under the same lock that ConfigureExportOwnerInstance writes under.
        /// </summary>
        internal static Guid GetConfiguredExportOwnerInstanceId()
        {
            lock (ExportOwnerLock)
            {
                return _currentExportOwnerInstanceId;
            }
        }

        #region Load Methods

        /// <summary>
        /// Same as the two-argument overload with nothing deferred.
        /// </summary>
        public bool LoadTopNotComplete(Guid ownerInstanceId)
        {
            return LoadTopNotComplete(ownerInstanceId, null);
        }

        /// <summary>
        /// Builds one SQL text. Each task type gets a subquery for its oldest incomplete row:
        /// export types must belong to ownerInstanceId and other types must have no owner. The
        /// outer query takes the oldest of those candidates. Deferred integrations are excluded for
        /// every type except TestConnection. It returns the base Load result.
        /// </summary>
        public bool LoadTopNotComplete(Guid ownerInstanceId, IReadOnlyCollection<Guid> deferredIntegrations)
        {
            if (ownerInstanceId == Guid.Empty)
            {
                throw new ArgumentException("The export owner instance ID cannot be empty.", nameof(ownerInstanceId));
            }

            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            esParameters parms = new esParameters();

            parms.Add("completed", false);
            parms.Add("ownerInstanceId", ownerInstanceId);

            // The deferred IDs are de-duplicated through a HashSet and sent as one XML parameter.
            // Two IDs a and b become "<integrations><id>a</id><id>b</id></integrations>". The SQL
            // then parses them into a table variable, so the text does not grow with the count.
            bool hasDeferredIntegrations = deferredIntegrations != null && deferredIntegrations.Count > 0;
            if (hasDeferredIntegrations)
            {
                System.Text.StringBuilder deferredXml = new System.Text.StringBuilder("<integrations>");
                foreach (Guid integrationId in new HashSet<Guid>(deferredIntegrations))
                {
                    deferredXml.Append("<id>").Append(integrationId.ToString("D")).Append("</id>");
                }
                deferredXml.Append("</integrations>");
                parms.Add("deferredIntegrations", deferredXml.ToString());
                sql.Append(
                    "DECLARE @deferredXml xml = CAST(@deferredIntegrations AS xml);\r\n" +
                    "DECLARE @deferred TABLE (Id uniqueidentifier PRIMARY KEY);\r\n" +
                    "INSERT @deferred SELECT item.value('(text())[1]', 'uniqueidentifier')\r\n" +
                    "FROM @deferredXml.nodes('/integrations/id') AS parsed(item);\r\n");
            }

            // These four export types and the three types below together cover all seven TaskType
            // members. A type added to the enum but to neither list is never loaded here.
            TaskType[] ownedExportTasks =
            {
                TaskType.ExportSingleExpenseAccountBasedBill,
                TaskType.ExportMultiLineAccountBasedBill,
                TaskType.ExportSingleExpenseAccountBasedCheck,
                TaskType.ExportMultiLineAccountBasedCheck
            };
            TaskType[] ownerAgnosticTasks =
            {
                TaskType.TestConnection,
                TaskType.RetrieveListData,
                TaskType.PerformLookup
            };

            // Each of the seven subqueries yields at most one row, so at most seven rows reach
            // this outer TOP 1 ordered by CreatedUtc.
            sql.Append("SELECT TOP 1 * FROM (");
            int candidateIndex = 0;
            foreach (TaskType taskType in ownedExportTasks)
            {
                AppendCandidate(sql, parms, taskType, candidateIndex++, true, hasDeferredIntegrations);
            }

            foreach (TaskType taskType in ownerAgnosticTasks)
            {
                AppendCandidate(sql, parms, taskType, candidateIndex++, false, hasDeferredIntegrations);
            }

            sql.AppendFormat(") AS [EligibleTask] ORDER BY [{0}] ASC", "CreatedUtc");

            return base.Load(esQueryType.Text, sql.ToString(), parms);
        }

        private void AppendCandidate(System.Text.StringBuilder sql, esParameters parameters,
            TaskType taskType, int candidateIndex, bool ownedExport, bool hasDeferredIntegrations)
        {
            if (candidateIndex > 0)
            {
                sql.Append(" UNION ALL ");
            }

            string taskParameter = "task" + candidateIndex.ToString();
            // The TOP 1 with ORDER BY is wrapped in a derived table because SQL Server does not
            // allow ORDER BY directly inside a UNION ALL branch.
            sql.Append("SELECT * FROM (");
            sql.AppendFormat(
                "SELECT TOP 1 * FROM {0} WITH (INDEX(IX_IntegrationServiceTask_IncompleteOwnerCreated))",
                this.es.Source);
            sql.AppendFormat(" WHERE [{0}] = @completed", "TaskComplete");
            sql.AppendFormat(
                ownedExport ?
                    " AND [{0}] = @ownerInstanceId" :
                    " AND [{0}] IS NULL",
                "OwnerInstanceId");
            sql.AppendFormat(" AND [{0}] = @{1}", "Task", taskParameter);
            // TestConnection tasks are never filtered by the deferred list, so connection tests
            // still run for deferred integrations.
            if (hasDeferredIntegrations && taskType != TaskType.TestConnection)
            {
                sql.AppendFormat(
                    " AND NOT EXISTS (SELECT 1 FROM @deferred WHERE Id = [{0}])",
                    "IntegrationApplicationId");
            }
            sql.AppendFormat(" ORDER BY [{0}] ASC", "CreatedUtc");
            sql.AppendFormat(") AS [Candidate{0}]", candidateIndex);
            // The parameter is added after the text that refers to it; its name must match
            // taskParameter exactly.
            parameters.Add(taskParameter, taskType.ToString());
        }

		#endregion

        #region UpTo Properties

        /// <summary>
        /// Lazily loads the parent Document on this row's connection and registers it for pre-save.
        /// It returns null while DocumentId has no value and is not reloaded if DocumentId later
        /// changes directly.
        /// </summary>
        [XmlIgnore()]
        public Document UpToDocumentByDocumentId
        {
            get
            {
                if (this._UpToDocumentByDocumentId == null)
                {
                    if (this.DocumentId.HasValue == true)
                    {
                        this._UpToDocumentByDocumentId = new Document();
                        this._UpToDocumentByDocumentId.es.Connection.Name = this.es.Connection.Name;
                        this.SetPreSave("UpToDocumentByDocumentId", this._UpToDocumentByDocumentId);
                        this._UpToDocumentByDocumentId.Query.Where(this._UpToDocumentByDocumentId.Query.Id == this.DocumentId);
                        this._UpToDocumentByDocumentId.Query.Load();
                    }
                }

                return this._UpToDocumentByDocumentId;
            }

            // Removes the old registration, sets or clears DocumentId from the new parent,
            // re-registers a non-null parent, and raises PropertyChanged only for a different
            // reference.
            set
            {
                this.RemovePreSave("UpToDocumentByDocumentId");


                bool changed = this._UpToDocumentByDocumentId != value;

                if (value == null)
                {
                    this.DocumentId = null;
                    this._UpToDocumentByDocumentId = null;
                }
                else
                {
                    this.DocumentId = value.Id;
                    this._UpToDocumentByDocumentId = value;
                    this.SetPreSave("UpToDocumentByDocumentId", this._UpToDocumentByDocumentId);
                }

                if (changed)
                {
                    this.OnPropertyChanged("UpToDocumentByDocumentId");
                }
            }
        }

        /// <summary>
        /// Same lazy load and pre-save registration as UpToDocumentByDocumentId, keyed by
        /// IntegrationApplicationId.
        /// </summary>
        [XmlIgnore()]
        public IntegrationApplication UpToIntegrationApplicationByIntegrationApplicationId
        {
            get
            {
                if (this._UpToIntegrationApplicationByIntegrationApplicationId == null)
                {
                    if (this.IntegrationApplicationId.HasValue == true)
                    {
                        this._UpToIntegrationApplicationByIntegrationApplicationId = new IntegrationApplication();
                        this._UpToIntegrationApplicationByIntegrationApplicationId.es.Connection.Name = this.es.Connection.Name;
                        this.SetPreSave("UpToIntegrationApplicationByIntegrationApplicationId", this._UpToIntegrationApplicationByIntegrationApplicationId);
                        this._UpToIntegrationApplicationByIntegrationApplicationId.Query.Where(this._UpToIntegrationApplicationByIntegrationApplicationId.Query.Id == this.IntegrationApplicationId);
                        this._UpToIntegrationApplicationByIntegrationApplicationId.Query.Load();
                    }
                }

                return this._UpToIntegrationApplicationByIntegrationApplicationId;
            }

            set
            {
                this.RemovePreSave("UpToIntegrationApplicationByIntegrationApplicationId");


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

        /// <summary>
        /// Same lazy load and pre-save registration, keyed by PostScanDocumentId.
        /// </summary>
        [XmlIgnore()]
        public PostScanDocument UpToPostScanDocumentByPostScanDocumentId
        {
            get
            {
                if (this._UpToPostScanDocumentByPostScanDocumentId == null)
                {
                    if (this.PostScanDocumentId.HasValue == true)
                    {
                        this._UpToPostScanDocumentByPostScanDocumentId = new PostScanDocument();
                        this._UpToPostScanDocumentByPostScanDocumentId.es.Connection.Name = this.es.Connection.Name;
                        this.SetPreSave("UpToPostScanDocumentByPostScanDocumentId", this._UpToPostScanDocumentByPostScanDocumentId);
                        this._UpToPostScanDocumentByPostScanDocumentId.Query.Where(this._UpToPostScanDocumentByPostScanDocumentId.Query.Id == this.PostScanDocumentId);
                        this._UpToPostScanDocumentByPostScanDocumentId.Query.Load();
                    }
                }

                return this._UpToPostScanDocumentByPostScanDocumentId;
            }

            set
            {
                this.RemovePreSave("UpToPostScanDocumentByPostScanDocumentId");


                bool changed = this._UpToPostScanDocumentByPostScanDocumentId != value;

                if (value == null)
                {
                    this.PostScanDocumentId = null;
                    this._UpToPostScanDocumentByPostScanDocumentId = null;
                }
                else
                {
                    this.PostScanDocumentId = value.Id;
                    this._UpToPostScanDocumentByPostScanDocumentId = value;
                    this.SetPreSave("UpToPostScanDocumentByPostScanDocumentId", this._UpToPostScanDocumentByPostScanDocumentId);
                }

                if (changed)
                {
                    this.OnPropertyChanged("UpToPostScanDocumentByPostScanDocumentId");
                }
            }
        }

        #endregion

        #region esIntegrationServiceTask Overrides

		/// <summary>
		/// Returns an empty list, so no child collections are exposed as hierarchical properties.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
            return props;
		}

        /// <summary>
        /// Before save, refreshes each of the three foreign keys from its cached parent's current
        /// Id. Parents never read or assigned are skipped, and nothing is copied for a deleted row.
        /// </summary>
        protected override void ApplyPreSaveKeys()
		{
            if (!this.es.IsDeleted && this._UpToDocumentByDocumentId != null)
			{
                this.DocumentId = this._UpToDocumentByDocumentId.Id;

            }
            if (!this.es.IsDeleted && this._UpToIntegrationApplicationByIntegrationApplicationId != null)
			{
                this.IntegrationApplicationId = this._UpToIntegrationApplicationByIntegrationApplicationId.Id;

            }
            if (!this.es.IsDeleted && this._UpToPostScanDocumentByPostScanDocumentId != null)
			{
                this.PostScanDocumentId = this._UpToPostScanDocumentByPostScanDocumentId.Id;

            }
		}

		protected override void ApplyPostSaveKeys()
		{
		}

		protected override void ApplyPostOneSaveKeys()
		{
		}

        #endregion // esIntegrationServiceTask Overrides

        #region Constructors

        public IntegrationServiceTask() : base() { }
        public IntegrationServiceTask(DataRow row) : base(row) { }

        #endregion Constructors

        #region esIntegrationServiceTask Overrides

        protected override IMetadata Meta
        {
            get { return IntegrationServiceTaskMetadata.Meta(); }
        }

        /// <summary>
        /// Same lazily built query as the Query property, shared with base-class loads.
        /// </summary>
        protected override esIntegrationServiceTaskQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new IntegrationServiceTaskQuery();
                this.InitQuery(query);
            }
            return this.query;
        }

        #endregion // esIntegrationServiceTask Overrides

        #region Query Logic

        /// <summary>
        /// Lazily creates and initializes the query on first access.
        /// </summary>
        [BrowsableAttribute(false)]
        public IntegrationServiceTaskQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new IntegrationServiceTaskQuery();
                    this.InitQuery(query);
                }

                return this.query;
            }
        }

        /// <summary>
        /// Clears the cached query so the next load starts without earlier filters.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Adopts the caller's query, initializes it for this entity, and loads through it.
        /// </summary>
        public bool Load(IntegrationServiceTaskQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        #endregion // Query Logic
    }
}
