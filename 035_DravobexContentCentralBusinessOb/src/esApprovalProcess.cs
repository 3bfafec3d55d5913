/*
 * Wraps one approval-process record stored in an EntitySpaces row and exposes each column as a
 * nullable typed property. Each getter and setter goes through an esEntity base helper, and a
 * setter raises PropertyChanged only when that helper returns true. The esStrings view, reached
 * through str, converts every column to and from text, and SetProperty uses it for string or null
 * input. For other input, SetProperty assigns typed values directly or falls back to a raw row
 * write. Setting a foreign-key id clears the matching cached related object. Loading by primary
 * key uses either a subclass-supplied query or a stored procedure, and OnQueryLoaded rejects
 * results with more than one row.
 */
using System;
using System.Collections;
using System.Data;
using System.ComponentModel;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract, so a concrete subclass must supply the query object through GetDynamicQuery. The
	/// class holds at most one row of data, a limit that OnQueryLoaded enforces. It pairs each
	/// column with a notifying typed property here and a text counterpart in esStrings, and both
	/// reach the same row.
	/// </summary>
	[Serializable]
	abstract public class esApprovalProcess : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Inherits every column-name constant from ApprovalProcessMetadata.ColumnNames, so callers
		/// can reach them through this type. It adds no members of its own.
		/// </summary>
		public class ColumnNames : ApprovalProcessMetadata.ColumnNames { }
		/// <summary>
		/// Cached related objects, one field for each foreign-key column that has one. Each field
		/// is set back to null by the setter of its own id column when the base setter returns
		/// true. CLSCompliant(false) is needed because these members are visible to derived types
		/// in other assemblies and their names begin with an underscore, which CLS naming rules
		/// reject.
		/// </summary>
		[CLSCompliant(false)]
		protected internal DocType _UpToDocTypeByDocTypeId;
		[CLSCompliant(false)]
		protected internal MessageTemplate _UpToMessageTemplateByCustomDeadlineMessageTemplateId;
		[CLSCompliant(false)]
		protected internal MessageTemplate _UpToMessageTemplateByCustomArrivalMessageTemplateId;
		[CLSCompliant(false)]
		protected internal MessageTemplate _UpToMessageTemplateByDeadlineMessageTemplateId;
		[CLSCompliant(false)]
		protected internal WorkflowAction _UpToWorkflowActionByDeadlineWorkflowActionId;
		[CLSCompliant(false)]
		protected internal WorkflowAction _UpToWorkflowActionByAutoStartWorkflowActionId;
		[CLSCompliant(false)]
		protected internal WorkflowRule _UpToWorkflowRuleByAutoStartWorkflowRuleId;
		[CLSCompliant(false)]
		protected internal WorkflowRule _UpToWorkflowRuleByDeadlineWorkflowRuleId;
		[CLSCompliant(false)]
		protected internal WorkflowTrigger _UpToWorkflowTriggerByDeadlineWorkflowTriggerId;
		[CLSCompliant(false)]
		protected internal WorkflowTrigger _UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId;
		[CLSCompliant(false)]
		protected internal WorkflowTrigger _UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId;
	
		#region Dynamic v2.0 (added: 4/14/2015) 
			/// <summary>
			/// Marked NonSerialized, so this is null after deserialization. The str getter
			/// recreates it on first use, which keeps the wrapper out of the serialized state
			/// without losing it.
			/// </summary>
			[NonSerialized]
			private esApprovalProcess.esStrings esstrings;
		#endregion
		
		/// <summary>
		/// Called by methods that require a query object like LoadByPrimaryKeyDynamic().
		/// Derived classes override this to return a query object; the base returns null.
		/// </summary>
		protected virtual esApprovalProcessQuery GetDynamicQuery()
		{
			// The dynamic load path calls Where on the returned value with no null check.
			// LoadByPrimaryKey with DynamicSQL therefore works only in a subclass that overrides
			// this method to return a query.
			return null;
		}
	
		/// <summary>
		/// Creates the entity without a row. SetProperty covers the case where Row is still null by
		/// calling AddNew before it writes anything.
		/// </summary>
		public esApprovalProcess()
		{
		}
	
		/// <summary>
		/// Wraps an existing DataRow by handing it to esEntity, so the typed properties below read
		/// and write that row.
		/// </summary>
		public esApprovalProcess(DataRow row)
			: base(row)
		{
		}
			
		/// <summary>
		/// Loads an entity by primary key. Chooses Dynamic vs. Stored Procedure by
		/// examining the SqlAccessType setting of the entity's connection.
		/// </summary>
		/// <param name="id"></param>
		/// <returns>true if succeeded</returns>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			// The access type comes from this entity's connection through es.Connection.
			// DynamicSQL takes the query path; every other value takes the stored-procedure path.
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);				
		}
	
		/// <summary>
		/// Loads an entity by primary key.
		/// </summary>
		/// <param name="sqlAccessType">An override of the connection's sqlAccessType.</param>
		/// <param name="id"></param>
		/// <returns>true if succeeded</returns>		
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			// Same dispatch as the overload above, but driven by the caller's argument, so the
			// connection's own SqlAccessType is not consulted. Any value other than DynamicSQL
			// selects the stored procedure.
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);	
		}
		
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			// Gets the query object from the subclass. See GetDynamicQuery for why an override is
			// required on this path.
			esApprovalProcessQuery query = this.GetDynamicQuery();
			// query.Id == id uses the query column's overloaded operator to build a filter
			// expression rather than to compare values in memory. The Guid thereby becomes part of
			// the generated WHERE condition.
			query.Where(query.Id == id);
			// Returns the query's Load result, which both public overloads pass straight back to
			// their callers as the success flag.
			return query.Load();
		}
			
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			// Collects the single primary-key argument for the stored procedure call.
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			// The key "Id" has to match the name the stored procedure expects for its primary-key
			// parameter.
			parms.Add("Id",id);
	
			// Runs the procedure named by es.spLoadByPrimaryKey and loads the result into this
			// entity through esEntity.Load, passing the single Id parameter.
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
	
		#region INotifyPropertyChanged Members
		
		/// <summary>
		/// Raised through OnPropertyChanged from the property setters, and only after the base
		/// setter has returned true.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		protected void OnPropertyChanged(string propertyName)
		{
			// Guards the case where nobody has subscribed; invoking a null delegate would throw
			// NullReferenceException.
			if(PropertyChanged != null)
			{
				// Handlers run synchronously on the calling thread with this entity as sender. A
				// foreign-key setter raises two events in a row: the navigation name first, then
				// the id name.
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		#endregion
		
	    /// <summary>
	    /// Applies each dictionary entry through SetProperty, in the dictionary's own enumeration
	    /// order.
	    /// </summary>
	    public override void SetProperties(IDictionary values)
	    {
	        // The foreach casts each key to string, so a non-string key throws
	        // InvalidCastException. An exception from any entry stops the loop, and entries
	        // already applied stay in place.
	        foreach (string propertyName in values.Keys)
	        {
	            this.SetProperty(propertyName, values[propertyName]);
	        }
	    }
	
		/// <summary>
		/// Sets one value by property name. String or null input is converted through esStrings,
		/// typed input of the matching runtime type is assigned directly, and a plain table column
		/// is written raw. Any other name throws.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			// Ensures a row exists before any column is written. For an entity built with the
			// parameterless constructor, this creates the row through AddNew.
			if (this.Row == null) this.AddNew();

			// Looks the name up among the mapped columns by property name. A name not found here
			// falls through to the raw row-column check further down.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string input both take the string route, detected by comparing the
				// runtime type's full name with "System.String". For example,
				// SetProperty("Priority", "7") goes to str.Priority, which parses 7 and assigns it
				// through the typed property. Null on any column ends as null, because each str
				// setter maps null text to a null value.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						// Routes through esStrings.Id, which parses the text with new Guid. Text
						// in no recognised Guid format throws FormatException out of SetProperty,
						// and an empty string stores null.
						case "Id": this.str.Id = (string)value; break;
						// DocTypeId text goes through the typed DocTypeId property, so a change
						// made this way still clears the cached DocType and raises both events.
						case "DocTypeId": this.str.DocTypeId = (string)value; break;
						// Parsed with Convert.ToBoolean, which accepts "True" or "False" in any
						// letter case with surrounding white space. Text such as "1" or "yes"
						// throws FormatException.
						case "Enabled": this.str.Enabled = (string)value; break;
						// String columns such as Name keep the text unchanged, except that an
						// empty string is stored as null rather than as an empty value.
						case "Name": this.str.Name = (string)value; break;
						// Parsed with Convert.ToInt32 under the current culture: "12" becomes 12,
						// "12.5" throws FormatException, and "2147483648" throws
						// OverflowException.
						case "Priority": this.str.Priority = (string)value; break;
						case "ApprovalRequirement": this.str.ApprovalRequirement = (string)value; break;
						case "RejectionRequirement": this.str.RejectionRequirement = (string)value; break;
						case "EnableDeadlines": this.str.EnableDeadlines = (string)value; break;
						case "DeadlineType": this.str.DeadlineType = (string)value; break;
						case "MembersHaveEqualDeadlines": this.str.MembersHaveEqualDeadlines = (string)value; break;
						case "DeadlineMessageType": this.str.DeadlineMessageType = (string)value; break;
						case "DeadlineMultiplier": this.str.DeadlineMultiplier = (string)value; break;
						case "DeadlineInterval": this.str.DeadlineInterval = (string)value; break;
						case "DeadlineIntervalInMinutes": this.str.DeadlineIntervalInMinutes = (string)value; break;
						case "ScheduleResetMultiplier": this.str.ScheduleResetMultiplier = (string)value; break;
						case "ScheduleResetInterval": this.str.ScheduleResetInterval = (string)value; break;
						case "DeadlineWorkflowTriggerId": this.str.DeadlineWorkflowTriggerId = (string)value; break;
						case "DeadlineWorkflowActionId": this.str.DeadlineWorkflowActionId = (string)value; break;
						case "DeadlineWorkflowRuleId": this.str.DeadlineWorkflowRuleId = (string)value; break;
						case "DeadlineMessageTemplateId": this.str.DeadlineMessageTemplateId = (string)value; break;
						case "AutoStartCaptureWorkflowTriggerId": this.str.AutoStartCaptureWorkflowTriggerId = (string)value; break;
						case "AutoStartWorkflowActionId": this.str.AutoStartWorkflowActionId = (string)value; break;
						case "AutoStartWorkflowRuleId": this.str.AutoStartWorkflowRuleId = (string)value; break;
						case "AllowFirstRejection": this.str.AllowFirstRejection = (string)value; break;
						case "DeadlineMessageMessageType": this.str.DeadlineMessageMessageType = (string)value; break;
						case "EnableArrivalMessaging": this.str.EnableArrivalMessaging = (string)value; break;
						case "EnableAutoStart": this.str.EnableAutoStart = (string)value; break;
						case "RemoveOnOtherAssignment": this.str.RemoveOnOtherAssignment = (string)value; break;
						case "AutoStartArrivalWorkflowTriggerId": this.str.AutoStartArrivalWorkflowTriggerId = (string)value; break;
						case "AllowCustomRejectToPositions": this.str.AllowCustomRejectToPositions = (string)value; break;
						case "StartPosition": this.str.StartPosition = (string)value; break;
						case "AllowMemberNameOverride": this.str.AllowMemberNameOverride = (string)value; break;
						case "RequireNote": this.str.RequireNote = (string)value; break;
						case "AllowFieldEditLimiter": this.str.AllowFieldEditLimiter = (string)value; break;
						case "LimitAllFieldEditing": this.str.LimitAllFieldEditing = (string)value; break;
						case "CombinePreviousAndCurrentNote": this.str.CombinePreviousAndCurrentNote = (string)value; break;
						case "UseCustomMessageTemplates": this.str.UseCustomMessageTemplates = (string)value; break;
						case "CustomDeadlineMessageTemplateId": this.str.CustomDeadlineMessageTemplateId = (string)value; break;
						case "CustomArrivalMessageTemplateId": this.str.CustomArrivalMessageTemplateId = (string)value; break;
						case "AttachDocumentToArrivalMessage": this.str.AttachDocumentToArrivalMessage = (string)value; break;
						case "IncludeApproveRejectLinksInArrivalMessage": this.str.IncludeApproveRejectLinksInArrivalMessage = (string)value; break;
						case "ApprovalSignatureDefinitionId": this.str.ApprovalSignatureDefinitionId = (string)value; break;
						case "ApprovalSignaturePacketTemplateId": this.str.ApprovalSignaturePacketTemplateId = (string)value; break;
						case "ApprovalSignatureDocTypeId": this.str.ApprovalSignatureDocTypeId = (string)value; break;
						// Each case casts with (string), which succeeds for both null and a string
						// because this branch admits only those two.
						case "ApprovalSignatureAuthorizedByUserId": this.str.ApprovalSignatureAuthorizedByUserId = (string)value; break;
					}
				}
				else
				{
					// A non-null, non-string value is assigned only when its runtime type name
					// exactly matches the column's type. A mismatched value is ignored without an
					// error, so a boxed long 5 sent for Priority changes nothing.
					switch (name)
					{
						// Only a boxed Guid is accepted for Id. The cast to Guid? unboxes it, and
						// the property setter then stores it through SetSystemGuid.
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						case "DocTypeId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeId = (System.Guid?)value;
							break;
						// Boolean columns accept only a boxed bool here. The text "true" never
						// reaches this point because string input took the branch above.
						case "Enabled":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.Enabled = (System.Boolean?)value;
							break;
						// Accepts only a boxed Int32, so values of other numeric types such as
						// short or decimal are skipped rather than converted.
						case "Priority":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.Priority = (System.Int32?)value;
							break;
						case "EnableDeadlines":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.EnableDeadlines = (System.Boolean?)value;
							break;
						case "MembersHaveEqualDeadlines":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.MembersHaveEqualDeadlines = (System.Boolean?)value;
							break;
						case "DeadlineMultiplier":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.DeadlineMultiplier = (System.Int32?)value;
							break;
						case "DeadlineIntervalInMinutes":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.DeadlineIntervalInMinutes = (System.Int32?)value;
							break;
						case "ScheduleResetMultiplier":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.ScheduleResetMultiplier = (System.Int32?)value;
							break;
						// Guid foreign-key cases assign through the typed property, so the
						// matching cache is cleared exactly as when the property is set directly.
						case "DeadlineWorkflowTriggerId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DeadlineWorkflowTriggerId = (System.Guid?)value;
							break;
						case "DeadlineWorkflowActionId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DeadlineWorkflowActionId = (System.Guid?)value;
							break;
						case "DeadlineWorkflowRuleId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DeadlineWorkflowRuleId = (System.Guid?)value;
							break;
						case "DeadlineMessageTemplateId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DeadlineMessageTemplateId = (System.Guid?)value;
							break;
						case "AutoStartCaptureWorkflowTriggerId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.AutoStartCaptureWorkflowTriggerId = (System.Guid?)value;
							break;
						case "AutoStartWorkflowActionId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.AutoStartWorkflowActionId = (System.Guid?)value;
							break;
						case "AutoStartWorkflowRuleId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.AutoStartWorkflowRuleId = (System.Guid?)value;
							break;
						case "AllowFirstRejection":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowFirstRejection = (System.Boolean?)value;
							break;
						case "EnableArrivalMessaging":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.EnableArrivalMessaging = (System.Boolean?)value;
							break;
						case "EnableAutoStart":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.EnableAutoStart = (System.Boolean?)value;
							break;
						case "RemoveOnOtherAssignment":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.RemoveOnOtherAssignment = (System.Boolean?)value;
							break;
						case "AutoStartArrivalWorkflowTriggerId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.AutoStartArrivalWorkflowTriggerId = (System.Guid?)value;
							break;
						case "AllowCustomRejectToPositions":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowCustomRejectToPositions = (System.Boolean?)value;
							break;
						// StartPosition follows the Int32 rule. This switch has no case for string
						// columns such as Name or DeadlineType, so a non-string value for them is
						// not assigned.
						case "StartPosition":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.StartPosition = (System.Int32?)value;
							break;
						case "AllowMemberNameOverride":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowMemberNameOverride = (System.Boolean?)value;
							break;
						case "RequireNote":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.RequireNote = (System.Boolean?)value;
							break;
						case "AllowFieldEditLimiter":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowFieldEditLimiter = (System.Boolean?)value;
							break;
						case "LimitAllFieldEditing":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.LimitAllFieldEditing = (System.Boolean?)value;
							break;
						case "CombinePreviousAndCurrentNote":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.CombinePreviousAndCurrentNote = (System.Boolean?)value;
							break;
						case "UseCustomMessageTemplates":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.UseCustomMessageTemplates = (System.Boolean?)value;
							break;
						case "CustomDeadlineMessageTemplateId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.CustomDeadlineMessageTemplateId = (System.Guid?)value;
							break;
						case "CustomArrivalMessageTemplateId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.CustomArrivalMessageTemplateId = (System.Guid?)value;
							break;
						case "AttachDocumentToArrivalMessage":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AttachDocumentToArrivalMessage = (System.Boolean?)value;
							break;
						case "IncludeApproveRejectLinksInArrivalMessage":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.IncludeApproveRejectLinksInArrivalMessage = (System.Boolean?)value;
							break;
						case "ApprovalSignatureDefinitionId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ApprovalSignatureDefinitionId = (System.Guid?)value;
							break;
						case "ApprovalSignaturePacketTemplateId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ApprovalSignaturePacketTemplateId = (System.Guid?)value;
							break;
						case "ApprovalSignatureDocTypeId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ApprovalSignatureDocTypeId = (System.Guid?)value;
							break;
						// Last typed case. Like the other ApprovalSignature ids, its property
						// setter raises only its own change event and has no cached object to
						// clear.
						case "ApprovalSignatureAuthorizedByUserId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ApprovalSignatureAuthorizedByUserId = (System.Guid?)value;
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Reached for names that are columns of the row's table but not mapped properties.
				// The value is written straight to the DataRow with no type conversion and no
				// PropertyChanged event.
				this.Row[name] = value;
			}
			else
			{
				// A name that matches neither a mapped property nor a table column ends here.
				// Callers of SetProperties learn about an unknown key through this exception.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.Id property.
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				// Reads the "Id" column through the base helper. The literal must match the column
				// name that the metadata uses.
				return base.GetSystemGuid("Id");
			}
			
			set
			{
				// The base setter's bool result gates the event, so PropertyChanged fires only
				// when SetSystemGuid returns true.
				if(base.SetSystemGuid("Id", value))
					OnPropertyChanged("Id");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.DocTypeId property.
		/// </summary>
		virtual public System.Guid? DocTypeId
		{
			get
			{
				return base.GetSystemGuid("DocTypeId");
			}
			
			set
			{
				// A true result clears _UpToDocTypeByDocTypeId, so the cached DocType cannot stay
				// paired with a different DocTypeId.
				if(base.SetSystemGuid("DocTypeId", value))
				{
					// The cache is cleared before either event is raised, so a handler that reads
					// this field already sees null.
					this._UpToDocTypeByDocTypeId = null;
					// Announces the navigation name as well as the id, so listeners watching the
					// related-object name are told it changed.
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
					OnPropertyChanged("DocTypeId");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.Enabled property.
		/// </summary>
		virtual public System.Boolean? Enabled
		{
			get
			{
				return base.GetSystemBoolean("Enabled");
			}
			
			set
			{
				if(base.SetSystemBoolean("Enabled", value))
					OnPropertyChanged("Enabled");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.Name property.
		/// </summary>
		virtual public System.String Name
		{
			get
			{
				// String columns have no nullable wrapper. The getter returns whatever the base
				// helper yields for the Name column.
				return base.GetSystemString("Name");
			}
			
			set
			{
				if(base.SetSystemString("Name", value))
					OnPropertyChanged("Name");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.Priority property.
		/// </summary>
		virtual public System.Int32? Priority
		{
			get
			{
				return base.GetSystemInt32("Priority");
			}
			
			set
			{
				// Null is a legal argument at this level because the property type is Int32?. It
				// goes through the same notification rule as any other value.
				if(base.SetSystemInt32("Priority", value))
					OnPropertyChanged("Priority");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.ApprovalRequirement property.
		/// </summary>
		virtual public System.String ApprovalRequirement
		{
			get
			{
				return base.GetSystemString("ApprovalRequirement");
			}
			
			set
			{
				if(base.SetSystemString("ApprovalRequirement", value))
					OnPropertyChanged("ApprovalRequirement");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.RejectionRequirement property.
		/// </summary>
		virtual public System.String RejectionRequirement
		{
			get
			{
				return base.GetSystemString("RejectionRequirement");
			}
			
			set
			{
				if(base.SetSystemString("RejectionRequirement", value))
					OnPropertyChanged("RejectionRequirement");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.EnableDeadlines property.
		/// </summary>
		virtual public System.Boolean? EnableDeadlines
		{
			get
			{
				return base.GetSystemBoolean("EnableDeadlines");
			}
			
			set
			{
				if(base.SetSystemBoolean("EnableDeadlines", value))
					OnPropertyChanged("EnableDeadlines");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.DeadlineType property.
		/// </summary>
		virtual public System.String DeadlineType
		{
			get
			{
				return base.GetSystemString("DeadlineType");
			}
			
			set
			{
				if(base.SetSystemString("DeadlineType", value))
					OnPropertyChanged("DeadlineType");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.MembersHaveEqualDeadlines property.
		/// </summary>
		virtual public System.Boolean? MembersHaveEqualDeadlines
		{
			get
			{
				return base.GetSystemBoolean("MembersHaveEqualDeadlines");
			}
			
			set
			{
				if(base.SetSystemBoolean("MembersHaveEqualDeadlines", value))
					OnPropertyChanged("MembersHaveEqualDeadlines");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.DeadlineMessageType property.
		/// </summary>
		virtual public System.String DeadlineMessageType
		{
			get
			{
				return base.GetSystemString("DeadlineMessageType");
			}
			
			set
			{
				if(base.SetSystemString("DeadlineMessageType", value))
					OnPropertyChanged("DeadlineMessageType");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.DeadlineMultiplier property.
		/// </summary>
		virtual public System.Int32? DeadlineMultiplier
		{
			get
			{
				return base.GetSystemInt32("DeadlineMultiplier");
			}
			
			set
			{
				if(base.SetSystemInt32("DeadlineMultiplier", value))
					OnPropertyChanged("DeadlineMultiplier");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.DeadlineInterval property.
		/// </summary>
		virtual public System.String DeadlineInterval
		{
			get
			{
				return base.GetSystemString("DeadlineInterval");
			}
			
			set
			{
				if(base.SetSystemString("DeadlineInterval", value))
					OnPropertyChanged("DeadlineInterval");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.DeadlineIntervalInMinutes property.
		/// </summary>
		virtual public System.Int32? DeadlineIntervalInMinutes
		{
			get
			{
				// Held as Int32?, while DeadlineInterval above is a separate string column.
				// Neither setter updates the other.
				return base.GetSystemInt32("DeadlineIntervalInMinutes");
			}
			
			set
			{
				if(base.SetSystemInt32("DeadlineIntervalInMinutes", value))
					OnPropertyChanged("DeadlineIntervalInMinutes");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.ScheduleResetMultiplier property.
		/// </summary>
		virtual public System.Int32? ScheduleResetMultiplier
		{
			get
			{
				// Stored as Int32?, separately from the string column ScheduleResetInterval.
				// Setting one leaves the other untouched.
				return base.GetSystemInt32("ScheduleResetMultiplier");
			}
			
			set
			{
				if(base.SetSystemInt32("ScheduleResetMultiplier", value))
					OnPropertyChanged("ScheduleResetMultiplier");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.ScheduleResetInterval property.
		/// </summary>
		virtual public System.String ScheduleResetInterval
		{
			get
			{
				return base.GetSystemString("ScheduleResetInterval");
			}
			
			set
			{
				if(base.SetSystemString("ScheduleResetInterval", value))
					OnPropertyChanged("ScheduleResetInterval");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.DeadlineWorkflowTriggerId property.
		/// </summary>
		virtual public System.Guid? DeadlineWorkflowTriggerId
		{
			get
			{
				return base.GetSystemGuid("DeadlineWorkflowTriggerId");
			}
			
			set
			{
				// Same pattern as DocTypeId: a true result clears the deadline trigger cache, then
				// raises the navigation name before the id name.
				if(base.SetSystemGuid("DeadlineWorkflowTriggerId", value))
				{
					this._UpToWorkflowTriggerByDeadlineWorkflowTriggerId = null;
					this.OnPropertyChanged("UpToWorkflowTriggerByDeadlineWorkflowTriggerId");
					OnPropertyChanged("DeadlineWorkflowTriggerId");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.DeadlineWorkflowActionId property.
		/// </summary>
		virtual public System.Guid? DeadlineWorkflowActionId
		{
			get
			{
				return base.GetSystemGuid("DeadlineWorkflowActionId");
			}
			
			set
			{
				if(base.SetSystemGuid("DeadlineWorkflowActionId", value))
				{
					// Clears only the deadline action cache. The auto-start action cache belongs
					// to AutoStartWorkflowActionId and is left alone.
					this._UpToWorkflowActionByDeadlineWorkflowActionId = null;
					this.OnPropertyChanged("UpToWorkflowActionByDeadlineWorkflowActionId");
					OnPropertyChanged("DeadlineWorkflowActionId");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.DeadlineWorkflowRuleId property.
		/// </summary>
		virtual public System.Guid? DeadlineWorkflowRuleId
		{
			get
			{
				return base.GetSystemGuid("DeadlineWorkflowRuleId");
			}
			
			set
			{
				if(base.SetSystemGuid("DeadlineWorkflowRuleId", value))
				{
					// Clears the deadline rule cache and leaves the auto-start rule cache alone.
					this._UpToWorkflowRuleByDeadlineWorkflowRuleId = null;
					this.OnPropertyChanged("UpToWorkflowRuleByDeadlineWorkflowRuleId");
					OnPropertyChanged("DeadlineWorkflowRuleId");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.DeadlineMessageTemplateId property.
		/// </summary>
		virtual public System.Guid? DeadlineMessageTemplateId
		{
			get
			{
				return base.GetSystemGuid("DeadlineMessageTemplateId");
			}
			
			set
			{
				if(base.SetSystemGuid("DeadlineMessageTemplateId", value))
				{
					// Clears only the deadline message template cache. The two custom template
					// caches have their own id setters.
					this._UpToMessageTemplateByDeadlineMessageTemplateId = null;
					this.OnPropertyChanged("UpToMessageTemplateByDeadlineMessageTemplateId");
					OnPropertyChanged("DeadlineMessageTemplateId");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.AutoStartCaptureWorkflowTriggerId property.
		/// </summary>
		virtual public System.Guid? AutoStartCaptureWorkflowTriggerId
		{
			get
			{
				return base.GetSystemGuid("AutoStartCaptureWorkflowTriggerId");
			}
			
			set
			{
				if(base.SetSystemGuid("AutoStartCaptureWorkflowTriggerId", value))
				{
					// Clears the capture trigger cache. The arrival trigger cache belongs to
					// AutoStartArrivalWorkflowTriggerId.
					this._UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId = null;
					this.OnPropertyChanged("UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId");
					OnPropertyChanged("AutoStartCaptureWorkflowTriggerId");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.AutoStartWorkflowActionId property.
		/// </summary>
		virtual public System.Guid? AutoStartWorkflowActionId
		{
			get
			{
				return base.GetSystemGuid("AutoStartWorkflowActionId");
			}
			
			set
			{
				if(base.SetSystemGuid("AutoStartWorkflowActionId", value))
				{
					// Clears only the auto-start action cache, mirroring the deadline action
					// setter above.
					this._UpToWorkflowActionByAutoStartWorkflowActionId = null;
					this.OnPropertyChanged("UpToWorkflowActionByAutoStartWorkflowActionId");
					OnPropertyChanged("AutoStartWorkflowActionId");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.AutoStartWorkflowRuleId property.
		/// </summary>
		virtual public System.Guid? AutoStartWorkflowRuleId
		{
			get
			{
				return base.GetSystemGuid("AutoStartWorkflowRuleId");
			}
			
			set
			{
				if(base.SetSystemGuid("AutoStartWorkflowRuleId", value))
				{
					// Clears only the auto-start rule cache, mirroring the deadline rule setter.
					this._UpToWorkflowRuleByAutoStartWorkflowRuleId = null;
					this.OnPropertyChanged("UpToWorkflowRuleByAutoStartWorkflowRuleId");
					OnPropertyChanged("AutoStartWorkflowRuleId");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.AllowFirstRejection property.
		/// </summary>
		virtual public System.Boolean? AllowFirstRejection
		{
			get
			{
				return base.GetSystemBoolean("AllowFirstRejection");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowFirstRejection", value))
					OnPropertyChanged("AllowFirstRejection");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.DeadlineMessageMessageType property.
		/// </summary>
		virtual public System.String DeadlineMessageMessageType
		{
			get
			{
				return base.GetSystemString("DeadlineMessageMessageType");
			}
			
			set
			{
				if(base.SetSystemString("DeadlineMessageMessageType", value))
					OnPropertyChanged("DeadlineMessageMessageType");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.EnableArrivalMessaging property.
		/// </summary>
		virtual public System.Boolean? EnableArrivalMessaging
		{
			get
			{
				return base.GetSystemBoolean("EnableArrivalMessaging");
			}
			
			set
			{
				if(base.SetSystemBoolean("EnableArrivalMessaging", value))
					OnPropertyChanged("EnableArrivalMessaging");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.EnableAutoStart property.
		/// </summary>
		virtual public System.Boolean? EnableAutoStart
		{
			get
			{
				return base.GetSystemBoolean("EnableAutoStart");
			}
			
			set
			{
				if(base.SetSystemBoolean("EnableAutoStart", value))
					OnPropertyChanged("EnableAutoStart");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.RemoveOnOtherAssignment property.
		/// </summary>
		virtual public System.Boolean? RemoveOnOtherAssignment
		{
			get
			{
				return base.GetSystemBoolean("RemoveOnOtherAssignment");
			}
			
			set
			{
				if(base.SetSystemBoolean("RemoveOnOtherAssignment", value))
					OnPropertyChanged("RemoveOnOtherAssignment");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.AutoStartArrivalWorkflowTriggerId property.
		/// </summary>
		virtual public System.Guid? AutoStartArrivalWorkflowTriggerId
		{
			get
			{
				return base.GetSystemGuid("AutoStartArrivalWorkflowTriggerId");
			}
			
			set
			{
				if(base.SetSystemGuid("AutoStartArrivalWorkflowTriggerId", value))
				{
					// Clears the arrival trigger cache and announces both names, with the
					// navigation name first.
					this._UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId = null;
					this.OnPropertyChanged("UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId");
					OnPropertyChanged("AutoStartArrivalWorkflowTriggerId");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.AllowCustomRejectToPositions property.
		/// </summary>
		virtual public System.Boolean? AllowCustomRejectToPositions
		{
			get
			{
				return base.GetSystemBoolean("AllowCustomRejectToPositions");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowCustomRejectToPositions", value))
					OnPropertyChanged("AllowCustomRejectToPositions");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.StartPosition property.
		/// </summary>
		virtual public System.Int32? StartPosition
		{
			get
			{
				return base.GetSystemInt32("StartPosition");
			}
			
			set
			{
				if(base.SetSystemInt32("StartPosition", value))
					OnPropertyChanged("StartPosition");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.AllowMemberNameOverride property.
		/// </summary>
		virtual public System.Boolean? AllowMemberNameOverride
		{
			get
			{
				return base.GetSystemBoolean("AllowMemberNameOverride");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowMemberNameOverride", value))
					OnPropertyChanged("AllowMemberNameOverride");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.RequireNote property.
		/// </summary>
		virtual public System.Boolean? RequireNote
		{
			get
			{
				return base.GetSystemBoolean("RequireNote");
			}
			
			set
			{
				if(base.SetSystemBoolean("RequireNote", value))
					OnPropertyChanged("RequireNote");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.AllowFieldEditLimiter property.
		/// </summary>
		virtual public System.Boolean? AllowFieldEditLimiter
		{
			get
			{
				return base.GetSystemBoolean("AllowFieldEditLimiter");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowFieldEditLimiter", value))
					OnPropertyChanged("AllowFieldEditLimiter");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.LimitAllFieldEditing property.
		/// </summary>
		virtual public System.Boolean? LimitAllFieldEditing
		{
			get
			{
				return base.GetSystemBoolean("LimitAllFieldEditing");
			}
			
			set
			{
				if(base.SetSystemBoolean("LimitAllFieldEditing", value))
					OnPropertyChanged("LimitAllFieldEditing");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.CombinePreviousAndCurrentNote property.
		/// </summary>
		virtual public System.Boolean? CombinePreviousAndCurrentNote
		{
			get
			{
				return base.GetSystemBoolean("CombinePreviousAndCurrentNote");
			}
			
			set
			{
				if(base.SetSystemBoolean("CombinePreviousAndCurrentNote", value))
					OnPropertyChanged("CombinePreviousAndCurrentNote");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.UseCustomMessageTemplates property.
		/// </summary>
		virtual public System.Boolean? UseCustomMessageTemplates
		{
			get
			{
				return base.GetSystemBoolean("UseCustomMessageTemplates");
			}
			
			set
			{
				if(base.SetSystemBoolean("UseCustomMessageTemplates", value))
					OnPropertyChanged("UseCustomMessageTemplates");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.CustomDeadlineMessageTemplateId property.
		/// </summary>
		virtual public System.Guid? CustomDeadlineMessageTemplateId
		{
			get
			{
				return base.GetSystemGuid("CustomDeadlineMessageTemplateId");
			}
			
			set
			{
				if(base.SetSystemGuid("CustomDeadlineMessageTemplateId", value))
				{
					// Clears the custom deadline template cache; the standard deadline template
					// cache is unaffected.
					this._UpToMessageTemplateByCustomDeadlineMessageTemplateId = null;
					this.OnPropertyChanged("UpToMessageTemplateByCustomDeadlineMessageTemplateId");
					OnPropertyChanged("CustomDeadlineMessageTemplateId");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.CustomArrivalMessageTemplateId property.
		/// </summary>
		virtual public System.Guid? CustomArrivalMessageTemplateId
		{
			get
			{
				return base.GetSystemGuid("CustomArrivalMessageTemplateId");
			}
			
			set
			{
				if(base.SetSystemGuid("CustomArrivalMessageTemplateId", value))
				{
					// Clears the custom arrival template cache only.
					this._UpToMessageTemplateByCustomArrivalMessageTemplateId = null;
					this.OnPropertyChanged("UpToMessageTemplateByCustomArrivalMessageTemplateId");
					OnPropertyChanged("CustomArrivalMessageTemplateId");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.AttachDocumentToArrivalMessage property.
		/// </summary>
		virtual public System.Boolean? AttachDocumentToArrivalMessage
		{
			get
			{
				return base.GetSystemBoolean("AttachDocumentToArrivalMessage");
			}
			
			set
			{
				if(base.SetSystemBoolean("AttachDocumentToArrivalMessage", value))
					OnPropertyChanged("AttachDocumentToArrivalMessage");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.IncludeApproveRejectLinksInArrivalMessage property.
		/// </summary>
		virtual public System.Boolean? IncludeApproveRejectLinksInArrivalMessage
		{
			get
			{
				return base.GetSystemBoolean("IncludeApproveRejectLinksInArrivalMessage");
			}
			
			set
			{
				if(base.SetSystemBoolean("IncludeApproveRejectLinksInArrivalMessage", value))
					OnPropertyChanged("IncludeApproveRejectLinksInArrivalMessage");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.ApprovalSignatureDefinitionId property.
		/// </summary>
		virtual public System.Guid? ApprovalSignatureDefinitionId
		{
			get
			{
				return base.GetSystemGuid("ApprovalSignatureDefinitionId");
			}
			
			set
			{
				// ApprovalSignatureDefinitionId has no cached related-object field, so only its
				// own name is announced.
				if(base.SetSystemGuid("ApprovalSignatureDefinitionId", value))
					OnPropertyChanged("ApprovalSignatureDefinitionId");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.ApprovalSignaturePacketTemplateId property.
		/// </summary>
		virtual public System.Guid? ApprovalSignaturePacketTemplateId
		{
			get
			{
				return base.GetSystemGuid("ApprovalSignaturePacketTemplateId");
			}
			
			set
			{
				// No cache field exists for this id either, so a true result raises a single
				// event.
				if(base.SetSystemGuid("ApprovalSignaturePacketTemplateId", value))
					OnPropertyChanged("ApprovalSignaturePacketTemplateId");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.ApprovalSignatureDocTypeId property.
		/// </summary>
		virtual public System.Guid? ApprovalSignatureDocTypeId
		{
			get
			{
				return base.GetSystemGuid("ApprovalSignatureDocTypeId");
			}
			
			set
			{
				// Although the name mentions a doc type, this setter does not touch
				// _UpToDocTypeByDocTypeId. That cache follows DocTypeId only.
				if(base.SetSystemGuid("ApprovalSignatureDocTypeId", value))
					OnPropertyChanged("ApprovalSignatureDocTypeId");
			}
		}
		
		/// <summary>
		/// Gets or sets the ApprovalProcess.ApprovalSignatureAuthorizedByUserId property.
		/// </summary>
		virtual public System.Guid? ApprovalSignatureAuthorizedByUserId
		{
			get
			{
				return base.GetSystemGuid("ApprovalSignatureAuthorizedByUserId");
			}
			
			set
			{
				// Single event, no cache to clear, as with the other ApprovalSignature ids.
				if(base.SetSystemGuid("ApprovalSignatureAuthorizedByUserId", value))
					OnPropertyChanged("ApprovalSignatureAuthorizedByUserId");
			}
		}
	
		#region Dynamic v2.0 (added: 4/14/2015) 
		/// <summary>
		/// Provides easy access to the string version of the properties.
		/// 
		/// Note: This object gets new'ed only if/when it is needed.
		/// </summary>
		[BrowsableAttribute( false )]
		public esStrings str
		{
			// Created lazily on first access and then reused, so every caller shares one wrapper
			// bound to this entity.
			get
			{
				// Null on a new entity, and again after deserialization because the field is
				// NonSerialized.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}

				return esstrings;
			}
		}
		#endregion

		#region Dynamic v2.0 (added: 4/14/2015) 
		/// <summary>
		/// Connects a query to this entity: loaded rows come back through OnQueryLoaded, and the
		/// query uses the entity's connection.
		/// </summary>
		protected void InitQuery(esApprovalProcessQuery query)
		{
			// Makes OnQueryLoaded receive the loaded table, so the rows populate this entity and
			// its one-row limit is checked.
			query.OnLoadDelegate = this.OnQueryLoaded;
			// Copies the entity's connection, read through IEntity, onto the query so both use the
			// same connection object and its settings.
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		/// <summary>
		/// DebuggerNonUserCode makes the debugger treat this method as non-user code, so stepping
		/// under Just My Code passes over it.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Fills this entity from the loaded table first, keeping the result to return after
			// the row-count check.
			bool retVal = this.PopulateEntity(table);
			
			// An empty table or a single row passes this check. Two or more rows throw after the
			// table has been taken in, so a primary-key load that matches several rows fails here.
			if (this.RowCount > 1)
			{
				throw new Exception("esApprovalProcess can only hold one record of data");
			}
			
			// Returns PopulateEntity's result unchanged to whoever invoked the load delegate.
			return retVal;
		}
		#endregion
		
		/// <summary>
		/// Text view of every column. Each property reads and writes through the entity's typed
		/// property, so change events and cache clearing still happen when values are set as
		/// strings.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			/// <summary>
			/// Holds the entity it was created for. The str getter passes the owning entity here.
			/// </summary>
			public esStrings(esApprovalProcess entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					// Convert.ToString on a Guid gives the hyphenated 36-character form. A null id
					// reads as an empty string, which the setter maps back to null, so reading and
					// writing back leaves the value as it was.
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					// Null or empty text clears the column. Other text goes to new Guid, which
					// accepts the hyphenated, braced, parenthesised or 32-digit forms and throws
					// FormatException otherwise.
					if(value == null || value.Length == 0) 
						entity.Id = null;
					else
						entity.Id = new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
					
			public System.String DocTypeId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DocTypeId;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					// Writes through entity.DocTypeId, so a change made as text still clears the
					// cached DocType.
					if(value == null || value.Length == 0) 
						entity.DocTypeId = null;
					else
						entity.DocTypeId = new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
					
			public System.String Enabled
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.Enabled;
					// Boolean values read back as "True" or "False", which Convert.ToBoolean in
					// the setter accepts, so a read followed by a write keeps the value.
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					// Text other than a true or false literal, such as "on", throws
					// FormatException from Convert.ToBoolean.
					if(value == null || value.Length == 0) 
						entity.Enabled = null;
					else
						entity.Enabled = new System.Nullable<System.Boolean>(System.Convert.ToBoolean(value));
				}
			}
					
			public System.String Name
			{
				get
				{
					System.String data = entity.Name;
					// For string columns Convert.ToString returns the same text, and null reads as
					// empty.
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					// Empty text is stored as null, so an empty Name cannot be kept through this
					// view. Reading it back later gives an empty string again because the getter
					// turns null into String.Empty.
					if(value == null || value.Length == 0) 
						entity.Name = null;
					else
						entity.Name = System.Convert.ToString(value);
				}
			}
					
			public System.String Priority
			{
				get
				{
					System.Nullable<System.Int32> data = entity.Priority;
					// Int32 values are formatted by Convert.ToString under the current culture.
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					// Convert.ToInt32 parses under the current culture and allows surrounding
					// white space, so " -5" becomes -5. Empty text is caught first and stored as
					// null.
					if(value == null || value.Length == 0) 
						entity.Priority = null;
					else
						entity.Priority = new System.Nullable<System.Int32>(System.Convert.ToInt32(value));
				}
			}
					
			public System.String ApprovalRequirement
			{
				get
				{
					System.String data = entity.ApprovalRequirement;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.ApprovalRequirement = null;
					else
						entity.ApprovalRequirement = System.Convert.ToString(value);
				}
			}
					
			public System.String RejectionRequirement
			{
				get
				{
					System.String data = entity.RejectionRequirement;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.RejectionRequirement = null;
					else
						entity.RejectionRequirement = System.Convert.ToString(value);
				}
			}
					
			public System.String EnableDeadlines
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.EnableDeadlines;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.EnableDeadlines = null;
					else
						entity.EnableDeadlines = new System.Nullable<System.Boolean>(System.Convert.ToBoolean(value));
				}
			}
					
			public System.String DeadlineType
			{
				get
				{
					System.String data = entity.DeadlineType;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.DeadlineType = null;
					else
						entity.DeadlineType = System.Convert.ToString(value);
				}
			}
					
			public System.String MembersHaveEqualDeadlines
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.MembersHaveEqualDeadlines;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.MembersHaveEqualDeadlines = null;
					else
						entity.MembersHaveEqualDeadlines = new System.Nullable<System.Boolean>(System.Convert.ToBoolean(value));
				}
			}
					
			public System.String DeadlineMessageType
			{
				get
				{
					System.String data = entity.DeadlineMessageType;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.DeadlineMessageType = null;
					else
						entity.DeadlineMessageType = System.Convert.ToString(value);
				}
			}
					
			public System.String DeadlineMultiplier
			{
				get
				{
					System.Nullable<System.Int32> data = entity.DeadlineMultiplier;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					// "3" becomes 3. Text with a decimal point throws FormatException, and values
					// beyond Int32 range throw OverflowException.
					if(value == null || value.Length == 0) 
						entity.DeadlineMultiplier = null;
					else
						entity.DeadlineMultiplier = new System.Nullable<System.Int32>(System.Convert.ToInt32(value));
				}
			}
					
			public System.String DeadlineInterval
			{
				get
				{
					System.String data = entity.DeadlineInterval;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.DeadlineInterval = null;
					else
						entity.DeadlineInterval = System.Convert.ToString(value);
				}
			}
					
			public System.String DeadlineIntervalInMinutes
			{
				get
				{
					System.Nullable<System.Int32> data = entity.DeadlineIntervalInMinutes;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					// "90" becomes 90. "1.5" throws FormatException because Convert.ToInt32 does
					// not accept fractional text.
					if(value == null || value.Length == 0) 
						entity.DeadlineIntervalInMinutes = null;
					else
						entity.DeadlineIntervalInMinutes = new System.Nullable<System.Int32>(System.Convert.ToInt32(value));
				}
			}
					
			public System.String ScheduleResetMultiplier
			{
				get
				{
					System.Nullable<System.Int32> data = entity.ScheduleResetMultiplier;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.ScheduleResetMultiplier = null;
					else
						entity.ScheduleResetMultiplier = new System.Nullable<System.Int32>(System.Convert.ToInt32(value));
				}
			}
					
			public System.String ScheduleResetInterval
			{
				get
				{
					System.String data = entity.ScheduleResetInterval;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.ScheduleResetInterval = null;
					else
						entity.ScheduleResetInterval = System.Convert.ToString(value);
				}
			}
					
			public System.String DeadlineWorkflowTriggerId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DeadlineWorkflowTriggerId;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					// Assigns through the typed property, so setting the text also clears the
					// deadline trigger cache when the base setter returns true.
					if(value == null || value.Length == 0) 
						entity.DeadlineWorkflowTriggerId = null;
					else
						entity.DeadlineWorkflowTriggerId = new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
					
			public System.String DeadlineWorkflowActionId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DeadlineWorkflowActionId;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.DeadlineWorkflowActionId = null;
					else
						entity.DeadlineWorkflowActionId = new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
					
			public System.String DeadlineWorkflowRuleId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DeadlineWorkflowRuleId;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.DeadlineWorkflowRuleId = null;
					else
						entity.DeadlineWorkflowRuleId = new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
					
			public System.String DeadlineMessageTemplateId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DeadlineMessageTemplateId;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.DeadlineMessageTemplateId = null;
					else
						entity.DeadlineMessageTemplateId = new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
					
			public System.String AutoStartCaptureWorkflowTriggerId
			{
				get
				{
					// Same Guid formatting as Id: null reads as empty, any other value as the
					// hyphenated form.
					System.Nullable<System.Guid> data = entity.AutoStartCaptureWorkflowTriggerId;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.AutoStartCaptureWorkflowTriggerId = null;
					else
						entity.AutoStartCaptureWorkflowTriggerId = new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
					
			public System.String AutoStartWorkflowActionId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.AutoStartWorkflowActionId;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.AutoStartWorkflowActionId = null;
					else
						entity.AutoStartWorkflowActionId = new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
					
			public System.String AutoStartWorkflowRuleId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.AutoStartWorkflowRuleId;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.AutoStartWorkflowRuleId = null;
					else
						entity.AutoStartWorkflowRuleId = new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
					
			public System.String AllowFirstRejection
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowFirstRejection;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					// Boolean parse with the same accepted literals as Enabled. Empty text clears
					// the value.
					if(value == null || value.Length == 0) 
						entity.AllowFirstRejection = null;
					else
						entity.AllowFirstRejection = new System.Nullable<System.Boolean>(System.Convert.ToBoolean(value));
				}
			}
					
			public System.String DeadlineMessageMessageType
			{
				get
				{
					System.String data = entity.DeadlineMessageMessageType;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					// A plain string column: non-empty text is stored as given, and empty text
					// becomes null.
					if(value == null || value.Length == 0) 
						entity.DeadlineMessageMessageType = null;
					else
						entity.DeadlineMessageMessageType = System.Convert.ToString(value);
				}
			}
					
			public System.String EnableArrivalMessaging
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.EnableArrivalMessaging;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.EnableArrivalMessaging = null;
					else
						entity.EnableArrivalMessaging = new System.Nullable<System.Boolean>(System.Convert.ToBoolean(value));
				}
			}
					
			public System.String EnableAutoStart
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.EnableAutoStart;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.EnableAutoStart = null;
					else
						entity.EnableAutoStart = new System.Nullable<System.Boolean>(System.Convert.ToBoolean(value));
				}
			}
					
			public System.String RemoveOnOtherAssignment
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.RemoveOnOtherAssignment;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.RemoveOnOtherAssignment = null;
					else
						entity.RemoveOnOtherAssignment = new System.Nullable<System.Boolean>(System.Convert.ToBoolean(value));
				}
			}
					
			public System.String AutoStartArrivalWorkflowTriggerId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.AutoStartArrivalWorkflowTriggerId;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					// Setting text here flows through the typed setter, which clears the arrival
					// trigger cache.
					if(value == null || value.Length == 0) 
						entity.AutoStartArrivalWorkflowTriggerId = null;
					else
						entity.AutoStartArrivalWorkflowTriggerId = new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
					
			public System.String AllowCustomRejectToPositions
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowCustomRejectToPositions;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowCustomRejectToPositions = null;
					else
						entity.AllowCustomRejectToPositions = new System.Nullable<System.Boolean>(System.Convert.ToBoolean(value));
				}
			}
					
			public System.String StartPosition
			{
				get
				{
					System.Nullable<System.Int32> data = entity.StartPosition;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					// Integer parse as for Priority. "0" is stored as 0, which is distinct from
					// the null produced by empty text.
					if(value == null || value.Length == 0) 
						entity.StartPosition = null;
					else
						entity.StartPosition = new System.Nullable<System.Int32>(System.Convert.ToInt32(value));
				}
			}
					
			public System.String AllowMemberNameOverride
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowMemberNameOverride;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowMemberNameOverride = null;
					else
						entity.AllowMemberNameOverride = new System.Nullable<System.Boolean>(System.Convert.ToBoolean(value));
				}
			}
					
			public System.String RequireNote
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.RequireNote;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.RequireNote = null;
					else
						entity.RequireNote = new System.Nullable<System.Boolean>(System.Convert.ToBoolean(value));
				}
			}
					
			public System.String AllowFieldEditLimiter
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowFieldEditLimiter;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowFieldEditLimiter = null;
					else
						entity.AllowFieldEditLimiter = new System.Nullable<System.Boolean>(System.Convert.ToBoolean(value));
				}
			}
					
			public System.String LimitAllFieldEditing
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.LimitAllFieldEditing;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.LimitAllFieldEditing = null;
					else
						entity.LimitAllFieldEditing = new System.Nullable<System.Boolean>(System.Convert.ToBoolean(value));
				}
			}
					
			public System.String CombinePreviousAndCurrentNote
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.CombinePreviousAndCurrentNote;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.CombinePreviousAndCurrentNote = null;
					else
						entity.CombinePreviousAndCurrentNote = new System.Nullable<System.Boolean>(System.Convert.ToBoolean(value));
				}
			}
					
			public System.String UseCustomMessageTemplates
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.UseCustomMessageTemplates;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.UseCustomMessageTemplates = null;
					else
						entity.UseCustomMessageTemplates = new System.Nullable<System.Boolean>(System.Convert.ToBoolean(value));
				}
			}
					
			public System.String CustomDeadlineMessageTemplateId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.CustomDeadlineMessageTemplateId;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					// Writes through the typed property and so clears the custom deadline template
					// cache on a true result.
					if(value == null || value.Length == 0) 
						entity.CustomDeadlineMessageTemplateId = null;
					else
						entity.CustomDeadlineMessageTemplateId = new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
					
			public System.String CustomArrivalMessageTemplateId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.CustomArrivalMessageTemplateId;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.CustomArrivalMessageTemplateId = null;
					else
						entity.CustomArrivalMessageTemplateId = new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
					
			public System.String AttachDocumentToArrivalMessage
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AttachDocumentToArrivalMessage;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.AttachDocumentToArrivalMessage = null;
					else
						entity.AttachDocumentToArrivalMessage = new System.Nullable<System.Boolean>(System.Convert.ToBoolean(value));
				}
			}
					
			public System.String IncludeApproveRejectLinksInArrivalMessage
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.IncludeApproveRejectLinksInArrivalMessage;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					// Boolean parse; "TRUE" and " false " are accepted because Convert.ToBoolean
					// ignores letter case and surrounding white space.
					if(value == null || value.Length == 0) 
						entity.IncludeApproveRejectLinksInArrivalMessage = null;
					else
						entity.IncludeApproveRejectLinksInArrivalMessage = new System.Nullable<System.Boolean>(System.Convert.ToBoolean(value));
				}
			}
					
			public System.String ApprovalSignatureDefinitionId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.ApprovalSignatureDefinitionId;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					// Parses with new Guid like the other id columns. No cache is cleared because
					// the typed setter has none for this column.
					if(value == null || value.Length == 0) 
						entity.ApprovalSignatureDefinitionId = null;
					else
						entity.ApprovalSignatureDefinitionId = new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
					
			public System.String ApprovalSignaturePacketTemplateId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.ApprovalSignaturePacketTemplateId;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.ApprovalSignaturePacketTemplateId = null;
					else
						entity.ApprovalSignaturePacketTemplateId = new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
					
			public System.String ApprovalSignatureDocTypeId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.ApprovalSignatureDocTypeId;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.ApprovalSignatureDocTypeId = null;
					else
						entity.ApprovalSignatureDocTypeId = new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
					
			public System.String ApprovalSignatureAuthorizedByUserId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.ApprovalSignatureAuthorizedByUserId;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				set
				{
					// Last text property; it follows the same null-or-empty rule before parsing a
					// Guid.
					if(value == null || value.Length == 0) 
						entity.ApprovalSignatureAuthorizedByUserId = null;
					else
						entity.ApprovalSignatureAuthorizedByUserId = new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
			

			/// <summary>
			/// Set only in the constructor and never replaced, so str always acts on the entity
			/// that created it.
			/// </summary>
			private esApprovalProcess entity;
		}
		
	}
}
