/*
 * Collection of scan records that adds a bulk purge by age. DeleteOlderThan sends one
 * parameterized DELETE on the scan table, using a throwaway collection for the table name and the
 * command. Loaded rows become DirectScan entities through CreateEntityForCollection. Typed
 * enumeration and the List conversion wrap the base non-generic enumerator.
 */
#region Using directives

using System;
using System.Collections;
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
	[XmlType("DirectScanCollection")]
	public class DirectScanCollection : esDirectScanCollection, IEnumerable<DirectScan>
	{
		public DirectScanCollection()
		{
		}

		/// <summary>
		/// Convert a DirectScanCollection into a List of DirectScan.
		/// </summary>
		public static implicit operator List<DirectScan>(DirectScanCollection coll)
		{
			List<DirectScan> list = new List<DirectScan>();
			
			foreach (DirectScan rec in (IEnumerable<DirectScan>)coll)
			{
				list.Add(rec);
			}
			
			return list;
		}

		public static int DeleteOlderThan(DateTime dtUtc)
		{
			DirectScanCollection col = new DirectScanCollection();
			// Removes every row whose CreatedUtc is strictly earlier than the cutoff, directly in
			// the database; entities already loaded in memory are not touched.
			string sql = string.Format(
				"DELETE FROM [{0}] WHERE ([{1}] < @dt)",
				col.es.Source, "CreatedUtc");

			esParameters p = new esParameters();
			// The cutoff travels as the @dt parameter rather than as text in the SQL; a cutoff
			// equal to a row's CreatedUtc keeps that row.
			p.Add("dt", dtUtc);
			
			// The return value is the affected row count reported by the command.
			return col.ExecuteNonQuery(esQueryType.Text, sql, p);
		}

		protected override IMetadata Meta
		{
			get { return DirectScanMetadata.Meta(); }
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new DirectScanQuery();
				InitQuery(this.query);
			}
			return this.query;
		}

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new DirectScan(row);
		}

		protected override esEntity CreateEntity()
		{
			return new DirectScan();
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
			this.query = query;
			InitQuery(this.query);
			return this.Query.Load();
		}

		public DirectScan AddNew()
		{
			// CreateEntity supplies a DirectScan, so this cast yields the new typed record.
			DirectScan entity = base.AddNewEntity() as DirectScan;
			return entity;
		}

		public DirectScan FindByPrimaryKey(Guid id)
		{
			return base.FindByPrimaryKey(id) as DirectScan;
		}
		
	#region IEnumerable<DirectScan> Members

		IEnumerator<DirectScan> IEnumerable<DirectScan>.GetEnumerator()
		{
			// The non-generic cast reaches the base enumerator; any item not a DirectScan is
			// yielded as null.
			IEnumerable enumerable = (IEnumerable)this;
			IEnumerator enumerator = enumerable.GetEnumerator();
			while (enumerator.MoveNext())
			{
				yield return enumerator.Current as DirectScan;
			}
		}

	#endregion
		
		private DirectScanQuery query;
	}
}
