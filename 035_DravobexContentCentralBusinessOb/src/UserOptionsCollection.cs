/*
 * Collection of UserOptions rows keyed by a user's Guid. It keeps one UserOptionsQuery per
 * instance, created on first use, and builds UserOptions entities for the loaded rows. It can be
 * enumerated as UserOptions or converted to a List.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Resources;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("UserOptionsCollection")]
	public class UserOptionsCollection : esUserOptionsCollection, IEnumerable<UserOptions>
	{
		/// <summary>
		/// Query, GetDynamicQuery and Load share this field. It is null until first use or after
		/// QueryReset.
		/// </summary>
		private UserOptionsQuery query;
		
		public UserOptionsCollection()
		{
		}
		
		/// <summary>
		/// Conversion operator to convert UserOptionsCollection to List of UserOptionss
		/// </summary>
		public static implicit operator List<UserOptions>(UserOptionsCollection coll)
		{
			// Copies the entity references into a new list.
			List<UserOptions> list = new List<UserOptions>();

			foreach (UserOptions emp in coll)
			{
  				list.Add(emp);
			}
			return list;
		}
		
		#region Private Methods

		#endregion
		
		#region Query Logic
		protected override IMetadata Meta
		{
			get { return UserOptionsMetadata.Meta(); }
		}	

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new UserOptionsQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}
		#endregion

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new UserOptions(row);
		}
		protected override esEntity CreateEntity()
		{
			return new UserOptions();
		}
		
		[Browsable(false)]
		public UserOptionsQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new UserOptionsQuery();
					this.InitQuery(this.query);
				}

				return this.query;
			}
		}
		
		public void QueryReset()
		{
			this.query = null;
		}
		
		/// <summary>
		/// Replaces the cached query with the caller's and loads through it. Query returns it
		/// afterwards until QueryReset is called.
		/// </summary>
		public bool Load(UserOptionsQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		
		public UserOptions AddNew()
		{
			UserOptions entity = this.AddNewEntity() as UserOptions;
			
			return entity;
		}

		/// <summary>
		/// The primary key here is the user id, so this finds the options row for one user.
		/// </summary>
		public UserOptions FindByPrimaryKey(System.Guid userId)
		{
			return this.FindByPrimaryKey((object)userId) as UserOptions;
		}

		#region IEnumerable<UserOptions> Members

		/// <summary>
		/// Wraps the non-generic enumerator. Items that are not UserOptions come back as null.
		/// </summary>
		IEnumerator<UserOptions> IEnumerable<UserOptions>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			System.Collections.IEnumerator baseEnumerator = enumerable.GetEnumerator();
			
			while (baseEnumerator.MoveNext())
			{
				yield return baseEnumerator.Current as UserOptions;
			}
		}

		#endregion
		
	}
}
