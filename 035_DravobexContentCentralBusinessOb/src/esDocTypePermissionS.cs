/*
 * Holds one DocTypePermission row as an EntitySpaces entity: Guid key columns, a Type string and a
 * set of nullable permission flags, each read and written through the base class's typed column
 * accessors. Loading by primary key goes either through a dynamic query or a stored procedure,
 * chosen from the connection's SQL access type or from an explicit argument. InitQuery wires
 * OnQueryLoaded as a query's load callback, and that callback refuses any result holding more than
 * one row. Every typed setter raises PropertyChanged only when the base setter returns true, and
 * the three foreign-key setters also drop a cached related object. The nested esStrings wrapper
 * and SetProperty offer a text-based route that parses strings into Guid or bool and then goes
 * through those same typed setters.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{

	/// <summary>
	/// Marked serializable so the entity and its cached related objects can be serialized; the
	/// lazily built esStrings wrapper is excluded by its own NonSerialized field.
	/// </summary>
	[System.Serializable]
	public abstract class esDocTypePermissionS : EntitySpaces.Core.esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here, and LoadByPrimaryKeyDynamic calls Where on whatever this returns. The
		/// dynamic load path therefore works only through an override that returns a query.
		/// </summary>
		protected virtual esDocTypePermissionSQuery GetDynamicQuery()
		{
			return null;
		}

		/// <summary>
		/// Creates an entity with no DataRow behind it. The first SetProperty call adds one through
		/// AddNew.
		/// </summary>
		public esDocTypePermissionS()
		{
		}

		/// <summary>
		/// Wraps an existing DataRow, so the typed getters below read straight from that row's
		/// columns.
		/// </summary>
		public esDocTypePermissionS(System.Data.DataRow row)
			: base(row)
		{
		}

		/// <summary>
		/// Lets the connection decide the load path. DynamicSQL builds a WHERE query, and any other
		/// access type calls the stored procedure. The returned bool is whatever the chosen load
		/// returns.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (base.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Same as the other overload, but the caller names the access type, overriding the
		/// connection's setting for this one call.
		/// </summary>
		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			// The query comes from GetDynamicQuery, so its connection and load callback are
			// whatever that method set up, typically through InitQuery.
			esDocTypePermissionSQuery query = this.GetDynamicQuery();
			// query.Id == id builds a query comparison through EntitySpaces operator overloading
			// rather than evaluating a C# bool. The query therefore filters on the Id column for
			// this Guid.
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			// The parameter name "Id" must match the stored procedure's parameter, because the
			// procedure is called by the name held in es.spLoadByPrimaryKey.
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			parms.Add("Id", id);
			return base.Load(EntitySpaces.Interfaces.esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
    
		#region System.ComponentModel.INotifyPropertyChanged Members
		/// <summary>
		/// Raised by OnPropertyChanged from each property setter, and only when the underlying
		/// column setter returns true.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    
		protected void OnPropertyChanged(string propertyName)
		{
			// Subscribers are optional, so the event is raised only when at least one handler is
			// attached.
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
	    #endregion

    	/// <summary>
    	/// Applies each entry in dictionary enumeration order through SetProperty. Each key is cast
    	/// to string, so a non-string key throws. An unknown name throws partway through and leaves
    	/// the entries already applied in place.
    	/// </summary>
    	public override void SetProperties(System.Collections.IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

        public override void SetProperty(string name, object value)
        {
			// Ensures a row exists before any column write, so a new entity can be filled purely
			// through SetProperty.
			if (this.Row == null) AddNew();

			// The lookup is by property name in the entity's metadata, not by column name. A name
			// that is missing here falls through to the raw-row or error branches below.
			EntitySpaces.Interfaces.esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
            if (col != null)
			{
				// Null and string values both take the string path. A null therefore reaches the
				// str setters, which turn null or empty text into a null column. Other values must
				// already have the column's exact runtime type.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						// Each str setter parses the text, so SetProperty("Id", "not-a-guid")
						// fails inside the Guid constructor rather than storing the text.
						case "Id": this.str.Id = (string)value; break;							
						case "DocTypeId": this.str.DocTypeId = (string)value; break;							
						case "GroupId": this.str.GroupId = (string)value; break;							
						case "UserId": this.str.UserId = (string)value; break;							
						case "Type": this.str.Type = (string)value; break;							
						// For example, SetProperty("AllowDocView", "true") goes through
						// str.AllowDocView, where Convert.ToBoolean yields true, and then into the
						// typed AllowDocView setter.
						case "AllowDocView": this.str.AllowDocView = (string)value; break;							
						case "AllowDocSearch": this.str.AllowDocSearch = (string)value; break;							
						case "AllowDocBrowse": this.str.AllowDocBrowse = (string)value; break;							
						case "AllowDocAdd": this.str.AllowDocAdd = (string)value; break;							
						case "AllowDocEdit": this.str.AllowDocEdit = (string)value; break;							
						case "AllowDocMetaEdit": this.str.AllowDocMetaEdit = (string)value; break;							
						case "AllowDocDelete": this.str.AllowDocDelete = (string)value; break;							
						case "AllowApprovalProcessAssign": this.str.AllowApprovalProcessAssign = (string)value; break;							
						case "AllowWorkQueueAssign": this.str.AllowWorkQueueAssign = (string)value; break;							
						case "AllowRetentionOverride": this.str.AllowRetentionOverride = (string)value; break;							
						case "AllowDocTypeAdmin": this.str.AllowDocTypeAdmin = (string)value; break;							
						case "AllowApprovalProcessAdmin": this.str.AllowApprovalProcessAdmin = (string)value; break;							
						case "AllowWorkQueueAdmin": this.str.AllowWorkQueueAdmin = (string)value; break;							
						case "AllowDocShare": this.str.AllowDocShare = (string)value; break;							
						case "AllowDocViewInApprovalQueue": this.str.AllowDocViewInApprovalQueue = (string)value; break;							
						case "AllowAnnotationWrite": this.str.AllowAnnotationWrite = (string)value; break;							
						case "AllowAnnotationPrint": this.str.AllowAnnotationPrint = (string)value; break;							
						case "AllowDocDownload": this.str.AllowDocDownload = (string)value; break;							
						case "AllowApprovalProcessReview": this.str.AllowApprovalProcessReview = (string)value; break;							
						case "AllowDocEditInApprovalQueue": this.str.AllowDocEditInApprovalQueue = (string)value; break;							
						case "AllowFieldEditInApprovalQueue": this.str.AllowFieldEditInApprovalQueue = (string)value; break;							
						// A name present in metadata but absent from this switch is silently
						// ignored.
						default: break;
					}
				}
				else
				{
					// Typed path: the value is assigned only when its runtime type name matches
					// exactly. For example, SetProperty("AllowDocView", 1) passes an Int32, fails
					// the "System.Boolean" check, and changes nothing without raising an error.
					switch (name)
					{
						case "Id":
						
							// The type check compares full type-name strings, so only a boxed
							// System.Guid is accepted here.
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
							break;
						case "DocTypeId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeId = (System.Nullable<System.Guid>)value;
							break;
						case "GroupId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.GroupId = (System.Nullable<System.Guid>)value;
							break;
						case "UserId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.UserId = (System.Nullable<System.Guid>)value;
							break;
						case "AllowDocView":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocView = (System.Nullable<bool>)value;
							break;
						case "AllowDocSearch":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocSearch = (System.Nullable<bool>)value;
							break;
						case "AllowDocBrowse":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocBrowse = (System.Nullable<bool>)value;
							break;
						case "AllowDocAdd":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocAdd = (System.Nullable<bool>)value;
							break;
						case "AllowDocEdit":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocEdit = (System.Nullable<bool>)value;
							break;
						case "AllowDocMetaEdit":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocMetaEdit = (System.Nullable<bool>)value;
							break;
						case "AllowDocDelete":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocDelete = (System.Nullable<bool>)value;
							break;
						case "AllowApprovalProcessAssign":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowApprovalProcessAssign = (System.Nullable<bool>)value;
							break;
						case "AllowWorkQueueAssign":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowWorkQueueAssign = (System.Nullable<bool>)value;
							break;
						case "AllowRetentionOverride":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowRetentionOverride = (System.Nullable<bool>)value;
							break;
						case "AllowDocTypeAdmin":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocTypeAdmin = (System.Nullable<bool>)value;
							break;
						case "AllowApprovalProcessAdmin":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowApprovalProcessAdmin = (System.Nullable<bool>)value;
							break;
						case "AllowWorkQueueAdmin":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowWorkQueueAdmin = (System.Nullable<bool>)value;
							break;
						case "AllowDocShare":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocShare = (System.Nullable<bool>)value;
							break;
						case "AllowDocViewInApprovalQueue":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocViewInApprovalQueue = (System.Nullable<bool>)value;
							break;
						case "AllowAnnotationWrite":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowAnnotationWrite = (System.Nullable<bool>)value;
							break;
						case "AllowAnnotationPrint":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowAnnotationPrint = (System.Nullable<bool>)value;
							break;
						case "AllowDocDownload":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocDownload = (System.Nullable<bool>)value;
							break;
						case "AllowApprovalProcessReview":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowApprovalProcessReview = (System.Nullable<bool>)value;
							break;
						case "AllowDocEditInApprovalQueue":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocEditInApprovalQueue = (System.Nullable<bool>)value;
							break;
						case "AllowFieldEditInApprovalQueue":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowFieldEditInApprovalQueue = (System.Nullable<bool>)value;
							break;
						// Type has no case in this switch, so a non-string value for Type is
						// ignored, as is any other unlisted name.
						default:
							break;
					}
				}
            }
            else if (this.Row.Table.Columns.Contains(name))
            {                
	            // Columns that exist in the DataTable but have no metadata entry are written raw.
	            // This skips type conversion and PropertyChanged.
	            this.Row[name] = value;
            }
            else
            {
				// Reached only when the name is neither a metadata property nor a column of the
				// row's table.
				throw new System.Exception("SetProperty Error: '" + name + "' not found");
            }
        }
			
		/// <summary>
		/// Maps to DocTypePermission.Id
		/// </summary>
		public virtual System.Nullable<System.Guid> Id
		{
			get
			{
				// Reads the Id column from the current row through the base accessor as a nullable
				// Guid.
				return base.GetSystemGuid("Id");
			}
			
			set
			{
				// Notifies only when SetSystemGuid returns true. Listeners therefore hear nothing
				// when the base reports no change.
				if(base.SetSystemGuid("Id", value))
					OnPropertyChanged("Id");
			}
		}
		
		/// <summary>
		/// Maps to DocTypePermission.DocTypeId
		/// </summary>
		public virtual System.Nullable<System.Guid> DocTypeId
		{
			get
			{
				return base.GetSystemGuid("DocTypeId");
			}
			
			set
			{
				// DocTypeId is a foreign key. When the value changes, the cached DocType object
				// may point at the wrong record.
				if(base.SetSystemGuid("DocTypeId", value))
				{
					// Clearing the cache forces the related DocType to be resolved again from the
					// new key. The separate notification tells bound views that the navigation
					// property is stale.
					this._UpToDocTypeByDocTypeId = null;
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
					OnPropertyChanged("DocTypeId");
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypePermission.GroupId
		/// </summary>
		public virtual System.Nullable<System.Guid> GroupId
		{
			get
			{
				return base.GetSystemGuid("GroupId");
			}
			
			set
			{
				// The same cache-and-notify pattern as DocTypeId, applied to the cached Group.
				if(base.SetSystemGuid("GroupId", value))
				{
					this._UpToGroupByGroupId = null;
					this.OnPropertyChanged("UpToGroupByGroupId");
					OnPropertyChanged("GroupId");
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypePermission.UserId
		/// </summary>
		public virtual System.Nullable<System.Guid> UserId
		{
			get
			{
				return base.GetSystemGuid("UserId");
			}
			
			set
			{
				// The same cache-and-notify pattern as DocTypeId, applied to the cached User.
				if(base.SetSystemGuid("UserId", value))
				{
					this._UpToUserByUserId = null;
					this.OnPropertyChanged("UpToUserByUserId");
					OnPropertyChanged("UserId");
				}
			}
		}
		
		/// <summary>
		/// Maps to DocTypePermission.Type
		/// </summary>
		public virtual System.String Type
		{
			get
			{
				// Type is the only plain string column here. Its text wrapper maps empty text to
				// null instead of parsing it.
				return base.GetSystemString("Type");
			}
			
			set
			{
				if(base.SetSystemString("Type", value))
					OnPropertyChanged("Type");
			}
		}
		
		/// <summary>
		/// Maps to DocTypePermission.AllowDocView
		/// </summary>
		public virtual System.Nullable<System.Boolean> AllowDocView
		{
			get
			{
				// Each flag is nullable, so a row can hold true, false or no value. Callers must
				// treat null separately from false.
				return base.GetSystemBoolean("AllowDocView");
			}
			
			set
			{
				// The flag properties below all follow this shape: a base boolean accessor keyed
				// by the column name, with PropertyChanged raised under the same name.
				if(base.SetSystemBoolean("AllowDocView", value))
					OnPropertyChanged("AllowDocView");
			}
		}
		
		/// <summary>
		/// Maps to DocTypePermission.AllowDocSearch
		/// </summary>
		public virtual System.Nullable<System.Boolean> AllowDocSearch
		{
			get
			{
				return base.GetSystemBoolean("AllowDocSearch");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocSearch", value))
					OnPropertyChanged("AllowDocSearch");
			}
		}
		
		/// <summary>
		/// Maps to DocTypePermission.AllowDocBrowse
		/// </summary>
		public virtual System.Nullable<System.Boolean> AllowDocBrowse
		{
			get
			{
				return base.GetSystemBoolean("AllowDocBrowse");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocBrowse", value))
					OnPropertyChanged("AllowDocBrowse");
			}
		}
		
		/// <summary>
		/// Maps to DocTypePermission.AllowDocAdd
		/// </summary>
		public virtual System.Nullable<System.Boolean> AllowDocAdd
		{
			get
			{
				return base.GetSystemBoolean("AllowDocAdd");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocAdd", value))
					OnPropertyChanged("AllowDocAdd");
			}
		}
		
		/// <summary>
		/// Maps to DocTypePermission.AllowDocEdit
		/// </summary>
		public virtual System.Nullable<System.Boolean> AllowDocEdit
		{
			get
			{
				return base.GetSystemBoolean("AllowDocEdit");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocEdit", value))
					OnPropertyChanged("AllowDocEdit");
			}
		}
		
		/// <summary>
		/// Maps to DocTypePermission.AllowDocMetaEdit
		/// </summary>
		public virtual System.Nullable<System.Boolean> AllowDocMetaEdit
		{
			get
			{
				return base.GetSystemBoolean("AllowDocMetaEdit");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocMetaEdit", value))
					OnPropertyChanged("AllowDocMetaEdit");
			}
		}
		
		/// <summary>
		/// Maps to DocTypePermission.AllowDocDelete
		/// </summary>
		public virtual System.Nullable<System.Boolean> AllowDocDelete
		{
			get
			{
				return base.GetSystemBoolean("AllowDocDelete");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocDelete", value))
					OnPropertyChanged("AllowDocDelete");
			}
		}
		
		/// <summary>
		/// Maps to DocTypePermission.AllowApprovalProcessAssign
		/// </summary>
		public virtual System.Nullable<System.Boolean> AllowApprovalProcessAssign
		{
			get
			{
				return base.GetSystemBoolean("AllowApprovalProcessAssign");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowApprovalProcessAssign", value))
					OnPropertyChanged("AllowApprovalProcessAssign");
			}
		}
		
		/// <summary>
		/// Maps to DocTypePermission.AllowWorkQueueAssign
		/// </summary>
		public virtual System.Nullable<System.Boolean> AllowWorkQueueAssign
		{
			get
			{
				return base.GetSystemBoolean("AllowWorkQueueAssign");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowWorkQueueAssign", value))
					OnPropertyChanged("AllowWorkQueueAssign");
			}
		}
		
		/// <summary>
		/// Maps to DocTypePermission.AllowRetentionOverride
		/// </summary>
		public virtual System.Nullable<System.Boolean> AllowRetentionOverride
		{
			get
			{
				return base.GetSystemBoolean("AllowRetentionOverride");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowRetentionOverride", value))
					OnPropertyChanged("AllowRetentionOverride");
			}
		}
		
		/// <summary>
		/// Maps to DocTypePermission.AllowDocTypeAdmin
		/// </summary>
		public virtual System.Nullable<System.Boolean> AllowDocTypeAdmin
		{
			get
			{
				return base.GetSystemBoolean("AllowDocTypeAdmin");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocTypeAdmin", value))
					OnPropertyChanged("AllowDocTypeAdmin");
			}
		}
		
		/// <summary>
		/// Maps to DocTypePermission.AllowApprovalProcessAdmin
		/// </summary>
		public virtual System.Nullable<System.Boolean> AllowApprovalProcessAdmin
		{
			get
			{
				return base.GetSystemBoolean("AllowApprovalProcessAdmin");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowApprovalProcessAdmin", value))
					OnPropertyChanged("AllowApprovalProcessAdmin");
			}
		}
		
		/// <summary>
		/// Maps to DocTypePermission.AllowWorkQueueAdmin
		/// </summary>
		public virtual System.Nullable<System.Boolean> AllowWorkQueueAdmin
		{
			get
			{
				return base.GetSystemBoolean("AllowWorkQueueAdmin");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowWorkQueueAdmin", value))
					OnPropertyChanged("AllowWorkQueueAdmin");
			}
		}
		
		/// <summary>
		/// Maps to DocTypePermission.AllowDocShare
		/// </summary>
		public virtual System.Nullable<System.Boolean> AllowDocShare
		{
			get
			{
				return base.GetSystemBoolean("AllowDocShare");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocShare", value))
					OnPropertyChanged("AllowDocShare");
			}
		}
		
		/// <summary>
		/// Maps to DocTypePermission.AllowDocViewInApprovalQueue
		/// </summary>
		public virtual System.Nullable<System.Boolean> AllowDocViewInApprovalQueue
		{
			get
			{
				return base.GetSystemBoolean("AllowDocViewInApprovalQueue");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocViewInApprovalQueue", value))
					OnPropertyChanged("AllowDocViewInApprovalQueue");
			}
		}
		
		/// <summary>
		/// Maps to DocTypePermission.AllowAnnotationWrite
		/// </summary>
		public virtual System.Nullable<System.Boolean> AllowAnnotationWrite
		{
			get
			{
				return base.GetSystemBoolean("AllowAnnotationWrite");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowAnnotationWrite", value))
					OnPropertyChanged("AllowAnnotationWrite");
			}
		}
		
		/// <summary>
		/// Maps to DocTypePermission.AllowAnnotationPrint
		/// </summary>
		public virtual System.Nullable<System.Boolean> AllowAnnotationPrint
		{
			get
			{
				return base.GetSystemBoolean("AllowAnnotationPrint");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowAnnotationPrint", value))
					OnPropertyChanged("AllowAnnotationPrint");
			}
		}
		
		/// <summary>
		/// Maps to DocTypePermission.AllowDocDownload
		/// </summary>
		public virtual System.Nullable<System.Boolean> AllowDocDownload
		{
			get
			{
				return base.GetSystemBoolean("AllowDocDownload");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocDownload", value))
					OnPropertyChanged("AllowDocDownload");
			}
		}
		
		/// <summary>
		/// Maps to DocTypePermission.AllowApprovalProcessReview
		/// </summary>
		public virtual System.Nullable<System.Boolean> AllowApprovalProcessReview
		{
			get
			{
				return base.GetSystemBoolean("AllowApprovalProcessReview");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowApprovalProcessReview", value))
					OnPropertyChanged("AllowApprovalProcessReview");
			}
		}
		
		/// <summary>
		/// Maps to DocTypePermission.AllowDocEditInApprovalQueue
		/// </summary>
		public virtual System.Nullable<System.Boolean> AllowDocEditInApprovalQueue
		{
			get
			{
				return base.GetSystemBoolean("AllowDocEditInApprovalQueue");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocEditInApprovalQueue", value))
					OnPropertyChanged("AllowDocEditInApprovalQueue");
			}
		}
		
		/// <summary>
		/// Maps to DocTypePermission.AllowFieldEditInApprovalQueue
		/// </summary>
		public virtual System.Nullable<System.Boolean> AllowFieldEditInApprovalQueue
		{
			get
			{
				return base.GetSystemBoolean("AllowFieldEditInApprovalQueue");
			}
			
			set
			{
				// The property name passed to OnPropertyChanged matches the column name exactly.
				// Renaming one without the other would break data-binding updates for that flag.
				if(base.SetSystemBoolean("AllowFieldEditInApprovalQueue", value))
					OnPropertyChanged("AllowFieldEditInApprovalQueue");
			}
		}
		
		/// <summary>
		/// Cached related DocType for DocTypeId. It is set to null by the DocTypeId setter whenever
		/// the key changes. The underscore-prefixed protected name is why it is marked not
		/// CLS-compliant.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal Dravobex.ContentCentral.BusinessObjects.DocType _UpToDocTypeByDocTypeId;
		
		/// <summary>
		/// Cached related Group, reset by the GroupId setter.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal Dravobex.ContentCentral.BusinessObjects.Group _UpToGroupByGroupId;
		
		/// <summary>
		/// Cached related User, reset by the UserId setter.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal Dravobex.ContentCentral.BusinessObjects.User _UpToUserByUserId;

		/// <summary>
		/// Not serialized. After deserialization this is null, and the str getter rebuilds it on
		/// first use.
		/// </summary>
		[System.NonSerialized]
		private esDocTypePermissionS.esStrings esstrings = null;

		/// <summary>
		/// Hidden from property browsers so designers and grids show the typed properties, not this
		/// string facade.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public esDocTypePermissionS.esStrings str
		{
			get
			{
				// Created lazily on first access and then reused, so every caller shares one
				// wrapper bound to this entity.
				if (esstrings == null)
				{
					esstrings = new esDocTypePermissionS.esStrings(this);
				}
				return esstrings;
			}
		}
		
		/// <summary>
		/// Prepares a query for loading into this entity. It makes the loaded table flow back
		/// through OnQueryLoaded and makes the query use this entity's connection.
		/// </summary>
		protected void InitQuery(esDocTypePermissionSQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			// Sharing the connection keeps the query on the same database settings, including the
			// SQL access type that LoadByPrimaryKey checks.
			query.es.Connection = ((EntitySpaces.Core.IEntity)this).Connection;
		}
		
		/// <summary>
		/// Marked DebuggerNonUserCode so the debugger steps over this callback by default.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(System.Data.DataTable table)
		{
			// Fills the entity from the loaded table first. The row-count check below therefore
			// runs on the populated entity.
			bool val = base.PopulateEntity(table);

			// The entity models a single record. A table with two rows populates the entity and
			// then throws, while zero or one row returns the PopulateEntity result.
			if (this.RowCount > 1)
			{
				throw new System.Exception("esDocTypePermissionS can only hold one record of data");
			}

			return val;
		}		
		
		/// <summary>
		/// String facade over the entity. Each getter formats the typed value as text, with null
		/// shown as empty. Each setter parses text back into the typed property, so change
		/// notification and foreign-key cache clearing still happen.
		/// </summary>
		[System.Serializable]
		public sealed class esStrings
		{
			/// <summary>
			/// Keeps a reference to the owning entity. All reads and writes go to that entity's
			/// row, and the wrapper holds no values of its own.
			/// </summary>
			public esStrings(esDocTypePermissionS entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					// Reads through the typed property, so the text always reflects the current
					// row value.
					System.Nullable<System.Guid> data = entity.Id;
					// A null Guid becomes the empty string. Otherwise Convert.ToString gives the
					// Guid's standard hyphenated form, which the setter below can parse back.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Null or empty text clears the column to null. Any other text goes to the
					// Guid constructor, which throws FormatException for text that is not a Guid.
					if(value == null || value.Length == 0) 
						entity.Id = null;
					else 
						entity.Id = new System.Guid(value);
				}
			}
				
			public System.String DocTypeId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DocTypeId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Setting DocTypeId through this wrapper uses the typed setter, so the cached
					// DocType is also cleared.
					if(value == null || value.Length == 0) 
						entity.DocTypeId = null;
					else 
						entity.DocTypeId = new System.Guid(value);
				}
			}
				
			public System.String GroupId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.GroupId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Same null-or-parse rule, here for GroupId. A successful change also clears
					// the cached Group.
					if(value == null || value.Length == 0) 
						entity.GroupId = null;
					else 
						entity.GroupId = new System.Guid(value);
				}
			}
				
			public System.String UserId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.UserId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Same null-or-parse rule, here for UserId. A successful change also clears
					// the cached User.
					if(value == null || value.Length == 0) 
						entity.UserId = null;
					else 
						entity.UserId = new System.Guid(value);
				}
			}
				
			public System.String Type
			{
				get
				{
					System.String data = entity.Type;
					// The getter maps a null Type to the empty string. Reading empty text does not
					// tell a null column apart from an empty string.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Empty text is stored as null, not as an empty string. So str.Type = ""
					// followed by Type yields null.
					if(value == null || value.Length == 0) 
						entity.Type = null;
					else 
						entity.Type = System.Convert.ToString(value);
				}
			}
				
			public System.String AllowDocView
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowDocView;
					// Convert.ToString on a bool yields "True" or "False", and a null flag yields
					// the empty string.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToBoolean accepts "true" or "false" in any letter case, with
					// surrounding white space allowed. Other text such as "1" or "yes" throws
					// FormatException. For example, "False" stores false, and "" stores null.
					if(value == null || value.Length == 0) 
						entity.AllowDocView = null;
					else 
						entity.AllowDocView = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowDocSearch
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowDocSearch;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// All the flag wrappers below use this same rule: empty or null text gives
					// null, and other text must parse as a boolean.
					if(value == null || value.Length == 0) 
						entity.AllowDocSearch = null;
					else 
						entity.AllowDocSearch = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowDocBrowse
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowDocBrowse;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowDocBrowse = null;
					else 
						entity.AllowDocBrowse = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowDocAdd
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowDocAdd;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowDocAdd = null;
					else 
						entity.AllowDocAdd = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowDocEdit
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowDocEdit;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowDocEdit = null;
					else 
						entity.AllowDocEdit = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowDocMetaEdit
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowDocMetaEdit;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowDocMetaEdit = null;
					else 
						entity.AllowDocMetaEdit = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowDocDelete
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowDocDelete;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowDocDelete = null;
					else 
						entity.AllowDocDelete = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowApprovalProcessAssign
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowApprovalProcessAssign;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowApprovalProcessAssign = null;
					else 
						entity.AllowApprovalProcessAssign = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowWorkQueueAssign
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowWorkQueueAssign;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowWorkQueueAssign = null;
					else 
						entity.AllowWorkQueueAssign = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowRetentionOverride
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowRetentionOverride;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowRetentionOverride = null;
					else 
						entity.AllowRetentionOverride = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowDocTypeAdmin
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowDocTypeAdmin;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowDocTypeAdmin = null;
					else 
						entity.AllowDocTypeAdmin = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowApprovalProcessAdmin
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowApprovalProcessAdmin;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowApprovalProcessAdmin = null;
					else 
						entity.AllowApprovalProcessAdmin = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowWorkQueueAdmin
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowWorkQueueAdmin;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowWorkQueueAdmin = null;
					else 
						entity.AllowWorkQueueAdmin = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowDocShare
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowDocShare;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowDocShare = null;
					else 
						entity.AllowDocShare = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowDocViewInApprovalQueue
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowDocViewInApprovalQueue;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowDocViewInApprovalQueue = null;
					else 
						entity.AllowDocViewInApprovalQueue = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowAnnotationWrite
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowAnnotationWrite;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowAnnotationWrite = null;
					else 
						entity.AllowAnnotationWrite = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowAnnotationPrint
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowAnnotationPrint;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowAnnotationPrint = null;
					else 
						entity.AllowAnnotationPrint = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowDocDownload
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowDocDownload;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowDocDownload = null;
					else 
						entity.AllowDocDownload = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowApprovalProcessReview
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowApprovalProcessReview;
					// A round trip through the wrapper keeps the value: true is read as "True",
					// and writing "True" back stores true. Since the value is unchanged, the base
					// setter's result decides whether any notification fires.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowApprovalProcessReview = null;
					else 
						entity.AllowApprovalProcessReview = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowDocEditInApprovalQueue
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowDocEditInApprovalQueue;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowDocEditInApprovalQueue = null;
					else 
						entity.AllowDocEditInApprovalQueue = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowFieldEditInApprovalQueue
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowFieldEditInApprovalQueue;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// As with the other flags, assigning through the wrapper calls the typed
					// property setter. PropertyChanged is raised under the column name whenever
					// SetSystemBoolean returns true.
					if(value == null || value.Length == 0) 
						entity.AllowFieldEditInApprovalQueue = null;
					else 
						entity.AllowFieldEditInApprovalQueue = System.Convert.ToBoolean(value);
				}
			}
			

			/// <summary>
			/// The owning entity, fixed at construction. Every property in this wrapper reads and
			/// writes through it.
			/// </summary>
			private esDocTypePermissionS entity;
		}
	}
}
