/*
 * Maps one row linking a packet template to a document type, and loads it either by that pair of
 * ids or by the template's primary document type. Three lazy navigation properties fetch the
 * related DocType, DocTypeField and PacketTemplate on first read and register them for pre-save.
 * ApplyPreSaveKeys later copies their Ids back into the foreign key columns. One cached
 * PacketTemplateDocTypeQuery, shared by Query, GetDynamicQuery and the load methods, holds all
 * filters until QueryReset or Load(query) replaces it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
namespace Dravobex.ContentCentral.BusinessObjects {
	[Serializable]
	public partial class PacketTemplateDocType : esPacketTemplateDocType {
		/// <summary>
		/// Created on first use by Query or GetDynamicQuery and kept afterwards, so conditions
		/// added through Query stay on it until QueryReset or Load(query) replaces it.
		/// </summary>
		private PacketTemplateDocTypeQuery query;

		public bool LoadByPacketTemplateAndDocType(Guid packetTemplateId, Guid docTypeId) {
			// Both ids must match; the conditions go onto the shared cached query, and the method
			// returns whatever Query.Load reports.
			Query.Where(Query.And(Query.PacketTemplateId.Equal(packetTemplateId), Query.DocTypeId.Equal(docTypeId)));
			return Query.Load();
		}

		public bool LoadByPrimaryByPacketTemplate(Guid packetTemplateId) {
			PacketTemplateDocTypeQuery packettemplatedoctypes = Query;
			PacketTemplateQuery packettemplate = new PacketTemplateQuery("ptq");
			// Joining PacketTemplate under alias ptq keeps only the row whose DocTypeId is that
			// template's PrimaryDocTypeId: for template T with primary type D only the link (T, D)
			// loads, and a template with no primary type matches nothing.
			packettemplatedoctypes
			.InnerJoin(packettemplate)
			.On(packettemplate.PrimaryDocTypeId == packettemplatedoctypes.DocTypeId &&
			packettemplate.Id == packettemplatedoctypes.PacketTemplateId);
			packettemplatedoctypes.Where(packettemplatedoctypes.PacketTemplateId.Equal(packetTemplateId));
			return packettemplatedoctypes.Load();
		}
		#region Foreign Key Navigatable Properties
		[ System.Xml.Serialization.XmlIgnore]
		public DocType UpToDocTypeByDocTypeId {
			get {
				// The first read with DocTypeId set builds a DocType on this entity's connection
				// name and queries it by Id. The object is cached even if no row is found, so
				// later reads do not query again; a null DocTypeId returns null.
				if(_UpToDocTypeByDocTypeId == null){
					if(base.DocTypeId.HasValue){
						_UpToDocTypeByDocTypeId = new DocType();
						((esEntity)_UpToDocTypeByDocTypeId).es.Connection.Name = base.es.Connection.Name;
						SetPreSave("UpToDocTypeByDocTypeId", _UpToDocTypeByDocTypeId);
						_UpToDocTypeByDocTypeId.Query.Where(_UpToDocTypeByDocTypeId.Query.Id==base.DocTypeId);
						_UpToDocTypeByDocTypeId.Query.Load();
					}
				}

				return _UpToDocTypeByDocTypeId;
			}
			
			set {
				// Drops any earlier registration first so only the new value stays registered;
				// assigning null also clears DocTypeId, and PropertyChanged fires only when the
				// reference differs.
				RemovePreSave("UpToDocTypeByDocTypeId");
				bool changed = _UpToDocTypeByDocTypeId != value;
				if(value == null){
					base.DocTypeId = null;
					_UpToDocTypeByDocTypeId = null;
				}
				else{
					base.DocTypeId = value.Id;
					_UpToDocTypeByDocTypeId = value;
					SetPreSave("UpToDocTypeByDocTypeId", _UpToDocTypeByDocTypeId);
				}
				
				if(changed){
					OnPropertyChanged("UpToDocTypeByDocTypeId");
				}
			}
		}
		[ System.Xml.Serialization.XmlIgnore]
		public DocTypeField UpToDocTypeFieldByFinalSortDocTypeFieldId {
			get {
				// Same lazy load as the DocType property, keyed by FinalSortDocTypeFieldId.
				if(_UpToDocTypeFieldByFinalSortDocTypeFieldId == null){
					if(base.FinalSortDocTypeFieldId.HasValue){
						_UpToDocTypeFieldByFinalSortDocTypeFieldId = new DocTypeField();
						((esEntity)_UpToDocTypeFieldByFinalSortDocTypeFieldId).es.Connection.Name = base.es.Connection.Name;
						SetPreSave("UpToDocTypeFieldByFinalSortDocTypeFieldId", _UpToDocTypeFieldByFinalSortDocTypeFieldId);
						_UpToDocTypeFieldByFinalSortDocTypeFieldId.Query.Where(_UpToDocTypeFieldByFinalSortDocTypeFieldId.Query.Id==base.FinalSortDocTypeFieldId);
						_UpToDocTypeFieldByFinalSortDocTypeFieldId.Query.Load();
					}
				}

				return _UpToDocTypeFieldByFinalSortDocTypeFieldId;
			}
			
			set {
				// Same setter rules: the foreign key follows the assigned object's Id, or becomes
				// null with it.
				RemovePreSave("UpToDocTypeFieldByFinalSortDocTypeFieldId");
				bool changed = _UpToDocTypeFieldByFinalSortDocTypeFieldId != value;
				if(value == null){
					base.FinalSortDocTypeFieldId = null;
					_UpToDocTypeFieldByFinalSortDocTypeFieldId = null;
				}
				else{
					base.FinalSortDocTypeFieldId = value.Id;
					_UpToDocTypeFieldByFinalSortDocTypeFieldId = value;
					SetPreSave("UpToDocTypeFieldByFinalSortDocTypeFieldId", _UpToDocTypeFieldByFinalSortDocTypeFieldId);
				}
				
				if(changed){
					OnPropertyChanged("UpToDocTypeFieldByFinalSortDocTypeFieldId");
				}
			}
		}
		[ System.Xml.Serialization.XmlIgnore]
		public PacketTemplate UpToPacketTemplateByPacketTemplateId {
			get {
				// Same lazy load, keyed by PacketTemplateId.
				if(_UpToPacketTemplateByPacketTemplateId == null){
					if(base.PacketTemplateId.HasValue){
						_UpToPacketTemplateByPacketTemplateId = new PacketTemplate();
						((esEntity)_UpToPacketTemplateByPacketTemplateId).es.Connection.Name = base.es.Connection.Name;
						SetPreSave("UpToPacketTemplateByPacketTemplateId", _UpToPacketTemplateByPacketTemplateId);
						_UpToPacketTemplateByPacketTemplateId.Query.Where(_UpToPacketTemplateByPacketTemplateId.Query.Id==base.PacketTemplateId);
						_UpToPacketTemplateByPacketTemplateId.Query.Load();
					}
				}

				return _UpToPacketTemplateByPacketTemplateId;
			}
			
			set {
				RemovePreSave("UpToPacketTemplateByPacketTemplateId");
				bool changed = _UpToPacketTemplateByPacketTemplateId != value;
				if(value == null){
					base.PacketTemplateId = null;
					_UpToPacketTemplateByPacketTemplateId = null;
				}
				else{
					base.PacketTemplateId = value.Id;
					_UpToPacketTemplateByPacketTemplateId = value;
					SetPreSave("UpToPacketTemplateByPacketTemplateId", _UpToPacketTemplateByPacketTemplateId);
				}
				
				if(changed){
					OnPropertyChanged("UpToPacketTemplateByPacketTemplateId");
				}
			}
		}
		#endregion
		
		
		protected override List<esPropertyDescriptor> GetHierarchicalProperties() {
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}
		
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>
		protected override void ApplyPreSaveKeys() {
			// A foreign key is overwritten only when its related object has been read or assigned
			// and this entity is not being deleted, so an Id set on the related object after
			// assignment reaches this row's key.
			if(!this.es.IsDeleted && this._UpToDocTypeByDocTypeId != null) {
				this.DocTypeId = this._UpToDocTypeByDocTypeId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeFieldByFinalSortDocTypeFieldId != null) {
				this.FinalSortDocTypeFieldId = this._UpToDocTypeFieldByFinalSortDocTypeFieldId.Id;
			}
			if(!this.es.IsDeleted && this._UpToPacketTemplateByPacketTemplateId != null) {
				this.PacketTemplateId = this._UpToPacketTemplateByPacketTemplateId.Id;
			}
		}
		
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostSave.
		/// </summary>
		protected override void ApplyPostSaveKeys() {
		}
		
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostOneSave.
		/// </summary>
		protected override void ApplyPostOneSaveKeys() {
		}
		
		public PacketTemplateDocType() {
		}
		
		public PacketTemplateDocType(DataRow row) : base(row) {
		}
		
		#region Query Logic
		protected override IMetadata Meta {
			get { return PacketTemplateDocTypeMetadata.Meta(); }
		}

		/// <summary>
		/// Returns the same cached object as Query, so library-built and caller-built conditions
		/// share one query.
		/// </summary>
		protected override esPacketTemplateDocTypeQuery GetDynamicQuery() {
			if(this.query == null) {
				this.query = new PacketTemplateDocTypeQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		[Browsable(false)]
		public PacketTemplateDocTypeQuery Query {
			get {
				if(query == null) {
					query = new PacketTemplateDocTypeQuery();
					InitQuery(query);
				}
				return this.query;
			}
		}
		
		/// <summary>
		/// Setting the field to null makes the next Query access build and initialise a fresh query
		/// without earlier conditions.
		/// </summary>
		public void QueryReset() {
			this.query = null;
		}
		
		public bool Load(PacketTemplateDocTypeQuery query) {
			// Replaces the cached query with the caller's, and InitQuery binds it to this entity
			// before loading.
			this.query = query;
			InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
	}
}
