/*
 * Gives CustomMenuItem a typed collection base and WCF transfer shapes. The abstract collection
 * gives each query its connection and load callback, fills itself from the returned DataTable and
 * casts base results to CustomMenuItem. One packet wraps a list of entities for XML; another
 * carries only an item's Id and Title.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;


using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	#region Abstract Classes
	[Serializable]
	abstract public class esCustomMenuItemCollection : esEntityCollection
	{
		public esCustomMenuItemCollection()
		{
		}

		protected override string GetCollectionName()
		{
			return "CustomMenuItemCollection";
		}

		/// <summary>
		/// Must run before the query executes: it sets OnQueryLoaded as the load callback and gives
		/// the query this collection's connection.
		/// </summary>
		protected void InitQuery(esCustomMenuItemQuery query)
		{
			query.OnLoadDelegate = new esDynamicQuery.QueryLoadedDelegate(OnQueryLoaded);
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		/// <summary>
		/// Fills the collection from the loaded table and reports whether any rows arrived; an
		/// empty table gives false.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			base.PopulateCollection(table);
			return (base.RowCount > 0) ? true : false;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			// The as cast yields null for a query of another type, and InitQuery then throws
			// NullReferenceException, so only esCustomMenuItemQuery instances can be hooked up.
			this.InitQuery(query as esCustomMenuItemQuery);
		}

		virtual public CustomMenuItem DetachEntity(CustomMenuItem entity)
		{
			return base.DetachEntity(entity) as CustomMenuItem;
		}

		virtual public CustomMenuItem AttachEntity(CustomMenuItem entity)
		{
			return base.AttachEntity(entity) as CustomMenuItem;
		}

		virtual public void Combine(CustomMenuItemCollection collection)
		{
			base.Combine(collection);
		}

		/// <summary>
		/// Hides the base indexer to return the typed entity; an element that is not a
		/// CustomMenuItem comes back as null.
		/// </summary>
		new public CustomMenuItem this[int index]
		{
			get
			{
				return base[index] as CustomMenuItem;
			}
		}

		public override Type GetEntityType()
		{
			return typeof(CustomMenuItem);
		}
	}
	#endregion

	#region CustomMenuItemCollection
	public partial class CustomMenuItemCollection : esCustomMenuItemCollection
	{
	}
	#endregion

	#region CustomMenuItemCollectionWCFPacket
	[CollectionDataContract]
	public class CustomMenuItemCollectionWCFPacket
	{
        /// <summary>
        /// Serialized as an XML element named Collection holding one i element per entity.
        /// </summary>
        [XmlArray("Collection") ]
        [XmlArrayItem("i", Type = typeof(CustomMenuItem))]
        public List<CustomMenuItem> Collection { get; set; }
	}
	#endregion

    #region CustomMenuItem
    public partial class CustomMenuItem : esCustomMenuItem
	{
		public CustomMenuItemWCFPacket GetCustomMenuItemWCFPacket()
		{
			return CustomMenuItem.CreateCustomMenuItemWCFPacket(this);
		}	
		
		/// <summary>
		/// Copies only Id and Title (as CustomMenuItemID and Name). Any other entity state stays behind, so the
		/// packet is a detached snapshot.
		/// </summary>
		static public CustomMenuItemWCFPacket CreateCustomMenuItemWCFPacket(CustomMenuItem entity)
		{
			CustomMenuItemWCFPacket packet = new CustomMenuItemWCFPacket();
            packet.CustomMenuItemID = entity.Id;
            packet.Name = entity.Title;
			
            return packet;
		}


	}
	#endregion

 	#region CustomMenuItemWCFPacket
	[DataContract]
	public class CustomMenuItemWCFPacket
	{
	    /// <summary>
	    /// Guid? with IsNullable, so an entity whose Id is null is sent as an explicit nil element.
	    /// </summary>
	    [DataMember]
        [XmlElement(IsNullable = true)]
        public Guid? CustomMenuItemID;

	    [DataMember]
        public String Name;
    }
	#endregion
}
