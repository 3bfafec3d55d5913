/*
 * Represents one dashboard widget placed for a user. Its kind is stored as text in
 * DashboardItemType, and its settings, if any, as XML in the Xml column. Each factory method fills
 * in the user, kind and settings object, places the item in column 0 with a high item order, and
 * saves. Save serializes the settings object before the base save, and reading Widget reverses
 * this once by choosing the settings class from the stored kind. Only the approval-stage-totals,
 * search, global-field-search and folder kinds carry settings; the queue, recent-favorites and
 * checked-out kinds store none.
 */
using System;
using System.Data;
using System.Text;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Xml;
using System.IO;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UserDashboardItem : esUserDashboardItem
	{
        /// <summary>
        /// Base settings class. XmlSerializer needs the public parameterless constructors here and
        /// in each subclass to rebuild them from XML.
        /// </summary>
        [Serializable]
        public class WidgetClass
        {
            public WidgetType Type { get; set; }
            
            public WidgetClass() { }

            public WidgetClass(WidgetType type)
            {
                Type = type;
            }
        }
            
        [Serializable]
        public class ApprovalProcessStageTotalsWidget : WidgetClass
        {
            /// <summary>
            /// The stored setting is this id. ApprovalProcess loads the process by primary key on
            /// first read and caches it in the field.
            /// </summary>
            public Guid ApprovalProcessId { get; set; }
            
            private ApprovalProcess _approvalProcess;
            public ApprovalProcess ApprovalProcess
            {
                get
                {
                    if (_approvalProcess == null)
                    {
                        _approvalProcess = new ApprovalProcess();
                        _approvalProcess.LoadByPrimaryKey(this.ApprovalProcessId);
                    }
                    return _approvalProcess;
                }
            }

            public ApprovalProcessStageTotalsWidget() { }

            public ApprovalProcessStageTotalsWidget(Guid approvalProcessId)
                : base(WidgetType.Search)
            {
                ApprovalProcessId = approvalProcessId;
            }
        }
            
        [Serializable]
        public class SearchWidget : WidgetClass
        {
            /// <summary>
            /// Null means no catalog is selected; Catalog then stays null and CatalogName returns
            /// null.
            /// </summary>
            public Guid? CatalogId { get; set; }
            private Catalog _catalog;
            private Catalog Catalog
            {
                get
                {
                    // Loads the catalog once by primary key and caches it; this private property
                    // only feeds CatalogName.
                    if (_catalog == null && CatalogId != null)
                    {
                        _catalog = new Catalog();
                        _catalog.LoadByPrimaryKey((Guid)CatalogId);
                    }
                    return _catalog;
                }
            }
            public string CatalogName
            {
                get
                {
                    return Catalog == null ? null : Catalog.Name;
                }
            }

            public SearchWidget() { }

            public SearchWidget(Guid? catalogId)
                : base(WidgetType.Search)
            {
                CatalogId = catalogId;
            }
        }
            
        [Serializable]
        public class GlobalFieldSearchWidget : WidgetClass
        {
            public Guid GlobalFieldId { get; set; }

            /// <summary>
            /// Unlike the other lookups, this one is not cached. Each read creates a new
            /// DocTypeField and queries it again, returning null when no row has GlobalFieldId.
            /// </summary>
            public DocTypeField GlobalField
            {
                get
                {
                    var docTypeField = new DocTypeField();
                    if (!docTypeField.LoadByPrimaryKey(this.GlobalFieldId))
                        return null;
                    return docTypeField;
                }
            }

            public string ResultSort { get; set; }

            /// <summary>
            /// Catalog ids and names are kept as a list of pairs because XmlSerializer cannot write
            /// a Dictionary; Entry_GuidNullable_String converts between the two.
            /// </summary>
            public List<Entry_GuidNullable_String> CatalogIdsAndNames { get; set; }

            public GlobalFieldSearchWidget() { }

            public GlobalFieldSearchWidget(Guid globalFieldId, List<Entry_GuidNullable_String> catalogIdsAndNames)
                : base(WidgetType.Search)
            {
                GlobalFieldId = globalFieldId;
                CatalogIdsAndNames = catalogIdsAndNames;
            }
        }
            
        [Serializable]
        public class FolderWidget : WidgetClass
        {
            /// <summary>
            /// CatalogId is required, and the factory rejects null; the two folder ids are
            /// optional.
            /// </summary>
            public Guid CatalogId { get; set; }

            public Guid? DocumentFolderId { get; set; }

            public Guid? CatalogFolderToCatalogId { get; set; }

            public FolderWidget() { }

            public FolderWidget(Guid catalogId, Guid? catalogFolderToCatalogId, Guid? documentFolderId)
                : base(WidgetType.Search)
            {
                CatalogId = catalogId;
                CatalogFolderToCatalogId = catalogFolderToCatalogId;
                DocumentFolderId = documentFolderId;
            }
        }

        /// <summary>
        /// Key/value pair with a nullable Guid key that XmlSerializer can write; it carries the
        /// catalog list of GlobalFieldSearchWidget.
        /// </summary>
        public class Entry_GuidNullable_String
        {
            public Guid? Key { get; set; }
            public string Value { get; set; }

            public Entry_GuidNullable_String() { }

            public Entry_GuidNullable_String(Guid? key, string value)
            {
                Key = key;
                Value = value;
            }

            /// <summary>
            /// Copies each dictionary entry into a pair, in the dictionary's enumeration order.
            /// </summary>
            public static List<Entry_GuidNullable_String> GetListFromDictionary(Dictionary<Guid?, string> source)
            {
                var list = new List<Entry_GuidNullable_String>();
                foreach (var entry in source)
                    list.Add(new Entry_GuidNullable_String(entry.Key, entry.Value));
                return list;
            }

            /// <summary>
            /// Rebuilds a dictionary from the pairs. Dictionary.Add throws on a repeated key and on
            /// a pair whose Key is null, and a null source list throws as well.
            /// </summary>
            public static Dictionary<Guid?, string> ConvertListToDictionary(List<Entry_GuidNullable_String> source)
            {
                var dictionary = new Dictionary<Guid?, string>();
                foreach (var entry in source)
                    dictionary.Add(entry.Key, entry.Value);
                return dictionary;
            }
        }

        /// <summary>
        /// These member names are what DashboardItemType stores, because DashboardItemTypeEnum
        /// writes value.ToString() and reads with Enum.TryParse. Renaming a member stops rows saved
        /// under the old name from parsing.
        /// </summary>
        public enum WidgetType
        {
            ApprovalProcessStageTotals,
            ApprovalQueue,
            CheckedOut,
            CodingQueue,
            Folder,
            GlobalFieldSearch,
            RecentFavorites,
            Search,
            WorkQueue,
            SignatureQueue
        }

        /// <summary>
        /// Settings object for this item. The factory methods set it before Save, or Widget fills
        /// it lazily from Xml.
        /// </summary>
        private WidgetClass _widget;
        
        /// <summary>
        /// Serializes the settings with their runtime type, so subclass properties are included,
        /// and replaces Xml before the base save. With no settings object, as for the queue kinds
        /// or a loaded item never read through Widget, Xml is left as it was.
        /// </summary>
        public override void Save()
        {
            // Save widget to Xml

            if (_widget != null)
            {
                // Xml
                var serializer = new XmlSerializer(_widget.GetType());
                var stringBuilder = new StringBuilder();
                using (System.IO.TextWriter writer = new System.IO.StringWriter(stringBuilder))
                {
                    serializer.Serialize(writer, _widget);
                }
                
                Xml = stringBuilder.ToString();
            }

            base.Save();
        }

        public static UserDashboardItem CreateAndSaveNewApprovalProcessStageTotalsWidget(
            Guid userId,
            Guid approvalProcessId)
        {
            var item = new UserDashboardItem();
            item.UserId = userId;
            item.DashboardItemTypeEnum = WidgetType.ApprovalProcessStageTotals;
            item._widget = new ApprovalProcessStageTotalsWidget(approvalProcessId);
            item.Column = 0;
            // An order of 999999 puts the new item after existing items with smaller orders when a
            // column is sorted by ItemOrder ascending.
            item.ItemOrder = 999999;
            item.Save();
            return item;
        }

        public static UserDashboardItem CreateAndSaveNewSearchWidget(Guid userId, Guid? catalogId = null)
        {
            var item = new UserDashboardItem();
            item.UserId = userId;
            item.DashboardItemTypeEnum = WidgetType.Search;
            item._widget = new SearchWidget(catalogId);
            item.Column = 0;
            item.ItemOrder = 999999;
            item.Save();
            return item;
        }

        public static UserDashboardItem CreateAndSaveNewGlobalFieldSearchWidget(
            Guid userId,
            Guid globalFieldId,
            List<Entry_GuidNullable_String> catalogIdsAndNames)
        {
            var item = new UserDashboardItem();
            item.UserId = userId;
            item.DashboardItemTypeEnum = WidgetType.GlobalFieldSearch;
            item._widget = new GlobalFieldSearchWidget(globalFieldId, catalogIdsAndNames);
            item.Column = 0;
            item.ItemOrder = 999999;
            item.Save();
            return item;
        }

        public static UserDashboardItem CreateAndSaveNewFolderWidget(Guid userId, Guid? catalogId, Guid? catalogFolderToCatalogId = null, Guid? documentFolderId = null)
        {
            // Checked before anything is created, so a missing catalog saves nothing.
            if (catalogId == null)
                throw new ArgumentNullException("catalogId", "A catalog is required to create a folder widget.");

            var item = new UserDashboardItem();
            item.UserId = userId;
            item.DashboardItemTypeEnum = WidgetType.Folder;
            item._widget = new FolderWidget((Guid)catalogId, catalogFolderToCatalogId, documentFolderId);
            item.Column = 0;
            item.ItemOrder = 999999;
            item.Save();
            return item;
        }

        public static UserDashboardItem CreateAndSaveNewApprovalQueueWidget(Guid userId)
        {
            // The queue-style kinds get no settings object, so Save writes no XML and Widget
            // returns null for them.
            var item = new UserDashboardItem();
            item.UserId = userId;
            item.DashboardItemTypeEnum = WidgetType.ApprovalQueue;
            item.Column = 0;
            item.ItemOrder = 999999;
            item.Save();
            return item;
        }

        public static UserDashboardItem CreateAndSaveNewRecentFavoritesWidget(Guid userId)
        {
            var item = new UserDashboardItem();
            item.UserId = userId;
            item.DashboardItemTypeEnum = WidgetType.RecentFavorites;
            item.Column = 0;
            item.ItemOrder = 999999;
            item.Save();
            return item;
        }

        public static UserDashboardItem CreateAndSaveNewSignatureQueueWidget(Guid userId)
        {
            var item = new UserDashboardItem();
            item.UserId = userId;
            item.DashboardItemTypeEnum = WidgetType.SignatureQueue;
            item.Column = 0;
            item.ItemOrder = 999999;
            item.Save();
            return item;
        }

        public static UserDashboardItem CreateAndSaveNewCodingQueueWidget(Guid userId)
        {
            var item = new UserDashboardItem();
            item.UserId = userId;
            item.DashboardItemTypeEnum = WidgetType.CodingQueue;
            item.Column = 0;
            item.ItemOrder = 999999;
            item.Save();
            return item;
        }

        public static UserDashboardItem CreateAndSaveNewWorkQueueWidget(Guid userId)
        {
            var item = new UserDashboardItem();
            item.UserId = userId;
            item.DashboardItemTypeEnum = WidgetType.WorkQueue;
            item.Column = 0;
            item.ItemOrder = 999999;
            item.Save();
            return item;
        }

        public static UserDashboardItem CreateAndSaveNewCheckedOutWidget(Guid userId)
        {
            var item = new UserDashboardItem();
            item.UserId = userId;
            item.DashboardItemTypeEnum = WidgetType.CheckedOut;
            item.Column = 0;
            item.ItemOrder = 999999;
            item.Save();
            return item;
        }

        /// <summary>
        /// Deserializes Xml as T. Any failure, including null Xml, becomes a plain Exception with a
        /// fixed prefix followed by the inner message.
        /// </summary>
        private T GetWidgetFromXml<T>()
        {
            try
            {
                // Xml
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                using (TextReader reader = new StringReader(Xml))
                {
                    return (T)serializer.Deserialize(reader);
                }
            }
            catch (Exception exc)
            {
                throw new Exception("Widget could not be loaded from Xml. " + exc.Message);
            }
        }

        /// <summary>
        /// The getter returns null for empty or unrecognized text instead of throwing; numeric text
        /// also parses, so "3" gives CodingQueue. The setter writes an empty string for null,
        /// because a Nullable with no value returns "" from ToString.
        /// </summary>
        public WidgetType? DashboardItemTypeEnum
        {
            get
            {
                WidgetType asEnum;
                if (!string.IsNullOrEmpty(DashboardItemType) && Enum.TryParse(DashboardItemType, out asEnum))
                    return asEnum;
                return null;
            }

            set
            {
                DashboardItemType = value.ToString();
            }
        }

        /// <summary>
        /// Deserializes once and caches the result in _widget. Kinds outside the four that have
        /// settings, and unknown kinds, leave it null, and malformed Xml throws from
        /// GetWidgetFromXml. The chosen class must match the one Save wrote, since the XML root
        /// element is named after that class.
        /// </summary>
        public WidgetClass Widget
        {
            get
            {
                if (_widget == null)
                {
                    // Apply widget type
                    switch (DashboardItemTypeEnum)
                    {
                        case WidgetType.ApprovalProcessStageTotals:
                            _widget = GetWidgetFromXml<ApprovalProcessStageTotalsWidget>();
                            break;
                        case WidgetType.Search:
                            _widget = GetWidgetFromXml<SearchWidget>();
                            break;
                        case WidgetType.GlobalFieldSearch:
                            _widget = GetWidgetFromXml<GlobalFieldSearchWidget>();
                            break;
                        case WidgetType.Folder:
                            _widget = GetWidgetFromXml<FolderWidget>();
                            break;
                    }
                }

                return _widget;
            }
        }
		
		#region UpToUserByUserId - Many To One
		
		/// <summary>
		/// Same lazy User lookup and pre-save handling as on the challenge item. It loads by UserId
		/// on first read when UserId is set, and the setter keeps UserId and the cached User
		/// together.
		/// </summary>
		[XmlIgnore]
		public User UpToUserByUserId
		{
			get
			{
				if(this._UpToUserByUserId == null 
					&& UserId != null					)
				{
					this._UpToUserByUserId = new User();
					this._UpToUserByUserId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
					this._UpToUserByUserId.Query.Where(this._UpToUserByUserId.Query.Id == this.UserId);
					this._UpToUserByUserId.Query.Load();
				}

				return this._UpToUserByUserId;
			}
			
			set
			{
				this.RemovePreSave("UpToUserByUserId");
				
				bool changed = this._UpToUserByUserId != value;

				if(value == null)
				{
					this.UserId = default(Guid?);
					this._UpToUserByUserId = null;
				}
				else
				{
					this.UserId = value.Id;
					this._UpToUserByUserId = value;
					this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToUserByUserId");
				}
			}
		}
		#endregion
		
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

			return props;
		}

		/// <summary>
		/// Copies the assigned User's Id into UserId before saving, unless this row is being
		/// deleted.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			if(!this.es.IsDeleted && this._UpToUserByUserId != null)
			{
				this.UserId = this._UpToUserByUserId.Id;
			}
		}
		
		protected override void ApplyPostSaveKeys()
		{
			
		}
		
		protected override void ApplyPostOneSaveKeys()
		{
			
		}

		#region Constructors
		public UserDashboardItem() { }
		public UserDashboardItem(DataRow row) : base(row) { }
		#endregion

		protected override IMetadata Meta
		{
			get
			{
				return UserDashboardItemMetadata.Meta();
			}
		}	
		
        /// <summary>
        /// Shares one lazily created query with the public Query property.
        /// </summary>
        protected override esUserDashboardItemQuery GetDynamicQuery()
                                                 {
			if (this.query == null)
			{
				this.query = new UserDashboardItemQuery();
				this.InitQuery(query);
			}
			return this.query;
		}
		
		[Browsable(false)]
		public UserDashboardItemQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new UserDashboardItemQuery();
					this.InitQuery(query);
				}
				
				return this.query;
			}
		}
		
		/// <summary>
		/// Clears the cached query so later loads start from a new one.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}
		
	
		/// <summary>
		/// Replaces the cached query with the given one, initializes it and loads through it.
		/// </summary>
		public bool Load(UserDashboardItemQuery query)
		{
			this.query = query;
			this.InitQuery(query);
			return this.Query.Load();
		}
		
		private UserDashboardItemQuery query;
	}
}
