/*
 * Holds a list of notification records. It is filled from data rows or through a lazily built
 * query, and it can be enumerated or copied as typed SignatureSessionNotification items. Its query
 * caching matches the single entity: one query object is reused until QueryReset or Load replaces
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("SignatureSessionNotificationCollection")]
	public class SignatureSessionNotificationCollection : esSignatureSessionNotificationCollection, IEnumerable<SignatureSessionNotification>
	{
		private SignatureSessionNotificationQuery query;
		public SignatureSessionNotificationCollection()
		{

		}
		
		/// <summary>
		/// Builds a new list by walking the collection; the list holds the same entity objects, so
		/// edits through it affect the collection's items.
		/// </summary>
		public static implicit operator List<SignatureSessionNotification>(SignatureSessionNotificationCollection coll)
		{
			var list = new List<SignatureSessionNotification>();
			
			foreach (var emp in coll)
			  list.Add(emp);
			  
			return list;
		}
		
		protected override IMetadata Meta
		{
			get
			{
				return SignatureSessionNotificationMetadata.Meta();
			}
		}
		

		protected override esDynamicQuery GetDynamicQuery()
		{
			if(this.query == null) 
			{
				this.query = new SignatureSessionNotificationQuery();	
				this.InitQuery(query);
			}
			return this.query;
		}
		
		/// <summary>
		/// Called for each loaded row so items are the derived SignatureSessionNotification type,
		/// not the base entity.
		/// </summary>
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new SignatureSessionNotification(row);
		}
		
		protected override esEntity CreateEntity()
		{
			return new SignatureSessionNotification();
		}
		

		[System.ComponentModel.Browsable(false)]
		public SignatureSessionNotificationQuery Query
		{
			get
			{
				if(this.query == null) 
				{
					this.query = new SignatureSessionNotificationQuery();	
					this.InitQuery(query);
				}
				return this.query;
			}
		}
		
		public void QueryReset()
		{
            this.query = null;
        }
		
		/// <summary>
		/// Swaps in the caller's query and initializes it before loading; returns the Load result.
		/// </summary>
		public bool Load(SignatureSessionNotificationQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		
		public SignatureSessionNotification AddNew()
		{
			// Casts with as, so a non-matching entity type yields null instead of throwing.
			return this.AddNewEntity() as SignatureSessionNotification;
		}

		public SignatureSessionNotification FindByPrimaryKey(Guid id)
		{
			// The Guid is boxed to fit the base lookup; null comes back when no item matches.
			return base.FindByPrimaryKey((object)id) as SignatureSessionNotification;
		}
				
		IEnumerator<SignatureSessionNotification> IEnumerable<SignatureSessionNotification>.GetEnumerator()
		{
			// Goes through the non-generic enumerator and casts each item with as, so any item of
			// another type is yielded as null.
			IEnumerable entities = (IEnumerable)this;
			IEnumerator enumerator = entities.GetEnumerator();
	        
			while (enumerator.MoveNext())
			{
				yield return enumerator.Current as SignatureSessionNotification;
			}
		}
	}
}
