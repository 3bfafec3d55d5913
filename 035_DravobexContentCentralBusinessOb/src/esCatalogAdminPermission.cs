/*
 * Maps one row of the CatalogAdminPermission table onto an EntitySpaces entity with a nullable
 * Guid key and twenty-one nullable Boolean permission flags. A load by key runs either as a
 * dynamic query or as a stored procedure call with a single Id parameter. A dynamic query is wired
 * to this entity through InitQuery, so that its result fills the entity through OnQueryLoaded.
 * Typed properties read and write the row through the esEntity helpers, and they raise
 * PropertyChanged only when the helper reports true. The nested esStrings view exposes the same
 * columns as text, turning null or empty into null and parsing anything else. SetProperty sends
 * null or string input through that view and typed input straight to the typed properties, so both
 * paths end in the same typed setters.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Being abstract, it is used through a subclass. The dynamic load path needs GetDynamicQuery
	/// to return a query, and OnQueryLoaded rejects any load that leaves more than one row in the
	/// entity.
	/// </summary>
	[Serializable]
	public abstract class esCatalogAdminPermission : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here, and LoadByPrimaryKeyDynamic calls Where on the result at once, so the
		/// dynamic path works only when an override returns a query. Passing that query through
		/// InitQuery is what makes its Load fill this entity.
		/// </summary>
		protected virtual esCatalogAdminPermissionQuery GetDynamicQuery()
		{
			return null;
		}
		
		/// <summary>
		/// Creates an entity with no row. SetProperty adds one through AddNew on first use, so
		/// name-based setting works right after this constructor.
		/// </summary>
		public esCatalogAdminPermission() 
		{
		}
		
		/// <summary>
		/// Wraps an existing DataRow through the base constructor, so reads come from that row
		/// without a load.
		/// </summary>
		public esCatalogAdminPermission(DataRow row) : base(row) 
		{
		}
		
		/// <summary>
		/// Picks the load path from the connection's configured access type. DynamicSQL builds a
		/// query, and every other access type falls back to the stored procedure. The result is
		/// whatever the chosen path returns.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id) 
		{
			if(es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}
		
		/// <summary>
		/// Same routing as the overload above, but the caller chooses the access type for this one
		/// call and the connection setting is not consulted.
		/// </summary>
		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
		{
			if(sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esCatalogAdminPermissionQuery query = this.GetDynamicQuery();
			// Filters on the key column alone, so at most one row is expected. If more come back,
			// OnQueryLoaded throws.
			query.Where(query.Id == id);
			// The query's Load reaches this entity through the OnLoadDelegate that InitQuery sets,
			// and its bool is passed straight back to the caller.
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The key goes in under the parameter name "Id", the only parameter this load sends.
			parms.Add("Id",id);
		
			// The procedure name comes from es.spLoadByPrimaryKey rather than from this class, and
			// the base entity runs the load and fills itself.
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		
        #region INotifyPropertyChanged Members

		/// <summary>
		/// Raises the <see cref="INotifyPropertyChanged.PropertyChanged"/> event.
		/// </summary>
		/// <param name="propertyName">The name of the property that has changed.</param>
		protected void OnPropertyChanged(string propertyName)
		{
            // Raises the event only when at least one handler is attached. With no subscribers the
            // call does nothing.
            if (this.PropertyChanged != null)
            {
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion

		/// <summary>
		/// Applies each entry through SetProperty in the order the dictionary enumerates its keys.
		/// The foreach casts every key to string, so a non-string key throws InvalidCastException.
		/// An unknown name stops the loop with SetProperty's exception, and entries set before it
		/// stay applied.
		/// </summary>
		override public void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);				
			}
		}

		/// <summary>
		/// Sets the property or column with the specified name to the specified value.
		/// </summary>
		/// <param name="name">The name of the Column.</param>
		/// <param name="value">The value of the Column.</param>
		override public void SetProperty(string name, object value)
		{
			// A fresh entity has no row yet, so one is created before any lookup or assignment
			// touches this.Row.
			if (this.Row == null) this.AddNew();

			// Looks the name up in the entity's column metadata. Names found here go to the two
			// switches, and the rest fall through to the raw DataTable check below.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Compares type names as strings. Null and string input both take the text path,
				// so null always reaches an esStrings setter, which stores null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					switch (name)
					{
						// The text goes to the Guid constructor inside esStrings, so malformed Id
						// text throws FormatException from here.
						case "Id": this.str.Id = (string)value; break;
						// Each flag's text goes through esStrings, which clears the flag for null
						// or "" and parses other text as a Boolean. Unparsable text therefore
						// throws, whereas a wrongly typed value in the branch below is silently
						// ignored.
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
					}
				}
				else
				{
					// Only non-null, non-string values reach this switch, so the null half of each
					// type test below never holds. A value whose type is not exactly the column's
					// type, such as an int 1 for a Boolean flag, matches no branch and leaves the
					// property unchanged without error.
					switch (name)
					{
						case "Id":
							// Only a boxed Guid passes this test. A Guid? that has a value boxes
							// as a plain Guid, so it passes too.
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						case "AllowDocView":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocView = (System.Boolean?)value;
							break;
						case "AllowDocSearch":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocSearch = (System.Boolean?)value;
							break;
						case "AllowDocBrowse":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocBrowse = (System.Boolean?)value;
							break;
						case "AllowDocAdd":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocAdd = (System.Boolean?)value;
							break;
						case "AllowDocEdit":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocEdit = (System.Boolean?)value;
							break;
						case "AllowDocMetaEdit":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocMetaEdit = (System.Boolean?)value;
							break;
						case "AllowDocDelete":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocDelete = (System.Boolean?)value;
							break;
						case "AllowApprovalProcessAssign":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowApprovalProcessAssign = (System.Boolean?)value;
							break;
						case "AllowWorkQueueAssign":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowWorkQueueAssign = (System.Boolean?)value;
							break;
						case "AllowRetentionOverride":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowRetentionOverride = (System.Boolean?)value;
							break;
						case "AllowDocTypeAdmin":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocTypeAdmin = (System.Boolean?)value;
							break;
						case "AllowApprovalProcessAdmin":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowApprovalProcessAdmin = (System.Boolean?)value;
							break;
						case "AllowWorkQueueAdmin":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowWorkQueueAdmin = (System.Boolean?)value;
							break;
						case "AllowDocShare":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocShare = (System.Boolean?)value;
							break;
						case "AllowDocViewInApprovalQueue":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocViewInApprovalQueue = (System.Boolean?)value;
							break;
						case "AllowAnnotationWrite":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowAnnotationWrite = (System.Boolean?)value;
							break;
						case "AllowAnnotationPrint":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowAnnotationPrint = (System.Boolean?)value;
							break;
						case "AllowDocDownload":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocDownload = (System.Boolean?)value;
							break;
						case "AllowApprovalProcessReview":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowApprovalProcessReview = (System.Boolean?)value;
							break;
						case "AllowDocEditInApprovalQueue":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocEditInApprovalQueue = (System.Boolean?)value;
							break;
						case "AllowFieldEditInApprovalQueue":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowFieldEditInApprovalQueue = (System.Boolean?)value;
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// The column exists in the row's table but not in the metadata. The value is
				// stored raw, with no type test and no PropertyChanged event.
				this.Row[name] = value;
			}
			else
			{
				// Names unknown to both the metadata and the table throw, so a misspelled key
				// fails instead of being dropped.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		
		/// <summary>
		/// Maps to CatalogAdminPermission.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid("Id");
			}
			
			set
			{
				// The event fires only when SetSystemGuid returns true, so a call the helper
				// answers with false raises nothing. Every flag property below follows the same
				// rule, using SetSystemBoolean.
				if(base.SetSystemGuid("Id", value))
					this.OnPropertyChanged("Id");
			}
		}		
		
		/// <summary>
		/// Maps to CatalogAdminPermission.AllowDocView
		/// </summary>
		virtual public System.Boolean? AllowDocView
		{
			get
			{
				return base.GetSystemBoolean("AllowDocView");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocView", value))
					this.OnPropertyChanged("AllowDocView");
			}
		}		
		
		/// <summary>
		/// Maps to CatalogAdminPermission.AllowDocSearch
		/// </summary>
		virtual public System.Boolean? AllowDocSearch
		{
			get
			{
				return base.GetSystemBoolean("AllowDocSearch");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocSearch", value))
					this.OnPropertyChanged("AllowDocSearch");
			}
		}		
		
		/// <summary>
		/// Maps to CatalogAdminPermission.AllowDocBrowse
		/// </summary>
		virtual public System.Boolean? AllowDocBrowse
		{
			get
			{
				return base.GetSystemBoolean("AllowDocBrowse");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocBrowse", value))
					this.OnPropertyChanged("AllowDocBrowse");
			}
		}		
		
		/// <summary>
		/// Maps to CatalogAdminPermission.AllowDocAdd
		/// </summary>
		virtual public System.Boolean? AllowDocAdd
		{
			get
			{
				return base.GetSystemBoolean("AllowDocAdd");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocAdd", value))
					this.OnPropertyChanged("AllowDocAdd");
			}
		}		
		
		/// <summary>
		/// Maps to CatalogAdminPermission.AllowDocEdit
		/// </summary>
		virtual public System.Boolean? AllowDocEdit
		{
			get
			{
				return base.GetSystemBoolean("AllowDocEdit");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocEdit", value))
					this.OnPropertyChanged("AllowDocEdit");
			}
		}		
		
		/// <summary>
		/// Maps to CatalogAdminPermission.AllowDocMetaEdit
		/// </summary>
		virtual public System.Boolean? AllowDocMetaEdit
		{
			get
			{
				return base.GetSystemBoolean("AllowDocMetaEdit");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocMetaEdit", value))
					this.OnPropertyChanged("AllowDocMetaEdit");
			}
		}		
		
		/// <summary>
		/// Maps to CatalogAdminPermission.AllowDocDelete
		/// </summary>
		virtual public System.Boolean? AllowDocDelete
		{
			get
			{
				return base.GetSystemBoolean("AllowDocDelete");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocDelete", value))
					this.OnPropertyChanged("AllowDocDelete");
			}
		}		
		
		/// <summary>
		/// Maps to CatalogAdminPermission.AllowApprovalProcessAssign
		/// </summary>
		virtual public System.Boolean? AllowApprovalProcessAssign
		{
			get
			{
				return base.GetSystemBoolean("AllowApprovalProcessAssign");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowApprovalProcessAssign", value))
					this.OnPropertyChanged("AllowApprovalProcessAssign");
			}
		}		
		
		/// <summary>
		/// Maps to CatalogAdminPermission.AllowWorkQueueAssign
		/// </summary>
		virtual public System.Boolean? AllowWorkQueueAssign
		{
			get
			{
				return base.GetSystemBoolean("AllowWorkQueueAssign");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowWorkQueueAssign", value))
					this.OnPropertyChanged("AllowWorkQueueAssign");
			}
		}		
		
		/// <summary>
		/// Maps to CatalogAdminPermission.AllowRetentionOverride
		/// </summary>
		virtual public System.Boolean? AllowRetentionOverride
		{
			get
			{
				return base.GetSystemBoolean("AllowRetentionOverride");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowRetentionOverride", value))
					this.OnPropertyChanged("AllowRetentionOverride");
			}
		}		
		
		/// <summary>
		/// Maps to CatalogAdminPermission.AllowDocTypeAdmin
		/// </summary>
		virtual public System.Boolean? AllowDocTypeAdmin
		{
			get
			{
				return base.GetSystemBoolean("AllowDocTypeAdmin");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocTypeAdmin", value))
					this.OnPropertyChanged("AllowDocTypeAdmin");
			}
		}		
		
		/// <summary>
		/// Maps to CatalogAdminPermission.AllowApprovalProcessAdmin
		/// </summary>
		virtual public System.Boolean? AllowApprovalProcessAdmin
		{
			get
			{
				return base.GetSystemBoolean("AllowApprovalProcessAdmin");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowApprovalProcessAdmin", value))
					this.OnPropertyChanged("AllowApprovalProcessAdmin");
			}
		}		
		
		/// <summary>
		/// Maps to CatalogAdminPermission.AllowWorkQueueAdmin
		/// </summary>
		virtual public System.Boolean? AllowWorkQueueAdmin
		{
			get
			{
				return base.GetSystemBoolean("AllowWorkQueueAdmin");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowWorkQueueAdmin", value))
					this.OnPropertyChanged("AllowWorkQueueAdmin");
			}
		}		
		
		/// <summary>
		/// Maps to CatalogAdminPermission.AllowDocShare
		/// </summary>
		virtual public System.Boolean? AllowDocShare
		{
			get
			{
				return base.GetSystemBoolean("AllowDocShare");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocShare", value))
					this.OnPropertyChanged("AllowDocShare");
			}
		}		
		
		/// <summary>
		/// Maps to CatalogAdminPermission.AllowDocViewInApprovalQueue
		/// </summary>
		virtual public System.Boolean? AllowDocViewInApprovalQueue
		{
			get
			{
				return base.GetSystemBoolean("AllowDocViewInApprovalQueue");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocViewInApprovalQueue", value))
					this.OnPropertyChanged("AllowDocViewInApprovalQueue");
			}
		}		
		
		/// <summary>
		/// Maps to CatalogAdminPermission.AllowAnnotationWrite
		/// </summary>
		virtual public System.Boolean? AllowAnnotationWrite
		{
			get
			{
				return base.GetSystemBoolean("AllowAnnotationWrite");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowAnnotationWrite", value))
					this.OnPropertyChanged("AllowAnnotationWrite");
			}
		}		
		
		/// <summary>
		/// Maps to CatalogAdminPermission.AllowAnnotationPrint
		/// </summary>
		virtual public System.Boolean? AllowAnnotationPrint
		{
			get
			{
				return base.GetSystemBoolean("AllowAnnotationPrint");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowAnnotationPrint", value))
					this.OnPropertyChanged("AllowAnnotationPrint");
			}
		}		
		
		/// <summary>
		/// Maps to CatalogAdminPermission.AllowDocDownload
		/// </summary>
		virtual public System.Boolean? AllowDocDownload
		{
			get
			{
				return base.GetSystemBoolean("AllowDocDownload");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocDownload", value))
					this.OnPropertyChanged("AllowDocDownload");
			}
		}		
		
		/// <summary>
		/// Maps to CatalogAdminPermission.AllowApprovalProcessReview
		/// </summary>
		virtual public System.Boolean? AllowApprovalProcessReview
		{
			get
			{
				return base.GetSystemBoolean("AllowApprovalProcessReview");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowApprovalProcessReview", value))
					this.OnPropertyChanged("AllowApprovalProcessReview");
			}
		}		
		
		/// <summary>
		/// Maps to CatalogAdminPermission.AllowDocEditInApprovalQueue
		/// </summary>
		virtual public System.Boolean? AllowDocEditInApprovalQueue
		{
			get
			{
				return base.GetSystemBoolean("AllowDocEditInApprovalQueue");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocEditInApprovalQueue", value))
					this.OnPropertyChanged("AllowDocEditInApprovalQueue");
			}
		}		
		
		/// <summary>
		/// Maps to CatalogAdminPermission.AllowFieldEditInApprovalQueue
		/// </summary>
		virtual public System.Boolean? AllowFieldEditInApprovalQueue
		{
			get
			{
				return base.GetSystemBoolean("AllowFieldEditInApprovalQueue");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowFieldEditInApprovalQueue", value))
					this.OnPropertyChanged("AllowFieldEditInApprovalQueue");
			}
		}		
		

		/// <summary>
		/// Browsable(false) keeps this text view out of designer property grids, where it would
		/// otherwise appear beside the typed columns.
		/// </summary>
		[BrowsableAttribute( false )]
		public esStrings str
		{
			get
			{
				// Created lazily on first access. The backing field is NonSerialized, so after
				// deserialization it is null again and this check rebuilds it around the current
				// entity.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				return esstrings;
			}
		}
		

		/// <summary>
		/// Connects a query to this entity. The query's loaded table is handed to OnQueryLoaded,
		/// and the query runs on this entity's connection.
		/// </summary>
		protected void InitQuery(esCatalogAdminPermissionQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Fills the entity from the table before the row count is checked. A multi-row result
			// is therefore already in the entity when the exception below is thrown.
			bool dataFound = this.PopulateEntity(table);

			// For example, a query matching two rows leaves RowCount at 2 and throws, while zero
			// or one row passes.
			if (this.RowCount > 1)
			{
				throw new Exception("esCatalogAdminPermission can only hold one record of data");
			}
			
            // Returns PopulateEntity's answer unchanged. Only the row count can turn a load into
            // an exception here.
            return dataFound;
		}
		
		/// <summary>
		/// Excluded from serialization. The str getter recreates it on demand.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;
		
		/// <summary>
		/// Holds no values of its own. Each property converts to and from the entity's typed
		/// property of the same name.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			/// <summary>
			/// Bound to one owner for its whole lifetime. The str getter passes that owner in.
			/// </summary>
			public esStrings(esCatalogAdminPermission entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get	
				{
					System.Guid? data = entity.Id;
					// Null becomes String.Empty. A value becomes the Guid's default text form, 32
					// hex digits in hyphenated groups, which the setter below parses back.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set	
				{
					// Null and empty text both clear the Id. Other text goes to the Guid
					// constructor, which throws FormatException when the text is not a valid Guid.
					if(value == null || value.Length == 0) 
						entity.Id = null;
					else
						entity.Id = new System.Guid(value);
				}
			}
				
			public System.String AllowDocView
			{
				get	
				{
					System.Boolean? data = entity.AllowDocView;
					// Yields "True" or "False" for a value and String.Empty for null. An empty
					// string from this view therefore always means the column holds no value.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set	
				{
					// Null or "" clears the flag. Other text goes to Convert.ToBoolean, which
					// accepts "true" or "false" in any letter case and throws FormatException for
					// text such as "yes" or "1". The getter's "True" parses back to true, so
					// values round-trip.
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
					System.Boolean? data = entity.AllowDocSearch;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set	
				{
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
					System.Boolean? data = entity.AllowDocBrowse;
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
					System.Boolean? data = entity.AllowDocAdd;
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
					System.Boolean? data = entity.AllowDocEdit;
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
					System.Boolean? data = entity.AllowDocMetaEdit;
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
					System.Boolean? data = entity.AllowDocDelete;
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
					System.Boolean? data = entity.AllowApprovalProcessAssign;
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
					System.Boolean? data = entity.AllowWorkQueueAssign;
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
					System.Boolean? data = entity.AllowRetentionOverride;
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
					System.Boolean? data = entity.AllowDocTypeAdmin;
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
					System.Boolean? data = entity.AllowApprovalProcessAdmin;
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
					System.Boolean? data = entity.AllowWorkQueueAdmin;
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
					System.Boolean? data = entity.AllowDocShare;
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
					System.Boolean? data = entity.AllowDocViewInApprovalQueue;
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
					System.Boolean? data = entity.AllowAnnotationWrite;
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
					System.Boolean? data = entity.AllowAnnotationPrint;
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
					System.Boolean? data = entity.AllowDocDownload;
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
					System.Boolean? data = entity.AllowApprovalProcessReview;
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
					System.Boolean? data = entity.AllowDocEditInApprovalQueue;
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
					System.Boolean? data = entity.AllowFieldEditInApprovalQueue;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set	
				{
					// Like every flag setter in this view, it writes through the entity's typed
					// property. Text input therefore gets the same PropertyChanged behaviour as
					// typed input.
					if(value == null || value.Length == 0) 
						entity.AllowFieldEditInApprovalQueue = null;
					else
						entity.AllowFieldEditInApprovalQueue = System.Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// The owning entity. Every getter and setter in this class reads and writes only
			/// through its typed properties.
			/// </summary>
			private esCatalogAdminPermission entity;
		}
		
	}
}
