/*
 * Holds the columns of a single log entry record and reads and writes them through the base
 * entity's typed get and set helpers. Each typed property raises PropertyChanged only when the
 * helper reports that the value was stored. Loading by key goes down one of two paths, picked by
 * SQL access type: a dynamic query that filters on Id, or a stored procedure that takes Id as a
 * parameter. SetProperty and SetProperties take values by column name: strings and nulls are
 * parsed through the nested esStrings view, and other values are assigned only when their runtime
 * type matches the column exactly. OnQueryLoaded fills the entity from a loaded table and rejects
 * any result with more than one row.
 */
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.ComponentModel;

using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    abstract public class esLogEntry : esEntity, INotifyPropertyChanged
    {
        /// <summary>
        /// Returns no query in this class. LoadByPrimaryKeyDynamic calls Where on whatever this
        /// returns, so dynamic loading depends on an override that supplies a query. InitQuery is
        /// what connects such a query's load callback and connection to this entity.
        /// </summary>
        protected virtual esLogEntryQuery GetDynamicQuery()
        {
            return null;
        }

        public esLogEntry()
        {
        }

        /// <summary>
        /// Wraps an existing DataRow through the base constructor instead of loading anything, so
        /// the entity starts out holding that row's values.
        /// </summary>
        public esLogEntry(DataRow row)
            : base(row)
        {
        }

        /// <summary>
        /// Picks the path from the connection's configured access type. DynamicSQL uses the
        /// filtered query; every other access type falls through to the stored procedure. The bool
        /// from that path is returned unchanged.
        /// </summary>
        public virtual bool LoadByPrimaryKey(Guid id)
        {
            if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
                return this.LoadByPrimaryKeyDynamic(id);
            else
                return this.LoadByPrimaryKeyStoredProcedure(id);
        }

        /// <summary>
        /// Same branching as the overload above, but the caller's sqlAccessType replaces the
        /// connection setting. This lets a single call use the other path without changing the
        /// connection.
        /// </summary>
        public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, Guid id)
        {
            if (sqlAccessType == esSqlAccessType.DynamicSQL)
                return this.LoadByPrimaryKeyDynamic(id);
            else
                return this.LoadByPrimaryKeyStoredProcedure(id);
        }

        /// <summary>
        /// The result comes from query.Load. When the query was prepared with InitQuery, loading
        /// calls back into OnQueryLoaded, which fills this entity and returns whether any data was
        /// found.
        /// </summary>
        private bool LoadByPrimaryKeyDynamic(Guid id)
        {
            esLogEntryQuery query = this.GetDynamicQuery();
            // Adds a single condition, Id equal to the given Guid. The query side builds this
            // comparison from the esQueryItem that its Id property returns.
            query.Where(query.Id == id);
            return query.Load();
        }

        private bool LoadByPrimaryKeyStoredProcedure(Guid id)
        {
            esParameters parms = new esParameters();
            // The parameter name "Id" has to match the parameter that the procedure named by
            // es.spLoadByPrimaryKey expects.
            parms.Add("Id", id);
            return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached. The typed property
        /// setters below raise the event inline instead of calling this helper.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Applies the entries one at a time through SetProperty. Every key must be a string, or
        /// the foreach cast throws. An entry that throws stops the loop, and the assignments made
        /// before it stay in place.
        /// </summary>
        public override void SetProperties(IDictionary values)
        {
            foreach (string propertyName in values.Keys)
                this.SetProperty(propertyName, values[propertyName]);
        }

        public override void SetProperty(string name, object value)
        {
            // A new row is added when none exists, so that a property can be set on a fresh entity
            // before it has been loaded.
            if (this.Row == null) this.AddNew();

            // The name is matched against property names in the metadata, not against raw column
            // names. Names that have no metadata entry are handled by the fallback further down.
            esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
            if (col != null)
            {
                // A null or a string goes through the string view, which parses it into the
                // column's type. For example, SetProperty("QCardId", "42") reaches str.QCardId,
                // which converts it to the Int32 42. SetProperty("QCardId", null) leaves QCardId
                // null. A name that has metadata but no case in the switch is ignored without an
                // error.
                if (value == null || value.GetType().ToString() == "System.String")
                {
                    // Use the strongly typed property
                    switch (name)
                    {
                        // A malformed string in any parsing case throws from the esStrings setter.
                        // For example, Id needs Guid text, CreatedUtc needs a parsable date, and
                        // QCardId needs an integer.
                        case "Id":	this.str.Id = (string)value; break;
                        case "CreatedUtc":	this.str.CreatedUtc = (string)value; break;
                        case "UserId":	this.str.UserId = (string)value; break;
                        case "DomainUserName":	this.str.DomainUserName = (string)value; break;
                        case "IPAddress":	this.str.IPAddress = (string)value; break;
                        case "Action":	this.str.Action = (string)value; break;
                        case "DocumentPath":	this.str.DocumentPath = (string)value; break;
                        case "LoginStatus":	this.str.LoginStatus = (string)value; break;
                        case "LoginUserAgent":	this.str.LoginUserAgent = (string)value; break;
                        case "SearchCatalogs":	this.str.SearchCatalogs = (string)value; break;
                        case "SearchString":	this.str.SearchString = (string)value; break;
                        case "EmailRcpt":	this.str.EmailRcpt = (string)value; break;
                        case "EmailSubj":	this.str.EmailSubj = (string)value; break;
                        case "EmailBody":	this.str.EmailBody = (string)value; break;
                        case "QCardId":	this.str.QCardId = (string)value; break;
                        case "CodingTime":	this.str.CodingTime = (string)value; break;
                        case "Details":	this.str.Details = (string)value; break;
                    }
                }
                else
                {
                    // Non-string values are assigned only when their runtime type name matches the
                    // column exactly. For example, a long 42 passed for QCardId is not
                    // System.Int32, so it is dropped without an error. Non-string values for the
                    // string columns reach the default case and are dropped too.
                    switch (name)
                    {
                        case "Id":
                            if (value == null || value.GetType().ToString() == "System.Guid")
                                this.Id = (System.Guid?)value;
                            break;

                        case "CreatedUtc":
                            if (value == null || value.GetType().ToString() == "System.DateTime")
                                this.CreatedUtc = (System.DateTime?)value;
                            break;

                        case "UserId":
                            if (value == null || value.GetType().ToString() == "System.Guid")
                                this.UserId = (System.Guid?)value;
                            break;

                        case "QCardId":	
                            // Exact type matching means a boxed short or long for QCardId is not
                            // widened. The value has to be a boxed Int32.
                            if (value == null || value.GetType().ToString() == "System.Int32")
                                this.QCardId = (System.Int32?)value;
                            break;
                        
                        default:
                            break;
                    }
                }
            }
            else if (this.Row.Table.Columns.Contains(name))
            {
                // Writes the raw value straight into the DataRow. This skips the typed setters, so
                // no PropertyChanged is raised and the value's type is not checked here.
                this.Row[name] = value;
            }
            else
            {
                // Reached when the name matches neither a metadata property nor a table column.
                throw new Exception("SetProperty Error: '" + name + "' not found");
            }
        }

        /// <summary>
        /// Maps to Log_Entry.Id
        /// </summary>
        virtual public System.Guid? Id
        {
            get
            {
                return this.GetSystemGuid("Id");
            }

            set
            {
                // SetSystemGuid returns whether the value was stored. Listeners are notified only
                // on true, and the same pattern repeats in every property below.
                if (this.SetSystemGuid("Id", value))
                    if ( this.PropertyChanged != null )
                        this.PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs("Id"));
            }
        }

        /// <summary>
        /// Maps to Log_Entry.CreatedUtc
        /// </summary>
        virtual public System.DateTime? CreatedUtc
        {
            get
            {
                return this.GetSystemDateTime("CreatedUtc");
            }

            set
            {
                // Stores the value as given. Any UTC handling is up to the caller; this setter
                // does nothing to enforce it.
                if (this.SetSystemDateTime("CreatedUtc", value))
                    if ( this.PropertyChanged != null )
                        this.PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs("CreatedUtc"));
            }
        }

        /// <summary>
        /// Maps to Log_Entry.UserId
        /// </summary>
        virtual public System.Guid? UserId
        {
            get
            {
                return this.GetSystemGuid("UserId");
            }

            set
            {
                if (this.SetSystemGuid("UserId", value))
                    if ( this.PropertyChanged != null )
                        this.PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs("UserId"));
            }
        }

        /// <summary>
        /// Maps to Log_Entry.DomainUserName
        /// </summary>
        virtual public System.String DomainUserName
        {
            get
            {
                return this.GetSystemString("DomainUserName");
            }

            set
            {
                if (this.SetSystemString("DomainUserName", value))
                    if ( this.PropertyChanged != null )
                        this.PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs("DomainUserName"));
            }
        }

        /// <summary>
        /// Maps to Log_Entry.IPAddress
        /// </summary>
        virtual public System.String IPAddress
        {
            get
            {
                return this.GetSystemString("IPAddress");
            }

            set
            {
                if (this.SetSystemString("IPAddress", value))
                    if ( this.PropertyChanged != null )
                        this.PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs("IPAddress"));
            }
        }

        /// <summary>
        /// Maps to Log_Entry.Action
        /// </summary>
        virtual public System.String Action
        {
            get
            {
                return this.GetSystemString("Action");
            }

            set
            {
                if (this.SetSystemString("Action", value))
                    if ( this.PropertyChanged != null )
                        this.PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs("Action"));
            }
        }

        /// <summary>
        /// Maps to Log_Entry.DocumentPath
        /// </summary>
        virtual public System.String DocumentPath
        {
            get
            {
                return this.GetSystemString("DocumentPath");
            }

            set
            {
                if (this.SetSystemString("DocumentPath", value))
                    if ( this.PropertyChanged != null )
                        this.PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs("DocumentPath"));
            }
        }

        /// <summary>
        /// Maps to Log_Entry.LoginStatus
        /// </summary>
        virtual public System.String LoginStatus
        {
            get
            {
                return this.GetSystemString("LoginStatus");
            }

            set
            {
                if (this.SetSystemString("LoginStatus", value))
                    if ( this.PropertyChanged != null )
                        this.PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs("LoginStatus"));
            }
        }

        /// <summary>
        /// Maps to Log_Entry.LoginUserAgent
        /// </summary>
        virtual public System.String LoginUserAgent
        {
            get
            {
                return this.GetSystemString("LoginUserAgent");
            }

            set
            {
                if (this.SetSystemString("LoginUserAgent", value))
                    if ( this.PropertyChanged != null )
                        this.PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs("LoginUserAgent"));
            }
        }

        /// <summary>
        /// Maps to Log_Entry.SearchCatalogs
        /// </summary>
        virtual public System.String SearchCatalogs
        {
            get
            {
                return this.GetSystemString("SearchCatalogs");
            }

            set
            {
                if (this.SetSystemString("SearchCatalogs", value))
                    if ( this.PropertyChanged != null )
                        this.PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs("SearchCatalogs"));
            }
        }

        /// <summary>
        /// Maps to Log_Entry.SearchString
        /// </summary>
        virtual public System.String SearchString
        {
            get
            {
                return this.GetSystemString("SearchString");
            }

            set
            {
                if (this.SetSystemString("SearchString", value))
                    if ( this.PropertyChanged != null )
                        this.PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs("SearchString"));
            }
        }

        /// <summary>
        /// Maps to Log_Entry.EmailRcpt
        /// </summary>
        virtual public System.String EmailRcpt
        {
            get
            {
                return this.GetSystemString("EmailRcpt");
            }

            set
            {
                if (this.SetSystemString("EmailRcpt", value))
                    if ( this.PropertyChanged != null )
                        this.PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs("EmailRcpt"));
            }
        }

        /// <summary>
        /// Maps to Log_Entry.EmailSubj
        /// </summary>
        virtual public System.String EmailSubj
        {
            get
            {
                return this.GetSystemString("EmailSubj");
            }

            set
            {
                if (this.SetSystemString("EmailSubj", value))
                    if ( this.PropertyChanged != null )
                        this.PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs("EmailSubj"));
            }
        }

        /// <summary>
        /// Maps to Log_Entry.EmailBody
        /// </summary>
        virtual public System.String EmailBody
        {
            get
            {
                return this.GetSystemString("EmailBody");
            }

            set
            {
                if (this.SetSystemString("EmailBody", value))
                    if ( this.PropertyChanged != null )
                        this.PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs("EmailBody"));
            }
        }

        /// <summary>
        /// Maps to Log_Entry.QCardId
        /// </summary>
        virtual public System.Int32? QCardId
        {
            get
            {
                return this.GetSystemInt32("QCardId");
            }

            set
            {
                // QCardId is the only Int32 column, so SetSystemInt32 is used here. Its string
                // form in esStrings goes through Convert.ToInt32.
                if (this.SetSystemInt32("QCardId", value))
                    if ( this.PropertyChanged != null )
                        this.PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs("QCardId"));
            }
        }

        /// <summary>
        /// Maps to Log_Entry.CodingTime
        /// </summary>
        virtual public System.String CodingTime
        {
            get
            {
                return this.GetSystemString("CodingTime");
            }

            set
            {
                if (this.SetSystemString("CodingTime", value))
                    if ( this.PropertyChanged != null )
                        this.PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs("CodingTime"));
            }
        }

        /// <summary>
        /// Maps to Log_Entry.Details
        /// </summary>
        virtual public System.String Details
        {
            get
            {
                return this.GetSystemString("Details");
            }

            set
            {
                // Details is the last typed property, and its setter follows the same
                // change-then-notify pattern as the others.
                if (this.SetSystemString("Details", value))
                    if ( this.PropertyChanged != null )
                        this.PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs("Details"));
            }
        }


        #region String Properties

        /// <summary>
        /// Created on first access and reused afterwards. Browsable(false) hides this helper from
        /// designer property grids so that it does not show up as a column.
        /// </summary>
        [Browsable(false)]
        public esStrings str
        {
            get
            {
                // After deserialization the field is null, because it is marked NonSerialized, so
                // a fresh view over this entity is built here.
                if (this.esstrings == null)
                    this.esstrings = new esStrings(this);

                return this.esstrings;
            }
        }

        /// <summary>
        /// Must be applied to any query meant to load this entity. It routes the query's loaded
        /// table into OnQueryLoaded and gives the query this entity's connection.
        /// </summary>
        protected void InitQuery(esLogEntryQuery query)
        {
            query.OnLoadDelegate = new esDynamicQuery.QueryLoadedDelegate(this.OnQueryLoaded);
            query.es.Connection = ((IEntity)this).Connection;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected bool OnQueryLoaded(DataTable table)
        {
            // The entity is filled from the table first. The row check below runs only after
            // population.
            bool dataFound = this.PopulateEntity(table);

            // A result with more than one row throws, even though the rows have already been put
            // into the entity. A single-row or empty result returns normally.
            if (this.RowCount > 1)
            {
                throw new Exception("esLogEntry can only hold one record of data");
            }

            return dataFound;
        }

        /// <summary>
        /// A string view over the entity. Each getter returns an empty string for null and
        /// otherwise formats the value with Convert.ToString; dates and numbers use the current
        /// culture. Each setter maps null or empty input to null and otherwise parses the text into
        /// the column's type.
        /// </summary>
        [Serializable]
        sealed public class esStrings
        {
            public esStrings(esLogEntry entity)
            {
                this.entity = entity;
            }
            
            public System.String Id
            {
                get
                {
                    System.Guid? data = entity.Id;
                    // For example, a Guid value comes back in its default hyphenated text form,
                    // and a null Id comes back as an empty string.
                    return data == null ? System.String.Empty : System.Convert.ToString(data);
                }
            
                set
                {
                    // new Guid(value) throws FormatException when the text is not a valid Guid.
                    if(value == null || value.Length == 0) 
                        entity.Id = null;
                    else
                        entity.Id = new System.Guid(value);
                }
            }
        		
            public System.String CreatedUtc
            {
                get
                {
                    System.DateTime? data = entity.CreatedUtc;
                    // Convert.ToString formats a DateTime in the current culture. Parsing it back
                    // on a machine with another culture may give a different date or fail.
                    return data == null ? System.String.Empty : System.Convert.ToString(data);
                }
            
                set
                {
                    if(value == null || value.Length == 0) 
                        entity.CreatedUtc = null;
                    else
                        entity.CreatedUtc = Convert.ToDateTime(value);
                }
            }
            		
            public System.String UserId
            {
                get
                {
                    System.Guid? data = entity.UserId;
                    return data == null ? System.String.Empty : System.Convert.ToString(data);
                }
            
                set
                {
                    if(value == null || value.Length == 0) 
                        entity.UserId = null;
                    else
                        entity.UserId = new System.Guid(value);
                }
            }
            		
            public System.String DomainUserName
            {
                get
                {
                    System.String data = entity.DomainUserName;
                    return data == null ? System.String.Empty : System.Convert.ToString(data);
                }
            
                set
                {
                    // An empty string is stored as null, so writing "" and reading it back gives
                    // "" from the getter while the column itself holds null.
                    if(value == null || value.Length == 0) 
                        entity.DomainUserName = null;
                    else
                        entity.DomainUserName = Convert.ToString(value);
                }
            }
            		
            public System.String IPAddress
            {
                get
                {
                    System.String data = entity.IPAddress;
                    return data == null ? System.String.Empty : System.Convert.ToString(data);
                }
            
                set
                {
                    if(value == null || value.Length == 0) 
                        entity.IPAddress = null;
                    else
                        entity.IPAddress = Convert.ToString(value);
                }
            }
            		
            public System.String Action
            {
                get
                {
                    System.String data = entity.Action;
                    return data == null ? System.String.Empty : System.Convert.ToString(data);
                }
            
                set
                {
                    if(value == null || value.Length == 0) 
                        entity.Action = null;
                    else
                        entity.Action = Convert.ToString(value);
                }
            }
            		
            public System.String DocumentPath
            {
                get
                {
                    System.String data = entity.DocumentPath;
                    return data == null ? System.String.Empty : System.Convert.ToString(data);
                }
            
                set
                {
                    if(value == null || value.Length == 0) 
                        entity.DocumentPath = null;
                    else
                        entity.DocumentPath = Convert.ToString(value);
                }
            }
            		
            public System.String LoginStatus
            {
                get
                {
                    System.String data = entity.LoginStatus;
                    return data == null ? System.String.Empty : System.Convert.ToString(data);
                }
            
                set
                {
                    if(value == null || value.Length == 0) 
                        entity.LoginStatus = null;
                    else
                        entity.LoginStatus = Convert.ToString(value);
                }
            }
            		
            public System.String LoginUserAgent
            {
                get
                {
                    System.String data = entity.LoginUserAgent;
                    return data == null ? System.String.Empty : System.Convert.ToString(data);
                }
            
                set
                {
                    if(value == null || value.Length == 0) 
                        entity.LoginUserAgent = null;
                    else
                        entity.LoginUserAgent = Convert.ToString(value);
                }
            }
            		
            public System.String SearchCatalogs
            {
                get
                {
                    System.String data = entity.SearchCatalogs;
                    return data == null ? System.String.Empty : System.Convert.ToString(data);
                }
            
                set
                {
                    if(value == null || value.Length == 0) 
                        entity.SearchCatalogs = null;
                    else
                        entity.SearchCatalogs = Convert.ToString(value);
                }
            }
            		
            public System.String SearchString
            {
                get
                {
                    System.String data = entity.SearchString;
                    return data == null ? System.String.Empty : System.Convert.ToString(data);
                }
            
                set
                {
                    if(value == null || value.Length == 0) 
                        entity.SearchString = null;
                    else
                        entity.SearchString = Convert.ToString(value);
                }
            }
            		
            public System.String EmailRcpt
            {
                get
                {
                    System.String data = entity.EmailRcpt;
                    return data == null ? System.String.Empty : System.Convert.ToString(data);
                }
            
                set
                {
                    if(value == null || value.Length == 0) 
                        entity.EmailRcpt = null;
                    else
                        entity.EmailRcpt = Convert.ToString(value);
                }
            }
            		
            public System.String EmailSubj
            {
                get
                {
                    System.String data = entity.EmailSubj;
                    return data == null ? System.String.Empty : System.Convert.ToString(data);
                }
            
                set
                {
                    if(value == null || value.Length == 0) 
                        entity.EmailSubj = null;
                    else
                        entity.EmailSubj = Convert.ToString(value);
                }
            }
            		
            public System.String EmailBody
            {
                get
                {
                    System.String data = entity.EmailBody;
                    return data == null ? System.String.Empty : System.Convert.ToString(data);
                }
            
                set
                {
                    if(value == null || value.Length == 0) 
                        entity.EmailBody = null;
                    else
                        entity.EmailBody = Convert.ToString(value);
                }
            }
            		
            public System.String QCardId
            {
                get
                {
                    System.Int32? data = entity.QCardId;
                    return data == null ? System.String.Empty : System.Convert.ToString(data);
                }
            
                set
                {
                    // Convert.ToInt32 throws FormatException for non-numeric text and
                    // OverflowException outside the Int32 range, for example "3000000000".
                    if(value == null || value.Length == 0) 
                        entity.QCardId = null;
                    else
                        entity.QCardId = Convert.ToInt32(value);
                }
            }
            		
            public System.String CodingTime
            {
                get
                {
                    System.String data = entity.CodingTime;
                    return data == null ? System.String.Empty : System.Convert.ToString(data);
                }
            
                set
                {
                    // CodingTime is kept as text, so any value is accepted unchanged except empty,
                    // which becomes null.
                    if(value == null || value.Length == 0) 
                        entity.CodingTime = null;
                    else
                        entity.CodingTime = Convert.ToString(value);
                }
            }
            		
            public System.String Details
            {
                get
                {
                    System.String data = entity.Details;
                    return data == null ? System.String.Empty : System.Convert.ToString(data);
                }
            
                set
                {
                    if(value == null || value.Length == 0) 
                        entity.Details = null;
                    else
                        entity.Details = Convert.ToString(value);
                }
            }
            
            /// <summary>
            /// The entity this view reads from and writes to, fixed when the view is constructed.
            /// </summary>
            private esLogEntry entity;
        }
        #endregion
        
        /// <summary>
        /// Excluded from serialization; the str property recreates the view when it is needed.
        /// </summary>
        [NonSerialized]
        private esStrings esstrings;
    }
}
