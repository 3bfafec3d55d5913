/*
 * Holds a loaded set of packet template to document type link rows, creating one
 * PacketTemplateDocType per DataRow through CreateEntityForCollection. Filters go onto one cached
 * query shared by Query, GetDynamicQuery and the load methods, and LoadByPacketTemplate fills the
 * set in ItemOrder. The typed enumerator feeds the implicit conversion to List.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects {
	[Serializable]
	[System.Xml.Serialization.XmlType("PacketTemplateDocTypeCollection")]
	public partial class PacketTemplateDocTypeCollection : esPacketTemplateDocTypeCollection, IEnumerable<PacketTemplateDocType> {
		private PacketTemplateDocTypeQuery query;

		/// <summary>
		/// Loads every link row for one template, sorted by ItemOrder ascending; the conditions
		/// stay on the cached query until QueryReset.
		/// </summary>
		public bool LoadByPacketTemplate(Guid packetTemplateId) {
			PacketTemplateDocTypeQuery packettemplatedoctypes = Query;
			packettemplatedoctypes.Where(Query.PacketTemplateId.Equal(packetTemplateId));
			packettemplatedoctypes.OrderBy(packettemplatedoctypes.ItemOrder.Ascending);
			return Query.Load();
		}

		public PacketTemplateDocTypeCollection() {
		}
		
		#region IEnumerable<PacketTemplateDocType> Members
		IEnumerator<PacketTemplateDocType> IEnumerable<PacketTemplateDocType>.GetEnumerator() {
		    System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
		    System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();
		    while(enumerator.MoveNext()) {
			// Items are converted with as, so any element that is not a PacketTemplateDocType
			// comes out as null.
			yield return enumerator.Current as PacketTemplateDocType;
		    }
		    yield break;
		}
		#endregion
		
		/// <summary>
		/// Copies into a new list on each conversion; adding or removing list items does not change
		/// the collection.
		/// </summary>
		public static implicit operator List<PacketTemplateDocType>(PacketTemplateDocTypeCollection coll) {
			List<PacketTemplateDocType> list = new List<PacketTemplateDocType>();
			foreach (PacketTemplateDocType emp in (IEnumerable<PacketTemplateDocType>)coll) {
				list.Add(emp);
			}
			return list;
		}
		
		#region Query Logic
		protected override IMetadata Meta {
			get { return PacketTemplateDocTypeMetadata.Meta(); }
		}

		protected override esDynamicQuery GetDynamicQuery() {
			if(this.query == null) {
				this.query = new PacketTemplateDocTypeQuery();
				this.InitQuery(query);
			}
			return this.query;
		}
		
		protected override esEntity CreateEntityForCollection(DataRow row) {
			return new PacketTemplateDocType(row);
		}
		
		protected override esEntity CreateEntity() {
			return new PacketTemplateDocType();
		}		
		
		[Browsable(false)]
		public PacketTemplateDocTypeQuery Query {
			get {
				if(this.query == null) {
					this.query = new PacketTemplateDocTypeQuery();
					InitQuery(query);
				}
			
				return query;
			}
		}
		
		public void QueryReset() {
			this.query = null;
		}
		
		public bool Load(PacketTemplateDocTypeQuery query) {
			this.query = query;
			InitQuery(this.query);
			return this.Query.Load();
		}
		
		public PacketTemplateDocType AddNew() {
			PacketTemplateDocType entity = base.AddNewEntity() as PacketTemplateDocType;
			
			return entity;
		}	
		
		/// <summary>
		/// The as cast returns null both when there is no match and when the result is of another
		/// type.
		/// </summary>
		public PacketTemplateDocType FindByPrimaryKey(Guid id) {
			return base.FindByPrimaryKey(id) as PacketTemplateDocType;
		}
			
		#endregion
	}
}
