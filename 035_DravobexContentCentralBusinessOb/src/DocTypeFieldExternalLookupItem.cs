/*
 * Wraps one stored external-lookup item as an EntitySpaces entity. It gives the string columns
 * Type, Boolean and Operator typed enum views, and it translates the operator into the text each
 * query target expects. AddNew places a new item at group 0, order 0, which is the position
 * LoadFirstByDocTypeFieldExternalLookup searches for. The two UpTo properties load a parent record
 * on first read and register it with SetPreSave, so ApplyPreSaveKeys can copy the parent's Id into
 * the foreign key before a save. The collection loads a lookup's items sorted by group and then
 * item order, and each class keeps its query object in a private field until QueryReset clears it.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.ComponentModel;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeFieldExternalLookupItem : esDocTypeFieldExternalLookupItem
	{
		/// <summary>
		/// Calls the base first so the row exists before the defaults are written. The lookup id
		/// starts as Guid.Empty, Type is stored as the text "Field", and Group 0 with ItemOrder 0
		/// makes the item match LoadFirstByDocTypeFieldExternalLookup.
		/// </summary>
		public override void AddNew()
		{
			base.AddNew();

			DocTypeFieldExternalLookupId = Guid.Empty;
			Type = LookupType.Field.ToString();
			Group = 0;
			ItemOrder = 0;
		}

		/// <summary>
		/// Filters on the lookup id together with group 0 and order 0, so only the item at that
		/// exact position is loaded; items in other groups or orders are never returned here, even
		/// when no group-0 item exists. Returns the result of Load.
		/// </summary>
		public bool LoadFirstByDocTypeFieldExternalLookup(Guid docTypeFieldExternalLookupId)
		{
			DocTypeFieldExternalLookupItemQuery q = Query;
			q.Where(
				q.And(
					q.DocTypeFieldExternalLookupId.Equal(docTypeFieldExternalLookupId),
					q.Group.Equal(0),
					q.ItemOrder.Equal(0)
				)
			);
			return q.Load();
		}

		/// <summary>
		/// Parses the stored text without regard to case, so "field" and "Field" both give
		/// LookupType.Field. Enum.Parse throws when Type is null or holds a name outside the enum.
		/// The setter stores the member name.
		/// </summary>
		public LookupType TypeEnum
		{
			get { return (LookupType)Enum.Parse(typeof(LookupType), Type, true); }
			set { Type = value.ToString(); }
		}

		/// <summary>
		/// A null or empty Boolean column reads as null instead of throwing. Setting null writes
		/// the nullable's ToString(), an empty string, which the getter reads back as null.
		/// </summary>
		public BooleanType? BooleanEnum
		{
			get
			{
				if (string.IsNullOrEmpty(Boolean))
					return null;
				else
					return (BooleanType)Enum.Parse(typeof(BooleanType), Boolean, true);
			}
			set { Boolean = value.ToString(); }
		}

		/// <summary>
		/// Same null handling as BooleanEnum: an empty Operator column gives null, and setting null
		/// stores an empty string.
		/// </summary>
		public OperatorType? OperatorEnum
		{
			get
			{
				if (string.IsNullOrEmpty(Operator))
					return null;
				else
					return (OperatorType)Enum.Parse(typeof(OperatorType), Operator, true);
			}
			set { Operator = value.ToString(); }
		}

		/// <summary>
		/// NOT becomes "AND NOT" so that it joins onto the preceding condition. AND and OR pass
		/// through as their stored text, and an empty column returns the stored value unchanged.
		/// </summary>
		public string BooleanForQuery
		{
			get
			{
				if (BooleanEnum == DocTypeFieldExternalLookupItem.BooleanType.NOT)
					return "AND NOT";
				else
					return Boolean;
			}
		}

		/// <summary>
		/// Maps only EQ to "=" and LIKE to "CONTAINS". Every other operator, and a null
		/// OperatorEnum, gives an empty string instead of an error.
		/// </summary>
		public string GetOperatorForWorkdayQuery()
		{
			string oprt = "";
			switch (OperatorEnum)
			{
				case OperatorType.EQ:
					oprt = "=";
					break;
				case OperatorType.LIKE:
					oprt = "CONTAINS";
					break;
			}
			return oprt;
		}

		/// <summary>
		/// Same mapping as GetOperatorForWorkdayQuery: EQ becomes "=", LIKE becomes "CONTAINS", and
		/// anything else becomes an empty string.
		/// </summary>
		public string GetOperatorForQuickBooksDesktopQuery()
		{
			string oprt = "";
			switch (OperatorEnum)
			{
				case OperatorType.EQ:
					oprt = "=";
					break;
				case OperatorType.LIKE:
					oprt = "CONTAINS";
					break;
			}
			return oprt;
		}

		/// <summary>
		/// Covers every operator except SIMILAR_TO. NOTEQ is written as "!=" and LIKE as
		/// "CONTAINS". The default branch returns an empty string for SIMILAR_TO and for a null
		/// OperatorEnum.
		/// </summary>
		public string GetOperatorForSage50Query()
		{
			string oprt;
			switch (OperatorEnum)
			{
				case OperatorType.EQ:
					oprt = "=";
					break;
				case OperatorType.NOTEQ:
					oprt = "!=";
					break;
				case OperatorType.LIKE:
					oprt = "CONTAINS";
					break;
				case OperatorType.GT:
					oprt = ">";
					break;
				case OperatorType.GTE:
					oprt = ">=";
					break;
				case OperatorType.LT:
					oprt = "<";
					break;
				case OperatorType.LTE:
					oprt = "<=";
					break;
				default:
					oprt = "";
					break;
			}
			return oprt;
		}

		/// <summary>
		/// LIKE stays "LIKE" here, unlike the "CONTAINS" of the Workday, QuickBooks Desktop and
		/// Sage 50 variants. Operators other than EQ and LIKE give an empty string.
		/// </summary>
		public string GetOperatorForQuickBooksOnlineQuery()
		{
			string oprt = "";
			switch (OperatorEnum)
			{
				case OperatorType.EQ:
					oprt = "=";
					break;
				case OperatorType.LIKE:
					oprt = "LIKE";
					break;
			}
			return oprt;
		}

		/// <summary>
		/// The command object matters only for NOTEQ: an ExcelOdbcDataSourceCommand gets
		/// "&lt;&gt;", and any other command, including null, gets "!=". SIMILAR_TO is returned as
		/// the literal word "SIMILAR_TO". A null OperatorEnum gives an empty string.
		/// </summary>
		public string GetOperatorForQuery(Dravobex.NetExt.Data.Odbc.OdbcDataSourceCommand odsc)
		{
			string oprt = "";
			switch (OperatorEnum)
			{
				case OperatorType.EQ:
					oprt = "=";
					break;
				case OperatorType.NOTEQ:
					if (odsc is Dravobex.NetExt.Data.Odbc.ExcelOdbcDataSourceCommand)
						oprt = "<>";
					else
						oprt = "!=";
					break;
				case OperatorType.LIKE:
					oprt = "LIKE";
					break;
				case OperatorType.GT:
					oprt = ">";
					break;
				case OperatorType.GTE:
					oprt = ">=";
					break;
				case OperatorType.LT:
					oprt = "<";
					break;
				case OperatorType.LTE:
					oprt = "<=";
					break;
				case OperatorType.SIMILAR_TO:
					oprt = "SIMILAR_TO";
					break;
			}
			return oprt;
		}

		/// <summary>
		/// Static, so it needs only an OperatorType and no entity. Each of the eight operators maps
		/// to its localized display text, and a value outside the enum gives an empty string.
		/// </summary>
		public static string GetOperatorForUI(OperatorType operatorType)
		{
			string oprt = "";
			switch (operatorType)
			{
				case OperatorType.EQ:
					oprt = LocalizedResources.SR_DocTypeFieldExternalLookupItem_GetOperatorForUI_Eq;
					break;
				case OperatorType.NOTEQ:
					oprt = LocalizedResources.SR_DocTypeFieldExternalLookupItem_GetOperatorForUI_NotEq;
					break;
				case OperatorType.LIKE:
					oprt = LocalizedResources.SR_DocTypeFieldExternalLookupItem_GetOperatorForUI_Like;
					break;
				case OperatorType.GT:
					oprt = LocalizedResources.SR_DocTypeFieldExternalLookupItem_GetOperatorForUI_GT;
					break;
				case OperatorType.GTE:
					oprt = LocalizedResources.SR_DocTypeFieldExternalLookupItem_GetOperatorForUI_Gte;
					break;
				case OperatorType.LT:
					oprt = LocalizedResources.SR_DocTypeFieldExternalLookupItem_GetOperatorForUI_LT;
					break;
				case OperatorType.LTE:
					oprt = LocalizedResources.SR_DocTypeFieldExternalLookupItem_GetOperatorForUI_Lte;
					break;
				case OperatorType.SIMILAR_TO:
					oprt = LocalizedResources.SR_DocTypeFieldExternalLookupItem_GetOperatorForUI_SimilarTo;
					break;
			}
			return oprt;
		}

		/// <summary>
		/// Falls back to 0.85 only when SimilarityThreshold is null. A stored value, including 0,
		/// is returned as is, so 0.6 stays 0.6.
		/// </summary>
		public decimal GetEffectiveSimilarityThreshold()
		{
			return (SimilarityThreshold != null) ? (decimal)SimilarityThreshold : (decimal)0.85;
		}

		/// <summary>
		/// The member names are stored as text in the Boolean column and parsed back by name, so
		/// renaming a member stops existing rows from parsing.
		/// </summary>
		public enum BooleanType
		{
			AND, OR, NOT
		}

		/// <summary>
		/// Stored by name in the Type column through TypeEnum, so names must stay stable.
		/// </summary>
		public enum LookupType
		{
			Field, Static, Group
		}

		/// <summary>
		/// Stored by name in the Operator column. Each GetOperatorFor method maps these names to
		/// target-specific text.
		/// </summary>
		public enum OperatorType
		{
			EQ, NOTEQ, LIKE, GT, GTE, LT, LTE, SIMILAR_TO
		}

		#region DataFarm ORM

		/// <summary>
		/// On first read with a non-null DocTypeFieldId, it creates a DocTypeField on this entity's
		/// named connection, registers it for pre-save and loads it by Id. Later reads return the
		/// cached object without checking DocTypeFieldId again. A null id returns null without a
		/// query.
		/// </summary>
		[XmlIgnore]
		public DocTypeField UpToDocTypeFieldByDocTypeFieldId
		{
			get
			{
				if (_UpToDocTypeFieldByDocTypeFieldId == null && DocTypeFieldId != null)
				{
					_UpToDocTypeFieldByDocTypeFieldId = new DocTypeField();
					_UpToDocTypeFieldByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId", _UpToDocTypeFieldByDocTypeFieldId);
					_UpToDocTypeFieldByDocTypeFieldId.Query.Where(_UpToDocTypeFieldByDocTypeFieldId.Query.Id == DocTypeFieldId);
					_UpToDocTypeFieldByDocTypeFieldId.Query.Load();
				}

				return _UpToDocTypeFieldByDocTypeFieldId;
			}

			// Removes the old pre-save registration first. A null value then clears both the key
			// and the cache; otherwise the key takes value.Id and the new parent is registered.
			// PropertyChanged fires only when the assigned object differs from the cached one.
			set
			{
				this.RemovePreSave("UpToDocTypeFieldByDocTypeFieldId");

				bool changed = _UpToDocTypeFieldByDocTypeFieldId != value;

				if(value == null)
				{
					this.DocTypeFieldId = null;
					_UpToDocTypeFieldByDocTypeFieldId = null;
				}
				else
				{
					this.DocTypeFieldId = value.Id;
					_UpToDocTypeFieldByDocTypeFieldId = value;
					this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId", _UpToDocTypeFieldByDocTypeFieldId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
				}
			}
		}
		/// <summary>
		/// Same lazy-load and assignment pattern as UpToDocTypeFieldByDocTypeFieldId, keyed on
		/// DocTypeFieldExternalLookupId with a DocTypeFieldExternalLookup parent.
		/// </summary>
		[XmlIgnore]
		public DocTypeFieldExternalLookup UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId
		{
			get
			{
				if (_UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId == null && DocTypeFieldExternalLookupId != null)
				{
					_UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId = new DocTypeFieldExternalLookup();
					_UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId", _UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId);
					_UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId.Query.Where(_UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId.Query.Id == DocTypeFieldExternalLookupId);
					_UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId.Query.Load();
				}

				return _UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId;
			}

			set
			{
				this.RemovePreSave("UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId");

				bool changed = _UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId != value;

				if(value == null)
				{
					this.DocTypeFieldExternalLookupId = null;
					_UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId = null;
				}
				else
				{
					this.DocTypeFieldExternalLookupId = value.Id;
					_UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId = value;
					this.SetPreSave("UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId", _UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId");
				}
			}
		}

		/// <summary>
		/// Returns an empty list, so no child properties are reported to the base class.
		/// </summary>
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
			// For a row not marked deleted, each cached parent's current Id is copied into its
			// foreign key, so a key the parent received during its own save is picked up. A parent
			// that was never read or assigned leaves its key untouched.
			if (!this.es.IsDeleted && _UpToDocTypeFieldByDocTypeFieldId != null)
			{
				this.DocTypeFieldId = _UpToDocTypeFieldByDocTypeFieldId.Id;
			}
			if (!this.es.IsDeleted && _UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId != null)
			{
				this.DocTypeFieldExternalLookupId = _UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId.Id;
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
		/// for the parent super class during hierarchical PostSave.
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
		}

		#endregion

		#region Generated code below here; DO NOT MODIFY!
		
		public DocTypeFieldExternalLookupItem()
		{
		}
	
		/// <summary>
		/// Wraps an already loaded DataRow; the collection's CreateEntityForCollection uses it.
		/// </summary>
		public DocTypeFieldExternalLookupItem(DataRow row)
			: base(row)
		{
		}

		protected override IMetadata Meta
		{
			get
			{
				return DocTypeFieldExternalLookupItemMetadata.Meta();
			}
		}
		
		/// <summary>
		/// Shares the cached query field with Query, so both return the same object until
		/// QueryReset.
		/// </summary>
		protected override esDocTypeFieldExternalLookupItemQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new DocTypeFieldExternalLookupItemQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		[Browsable(false)]
		public DocTypeFieldExternalLookupItemQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new DocTypeFieldExternalLookupItemQuery();
					InitQuery(this.query);
				}
		
				return this.query;
			}
		}
		
		/// <summary>
		/// The next Query read then builds a fresh query, which drops any Where or OrderBy added
		/// earlier.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Replaces the cached query with the caller's, initializes it for this entity and loads
		/// through it. The passed query stays cached for later Query reads.
		/// </summary>
		public bool Load(DocTypeFieldExternalLookupItemQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		/// <summary>
		/// Lazily created query shared by Query, GetDynamicQuery and Load; it is null until first
		/// use or after QueryReset.
		/// </summary>
		private DocTypeFieldExternalLookupItemQuery query;		
		#endregion		
	}

	[Serializable]
	[XmlType("DocTypeFieldExternalLookupItemCollection")]
	public class DocTypeFieldExternalLookupItemCollection : esDocTypeFieldExternalLookupItemCollection, IEnumerable<DocTypeFieldExternalLookupItem>
	{
		#region Custom Methods
		/// <summary>
		/// Restricts to one lookup and one group and sorts by ItemOrder ascending. Returns the
		/// result of Load.
		/// </summary>
		public bool LoadByDocTypeFieldExternalLookupAndGroup(Guid docTypeFieldExternalLookupId, int group)
		{
			this.Query.Where(this.Query.And(this.Query.DocTypeFieldExternalLookupId.Equal(docTypeFieldExternalLookupId), this.Query.Group.Equal(group)));
			this.Query.OrderBy(this.Query.ItemOrder.Ascending);
			return this.Query.Load();
		}

		/// <summary>
		/// Sorts by Group and then ItemOrder, so items at (group 1, order 0), (0, 1) and (0, 0)
		/// come back as (0, 0), (0, 1), (1, 0).
		/// </summary>
		public bool LoadByDocTypeFieldExternalLookup(Guid docTypeFieldExternalLookupId)
		{
			this.Query.Where(this.Query.DocTypeFieldExternalLookupId.Equal(docTypeFieldExternalLookupId));
			this.Query.OrderBy(this.Query.Group.Ascending, this.Query.ItemOrder.Ascending);
			return this.Query.Load();
		}
		#endregion

		#region Generated code below here; DO NOT MODIFY!
		
		public DocTypeFieldExternalLookupItemCollection()
		{
		}

		/// <summary>
		/// Copies the entities into a new List. Adding or removing list entries leaves the
		/// collection unchanged, though both hold the same entity objects.
		/// </summary>
		public static implicit operator List<DocTypeFieldExternalLookupItem>(DocTypeFieldExternalLookupItemCollection coll)
		{
			List<DocTypeFieldExternalLookupItem> list = new List<DocTypeFieldExternalLookupItem>();
			foreach (DocTypeFieldExternalLookupItem emp in coll)
			{
				list.Add(emp);
			}
			return list;
		}

		protected override IMetadata Meta
		{
			get
			{
				return DocTypeFieldExternalLookupItemMetadata.Meta();
			}
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new DocTypeFieldExternalLookupItemQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}

		/// <summary>
		/// Factory hooks the base collection calls to build its elements, either from a loaded
		/// DataRow or empty.
		/// </summary>
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new DocTypeFieldExternalLookupItem(row);
		}

		protected override esEntity CreateEntity()
		{
			return new DocTypeFieldExternalLookupItem();
		}

		[Browsable(false)]
		public DocTypeFieldExternalLookupItemQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new DocTypeFieldExternalLookupItemQuery();
					InitQuery(this.query);
				}
		
				return this.query;
			}
		}
		
		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(DocTypeFieldExternalLookupItemQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		/// <summary>
		/// Hides the base AddNew so callers receive the typed entity without a cast.
		/// </summary>
		public new DocTypeFieldExternalLookupItem AddNew()
		{
			DocTypeFieldExternalLookupItem entity = base.AddNewEntity() as DocTypeFieldExternalLookupItem;
			return entity;
		}

		/// <summary>
		/// Delegates to the base lookup and casts with as, so a miss or a different type gives
		/// null.
		/// </summary>
		public new DocTypeFieldExternalLookupItem FindByPrimaryKey(Guid id)
		{
			return base.FindByPrimaryKey(id) as DocTypeFieldExternalLookupItem;
		}

		/// <summary>
		/// Walks the non-generic enumerator and casts each element with as, so an element of
		/// another type yields null instead of throwing.
		/// </summary>
		IEnumerator<DocTypeFieldExternalLookupItem> IEnumerable<DocTypeFieldExternalLookupItem>.GetEnumerator()
		{
			IEnumerable iterable = (IEnumerable)this;
			IEnumerator iterator = iterable.GetEnumerator();
			while (iterator.MoveNext())
			{
				yield return iterator.Current as DocTypeFieldExternalLookupItem;
			}
		}
		
		private DocTypeFieldExternalLookupItemQuery query;		
		#endregion		
	}

	[Serializable]
	public class DocTypeFieldExternalLookupItemQuery : esDocTypeFieldExternalLookupItemQuery
	{
		public DocTypeFieldExternalLookupItemQuery()
		{
		}

		/// <summary>
		/// The join alias names this query when it is joined into another query.
		/// </summary>
		public DocTypeFieldExternalLookupItemQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
