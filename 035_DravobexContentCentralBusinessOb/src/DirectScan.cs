/*
 * Represents a scan record tied to a QCard by QCardId. A new record receives a fresh Guid Id, a
 * QCardId of 0 and the current UTC creation time. The QCard is loaded lazily on the same
 * connection name, cached, and registered for pre-save, so its Id is copied into QCardId before
 * this record is saved. One lazily created query object is shared by GetDynamicQuery, Query and
 * Load until QueryReset.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Common;
using System.Xml.Serialization;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DirectScan : esDirectScan
	{
		public override void AddNew()
		{
			base.AddNew();
			
			// CreatedUtc is stored in UTC because DirectScanCollection.DeleteOlderThan compares it
			// against a UTC cutoff; QCardId 0 is non-null, so the getter below queries for a QCard
			// whose Id is 0.
			this.Id = Guid.NewGuid();
			this.QCardId = 0;
			this.CreatedUtc = DateTime.UtcNow;
		}
		
		[XmlIgnore]
		public QCard UpToQCardByQCardId
		{
			get
			{
				if(_UpToQCardByQCardId == null)
				{
					// Loads only when nothing is cached and QCardId is set; the QCard object is
					// cached and registered for pre-save even if no row matches.
					if(this.QCardId != null)
					{
						_UpToQCardByQCardId = new QCard();
						_UpToQCardByQCardId.es.Connection.Name = ((esEntity)this).es.Connection.Name;
						this.SetPreSave("UpToQCardByQCardId", _UpToQCardByQCardId);
						_UpToQCardByQCardId.Query.Where(_UpToQCardByQCardId.Query.Id == this.QCardId);
						_UpToQCardByQCardId.Query.Load();
					}
				}
				
				return _UpToQCardByQCardId;
			}
					
			set
			{
				// Dropping the earlier pre-save registration stops a replaced or cleared QCard
				// from writing its Id into this record; the event fires only on a reference
				// change.
				this.RemovePreSave("UpToQCardByQCardId");
				bool changed = _UpToQCardByQCardId != value;
				
				if(value == null)
				{
					this.QCardId = null;
					_UpToQCardByQCardId = null;
				}
				else
				{
					this.QCardId = value.Id;
					_UpToQCardByQCardId = value;
					this.SetPreSave("UpToQCardByQCardId", _UpToQCardByQCardId);
				}
				if(changed)
					this.OnPropertyChanged("UpToQCardByQCardId");
			}
		}
		
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}
		
		
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			// Deleted records are skipped; otherwise the cached QCard's Id overwrites QCardId so a
			// key assigned when the QCard saves first is carried over.
			if(!this.es.IsDeleted)
			{
				// UpToQCardByQCardId
				if(this._UpToQCardByQCardId != null)
				{
					this.QCardId = _UpToQCardByQCardId.Id;
				}
			}
		
			
		}
		
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostSave.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
		}
		
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostOneSave.
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
		}

		public DirectScan()
		{	
		}
	
		public DirectScan(DataRow row)
			: base(row)
		{	
		}
		
		protected override IMetadata Meta
		{
			get { return DirectScanMetadata.Meta(); }
		}
		
		
		
		override protected esDirectScanQuery GetDynamicQuery()
		{
			// Created and initialized once, then shared with Query until QueryReset.
			if (this.query == null)
			{
				this.query = new DirectScanQuery();
				InitQuery(this.query);
			}
			return this.query;
		}
		
		[Browsable(false)]
		public DirectScanQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new DirectScanQuery();
					InitQuery(this.query);
				}

				return this.query;
			}
		}
		
		public void QueryReset()
		{
			this.query = null;
		}
		

		public bool Load(DirectScanQuery query)
		{
			// The given query replaces the cached one, so Query afterwards returns it.
			this.query = query;
			InitQuery(this.query);
			return this.Query.Load();
		}
		
		private DirectScanQuery query;		
	}
}
