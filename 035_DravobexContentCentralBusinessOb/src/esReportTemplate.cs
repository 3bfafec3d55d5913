/*
 * Maps one ReportTemplate row: a Guid key, text settings such as name, type and output file
 * fields, and two nullable flags. LoadByPrimaryKey reads the row either through a dynamic query
 * from the derived class's GetDynamicQuery override or through the configured stored procedure.
 * Typed properties read and write the shared Row. The lazily created str view converts the same
 * columns to and from text. SetProperty routes each name/value pair to str, to a typed property,
 * or straight to the row, depending on metadata and the value's runtime type.
 */
using System;
using System.ComponentModel;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract EntitySpaces entity holding one ReportTemplate row. Loads that find more than one row
	/// throw in OnQueryLoaded, so an instance never carries more than one record.
	/// </summary>
	[Serializable]
	public abstract class esReportTemplate : EntitySpaces.Core.esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		public class ColumnNames : ReportTemplateMetadata.ColumnNames { }

		/// <summary>
		/// Derived classes must override this to return a query. The dynamic load path calls Where
		/// on the result without checking for null.
		/// </summary>
		protected virtual esReportTemplateQuery GetDynamicQuery()
		{
			return null;
		}

		public esReportTemplate()
		{
		}
		
		public esReportTemplate(System.Data.DataRow row) : base(row)
		{
		}
	
		/// <summary>
		/// Loads an entity by primary key. If the key does not exist the entity stays empty and
		/// RowCount is 0; otherwise RowCount is 1.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			// Only DynamicSQL picks the query path. Every other access type falls through to the
			// stored procedure.
			if (base.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Lets a single call choose the access path no matter how the connection is configured.
		/// </summary>
		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			// Expects the derived override to return a query already set up for this entity. The
			// result goes to Where and Load without a null check.
			esReportTemplateQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			// Returns the query's own Load result. When the query was set up through InitQuery,
			// that result comes from OnQueryLoaded.
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			// The parameter name "Id" must match the parameter the stored procedure in
			// es.spLoadByPrimaryKey expects.
			parms.Add("Id", id);
			return base.Load(EntitySpaces.Interfaces.esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			// The null check skips the call when nothing has subscribed.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	
		public override void SetProperties(System.Collections.IDictionary values)
		{
			// Every key must be a string, or the foreach cast throws. Values are applied in
			// dictionary order, so if one throws partway, the earlier ones stay set.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// Creates a row first, so a new entity can take values and Row.Table below is never
			// reached with a null Row.
			if (this.Row == null) this.AddNew();

			EntitySpaces.Interfaces.esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
				
			// Only names known to the metadata take the typed route. Other names are tried against
			// the row's table columns.
			if (col != null)
			{
				// Null and string values go through str, which parses the text. For example,
				// "true" for Enabled stores true, and "" for Name stores null. A metadata name
				// missing from this switch is ignored.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "Name": this.str.Name = (string)value; break;
						case "Description": this.str.Description = (string)value; break;
						case "Type": this.str.Type = (string)value; break;
						case "Enabled": this.str.Enabled = (string)value; break;
						case "OutputFilename": this.str.OutputFilename = (string)value; break;
						case "OutputFileType": this.str.OutputFileType = (string)value; break;
						case "FileOutputMode": this.str.FileOutputMode = (string)value; break;
						case "CreateSegmentHeaders": this.str.CreateSegmentHeaders = (string)value; break;
						case "LastFileName": this.str.LastFileName = (string)value; break;
					}
				}
				else
				{
					// Non-string values are stored only when their runtime type is exactly Guid or
					// Boolean for the matching column. For example, an int 1 for Enabled, or any
					// non-string for Name, is silently ignored.
					switch (name)
					{
						case "Id":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
							break;
						case "Enabled":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.Enabled = (System.Nullable<bool>)value;
							break;
						case "CreateSegmentHeaders":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.CreateSegmentHeaders = (System.Nullable<bool>)value;
							break;
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Columns present in the table but not in the metadata are written raw. No
				// PropertyChanged is raised for them.
				this.Row[name] = value;
			}
			else
			{
				throw new System.Exception("SetProperty Error: '" + name + "' not found");
			}				
		}

		/// <summary>
		/// Each typed property reads and writes the row column of the same name. Its setter raises
		/// PropertyChanged only when the base Set call returns true.
		/// </summary>
		virtual public System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid("Id");	
			}
			
			set
			{
				if(base.SetSystemGuid("Id", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Id"));
				}
			}
		}		

		virtual public string Name
		{
			get
			{
				return base.GetSystemString("Name");	
			}
			
			set
			{
				if(base.SetSystemString("Name", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Name"));
				}
			}
		}		

		virtual public string Description
		{
			get
			{
				return base.GetSystemString("Description");	
			}
			
			set
			{
				if(base.SetSystemString("Description", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Description"));
				}
			}
		}		

		virtual public string Type
		{
			get
			{
				return base.GetSystemString("Type");	
			}
			
			set
			{
				if(base.SetSystemString("Type", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Type"));
				}
			}
		}		

		/// <summary>
		/// Nullable, so the flag can be null as well as true or false. CreateSegmentHeaders is the
		/// same.
		/// </summary>
		virtual public System.Nullable<bool> Enabled
		{
			get
			{
				return base.GetSystemBoolean("Enabled");	
			}
			
			set
			{
				if(base.SetSystemBoolean("Enabled", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Enabled"));
				}
			}
		}		

		virtual public string OutputFilename
		{
			get
			{
				return base.GetSystemString("OutputFilename");	
			}
			
			set
			{
				if(base.SetSystemString("OutputFilename", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("OutputFilename"));
				}
			}
		}		

		virtual public string OutputFileType
		{
			get
			{
				return base.GetSystemString("OutputFileType");	
			}
			
			set
			{
				if(base.SetSystemString("OutputFileType", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("OutputFileType"));
				}
			}
		}		

		virtual public string FileOutputMode
		{
			get
			{
				return base.GetSystemString("FileOutputMode");	
			}
			
			set
			{
				if(base.SetSystemString("FileOutputMode", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FileOutputMode"));
				}
			}
		}		

		virtual public System.Nullable<bool> CreateSegmentHeaders
		{
			get
			{
				return base.GetSystemBoolean("CreateSegmentHeaders");	
			}
			
			set
			{
				if(base.SetSystemBoolean("CreateSegmentHeaders", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CreateSegmentHeaders"));
				}
			}
		}		

		virtual public string LastFileName
		{
			get
			{
				return base.GetSystemString("LastFileName");	
			}
			
			set
			{
				if(base.SetSystemString("LastFileName", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("LastFileName"));
				}
			}
		}		


		/// <summary>
		/// Hidden from designers and property grids so the helper does not show up as a property of
		/// the entity.
		/// </summary>
		[Browsable(false)]
		public esReportTemplate.esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					// Created on first use and reused afterwards. Each esStrings wraps this one
					// entity.
					esstrings = new esReportTemplate.esStrings(this);
				}

				return esstrings;
			}
		}
		
		/// <summary>
		/// Not serialized. After deserialization the field is null, and the str getter builds a
		/// fresh view.
		/// </summary>
		[System.NonSerialized]
		private esReportTemplate.esStrings esstrings = null;
	
		/// <summary>
		/// Routes loaded rows through OnQueryLoaded and makes the query run on this entity's
		/// connection.
		/// </summary>
		protected void InitQuery(esReportTemplateQuery query)
		{
            query.OnLoadDelegate = new EntitySpaces.Interfaces.esDynamicQuery.QueryLoadedDelegate(OnQueryLoaded);
            // Runs the query on this entity's connection, so both stay on the same connection
            // settings.
            query.es.Connection = ((EntitySpaces.Core.IEntity)this).Connection;
            
		}


		/// <summary>
		/// The debugger steps over this method instead of stopping inside it.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(System.Data.DataTable table)
		{
			// PopulateEntity runs before the row check. If the table held two rows, the data has
			// already been passed to the entity when the exception is thrown.
			bool val = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new System.Exception("esReportTemplate can only hold one record of data");
			}

			return val;
		}
	
		
		/// <summary>
		/// String view of the entity. Getters return an empty string for null. Setters treat null
		/// or "" as null and parse any other text, throwing when the text is not valid for the
		/// column type.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esReportTemplate entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					// Convert.ToString on a Guid gives the standard hyphenated 32-digit form,
					// which the setter's Guid constructor can parse back.
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						// new Guid(string) throws FormatException on malformed text, so a bad
						// value never reaches the entity.
						entity.Id = new System.Nullable<System.Guid>(new System.Guid(value));
					}
					else
					{
						entity.Id = null;
					}
				}
			}
			
			public System.String Name
			{
				get
				{
					System.String data = entity.Name;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						// Any non-empty text is stored unchanged, including whitespace only: "  "
						// stays two spaces.
						entity.Name = System.Convert.ToString(value);
					}
					else
					{
						// Null and "" both become null, so the getter above returns "" in either
						// case.
						entity.Name = null;
					}
				}
			}
			
			public System.String Description
			{
				get
				{
					System.String data = entity.Description;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						entity.Description = System.Convert.ToString(value);
					}
					else
					{
						entity.Description = null;
					}
				}
			}
			
			public System.String Type
			{
				get
				{
					System.String data = entity.Type;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						entity.Type = System.Convert.ToString(value);
					}
					else
					{
						entity.Type = null;
					}
				}
			}
			
			public System.String Enabled
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.Enabled;
					// Convert.ToString of a bool gives "True" or "False".
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						// Convert.ToBoolean accepts "true" or "false" in any letter case and
						// throws FormatException for text such as "1" or "yes".
						entity.Enabled = new System.Nullable<System.Boolean>(System.Convert.ToBoolean(value));
					}
					else
					{
						entity.Enabled = null;
					}
				}
			}
			
			public System.String OutputFilename
			{
				get
				{
					System.String data = entity.OutputFilename;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						entity.OutputFilename = System.Convert.ToString(value);
					}
					else
					{
						entity.OutputFilename = null;
					}
				}
			}
			
			public System.String OutputFileType
			{
				get
				{
					System.String data = entity.OutputFileType;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						entity.OutputFileType = System.Convert.ToString(value);
					}
					else
					{
						entity.OutputFileType = null;
					}
				}
			}
			
			public System.String FileOutputMode
			{
				get
				{
					System.String data = entity.FileOutputMode;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						entity.FileOutputMode = System.Convert.ToString(value);
					}
					else
					{
						entity.FileOutputMode = null;
					}
				}
			}
			
			public System.String CreateSegmentHeaders
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.CreateSegmentHeaders;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						// Same parsing as Enabled: only true or false text is accepted, and
						// anything else throws.
						entity.CreateSegmentHeaders = new System.Nullable<System.Boolean>(System.Convert.ToBoolean(value));
					}
					else
					{
						entity.CreateSegmentHeaders = null;
					}
				}
			}
			
			public System.String LastFileName
			{
				get
				{
					System.String data = entity.LastFileName;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						entity.LastFileName = System.Convert.ToString(value);
					}
					else
					{
						entity.LastFileName = null;
					}
				}
			}
			

			/// <summary>
			/// The only field. Every getter and setter reads or writes through this entity, so the
			/// view holds no data of its own.
			/// </summary>
			private esReportTemplate entity;
		}
	}
}
