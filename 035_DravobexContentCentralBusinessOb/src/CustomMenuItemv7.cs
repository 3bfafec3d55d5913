/*
 * Stores configurable custom menu items through EntitySpaces and turns each item into either a URL
 * or a queued external application run for one document. Each item owns CustomMenuItemv7Source
 * rows. GetURL concatenates the sources into a URL, filling Field and SystemField sources from a
 * Document or PostScanDocument, and MenuItemAbstract builds a preview with placeholders instead.
 * TryExternalApplicationRun sends the first source's external application to the workflow queue.
 * Extra options are kept as one XML string. The child and parent relationship properties load
 * lazily and cache their results, and the ApplyPreSaveKeys and ApplyPostSaveKeys overrides copy
 * keys between related rows around a save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using System.Web;
using System.Xml;
using System.Diagnostics;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
/// <summary>
/// Entity for one custom menu item, with lazily loaded child collections of sources and user
/// assignments.
/// </summary>
[Serializable]
public class CustomMenuItemv7 : esCustomMenuItemv7
{
    #region constants
    /// <summary>
    /// Each constant's value equals its own name; if one is used as a key for
    /// SetXmlKeyValuePairsFromOptions, it becomes an XML element name, so it must stay a valid XML
    /// name.
    /// </summary>
    public const string idLaunchWidth = "idLaunchWidth";
    public const string idLaunchHeight = "idLaunchHeight";
    public const string idLaunchResizable = "idLaunchResizable";
    public const string idLaunchDirectories = "idLaunchDirectories";
    public const string idLaunchToolbar = "idLaunchToolbar";
    public const string idLaunchMenubar = "idLaunchMenubar";
    public const string idLaunchScrollbars = "idLaunchScrollbars";
    public const string idLaunchLocation = "idLaunchLocation";
    public const string idLaunchStatus = "idLaunchStatus";
    #endregion constants

    /// <summary>
    /// The member name, not its number, is what gets stored in Type and parsed back by
    /// ItemTypeEnum.
    /// </summary>
    public enum ItemType
    {
        LaunchURL,
        ExternalApplicationRun
    }

    public ItemType ItemTypeEnum
    {
        get
        {
            // A null or empty Type reads as LaunchURL; any other text must match a member name
            // exactly or Enum.Parse throws.
            return !String.IsNullOrEmpty(this.Type) ? (ItemType)Enum.Parse(typeof(ItemType), this.Type) : ItemType.LaunchURL;
        }
        set
        {
            // Stores the member name, for example "ExternalApplicationRun", which is the form the
            // getter parses.
            this.Type = value.ToString();
        }
    }

    /// <summary>
    /// Only delegates to the base class.
    /// </summary>
    public override void AddNew()
    {
        base.AddNew();
    }
    public string EnabledString
    {
        get
        {
            // Enabled is read through .Value, so a null Enabled throws instead of yielding a
            // string.
            return this.Enabled.Value ? LocalizedResources.SR_Yes : LocalizedResources.SR_No;
        }
    }
    /// <summary>
    /// Builds a readable summary by reloading the sources from the database on every read, not from
    /// the cached relationship collection. For example, a Static source "view?id=" followed by a
    /// SystemField source "DocumentId" gives "view?id=&lt;DocumentId&gt;".
    /// </summary>
    public string MenuItemAbstract
    {
        get
        {
            string title = "";
            CustomMenuItemv7SourceCollection sources = new CustomMenuItemv7SourceCollection();
            // Id.Value requires a saved item; when the load returns false the summary stays empty.
            if (sources.LoadByCustomMenuItem(this.Id.Value))
            {
                switch (this.ItemTypeEnum)
                {
                    case ItemType.ExternalApplicationRun:
                        // Only the first source counts here, and it needs an
                        // ExternalApplicationId, because the UpTo property returns null without
                        // one and Name is read from it directly.
                        title = sources[0].UpToExternalApplicationByExternalApplicationId.Name;
                         
                        break;
                    case ItemType.LaunchURL:
                        foreach (CustomMenuItemv7Source source in sources)
                        {
                            // A source with an empty Type reads as Static, so it contributes its
                            // StaticValue.
                            switch (source.LaunchURLTypeEnum)
                            {
                                case CustomMenuItemv7Source.LaunchURLType.Static:
                                    title += source.StaticValue;
                                    break;
                                case CustomMenuItemv7Source.LaunchURLType.Field:
                                    title += "<" + source.DocTypeFieldName + ">";
                                    break;
                                case CustomMenuItemv7Source.LaunchURLType.SystemField:
                                    title += "<" + source.SystemFieldKey + ">";
                                    break;
                            }
                        }
                        break;
                }
            }
            return title;

        }
    }
    /// <summary>
    /// Builds the launch URL for one document by appending each source's piece in the order the
    /// collection yields them. docObject may be a Document or a PostScanDocument; for any other
    /// object, Field and SystemField sources add nothing while Static sources still do. Static text
    /// is never encoded. Substituted values are URL-encoded only when that source's UrlEncoded flag
    /// is set. For example, Static "search?q=" plus an encoded Field whose value is "A 12/3" gives
    /// "search?q=A+12%2f3".
    /// </summary>
    public string GetURL(object docObject)
    {
        string url = "";

        CustomMenuItemv7SourceCollection sources = new CustomMenuItemv7SourceCollection();
        if (sources.LoadByCustomMenuItem(this.Id.Value))
        {
            foreach (CustomMenuItemv7Source source in sources)
            {
                switch (source.LaunchURLTypeEnum)
                {
                    case CustomMenuItemv7Source.LaunchURLType.Static:
                        url += source.StaticValue;
                        break;

                    case CustomMenuItemv7Source.LaunchURLType.Field:
                        // Stays empty when the field name does not exist for the document's type,
                        // so the source is dropped rather than left as a placeholder.
                        string docTypeFieldValue = "";
                        // Each Field source costs its own lookup of the field definition by
                        // document type and field name.
                        DocTypeField docTypeField = new DocTypeField();
                        if (docObject is Document)
                        {
                            Document document = docObject as Document;
                            if (docTypeField.LoadByDocTypeAndName(document.DocTypeId.Value, source.DocTypeFieldName))
                            {
                                docTypeFieldValue = document.GetFieldData(docTypeField.Id.Value);
                            }
                        }
                        else if (docObject is PostScanDocument)
                        {
                            PostScanDocument postScanDocument = docObject as PostScanDocument;
                            if (docTypeField.LoadByDocTypeAndName(postScanDocument.DocTypeId.Value, source.DocTypeFieldName))
                            {
                                docTypeFieldValue = postScanDocument.GetFieldData(docTypeField.Id.Value);
                            }
                        }
                        // Empty values append nothing, not even an encoded empty string.
                        if (!String.IsNullOrEmpty(docTypeFieldValue))
                        {
                            // UrlEncoded.Value throws if the flag is null.
                            if (source.UrlEncoded.Value)
                            {
                                url += HttpUtility.UrlEncode(docTypeFieldValue);
                            }
                            else
                            {
                                url += docTypeFieldValue;
                            }
                        }
                        break;
            
                    case CustomMenuItemv7Source.LaunchURLType.SystemField:
                        // SystemFieldKey must hold an exact SystemFieldType member name; a null or
                        // unknown key makes Enum.Parse throw and aborts the whole URL.
                        CustomMenuItemv7Source.SystemFieldType systemFieldType = (CustomMenuItemv7Source.SystemFieldType)Enum.Parse(typeof(CustomMenuItemv7Source.SystemFieldType), source.SystemFieldKey);

                        string value = "";
                        if (docObject is Document)
                        {
                            Document document = docObject as Document;
                            switch (systemFieldType)
                            {
                                //document stuff
                                case CustomMenuItemv7Source.SystemFieldType.CatalogId:
                                    // Guid format "N" gives 32 hex digits without hyphens or
                                    // braces, in lowercase.
                                    value = document.UpToDocTypeByDocTypeId.CatalogId.Value.ToString("N").ToLowerInvariant();
                                    break;
                                case CustomMenuItemv7Source.SystemFieldType.CatalogName:
                                    value = document.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
                                    break;
                                case CustomMenuItemv7Source.SystemFieldType.CreationDate:
                                    // Format yields year, month, day, an underscore, then 24-hour
                                    // time, with no other separators, taken from the UTC value.
                                    value = document.CreatedUtc.Value.ToString("yyyyMMdd_HHmmss");
                                    break;
                                case CustomMenuItemv7Source.SystemFieldType.DocTypeId:
                                    value = document.DocTypeId.Value.ToString("N").ToLowerInvariant();
                                    break;
                                case CustomMenuItemv7Source.SystemFieldType.DocTypeName:
                                    value = document.UpToDocTypeByDocTypeId.Name;
                                    break;
                                case CustomMenuItemv7Source.SystemFieldType.DocumentId:
                                    value = document.Id.Value.ToString("N").ToLowerInvariant();
                                    break;
                                case CustomMenuItemv7Source.SystemFieldType.DocumentVersionId:
                                    // Uses the id of the document's current major version, not the
                                    // document id.
                                    value = document.CurrentVersionMajor.Id.Value.ToString("N").ToLowerInvariant();
                                    break;
                                case CustomMenuItemv7Source.SystemFieldType.FilePath:
                                    // The path comes from a static lookup by document id rather
                                    // than from a property of the loaded document.
                                    value = Document.GetDocPathByDocId(document.Id.Value);
                                    break;
                                case CustomMenuItemv7Source.SystemFieldType.ModifiedDate:
                                    value = document.ModifiedUtc.Value.ToString("yyyyMMdd_HHmmss");
                                    break;
                                default:
                                    break;
                            }
                                                       
                        }
                        else if (docObject is PostScanDocument)
                        {
                            PostScanDocument postScanDocument = docObject as PostScanDocument;
                            // For a post-scan document, ModifiedDate and DocumentVersionId
                            // (through default) leave value empty, so those sources add nothing to
                            // the URL.
                            switch (systemFieldType)
                            {
                                case CustomMenuItemv7Source.SystemFieldType.ModifiedDate:
                                default:
                                    break;
                                //document stuff
                                case CustomMenuItemv7Source.SystemFieldType.CatalogId:
                                    value = postScanDocument.UpToDocTypeByDocTypeId.CatalogId.Value.ToString("N").ToLowerInvariant();
                                    break;
                                case CustomMenuItemv7Source.SystemFieldType.CatalogName:
                                    value = postScanDocument.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
                                    break;
                                case CustomMenuItemv7Source.SystemFieldType.CreationDate:
                                    value = postScanDocument.CreatedUtc.Value.ToString("yyyyMMdd_HHmmss");
                                    break;
                                case CustomMenuItemv7Source.SystemFieldType.DocTypeId:
                                    value = postScanDocument.DocTypeId.Value.ToString("N").ToLowerInvariant();
                                    break;
                                case CustomMenuItemv7Source.SystemFieldType.DocTypeName:
                                    value = postScanDocument.UpToDocTypeByDocTypeId.Name;
                                    break;
                                case CustomMenuItemv7Source.SystemFieldType.DocumentId:
                                    value = postScanDocument.Id.Value.ToString("N").ToLowerInvariant();
                                    break;
                                case CustomMenuItemv7Source.SystemFieldType.FilePath:
                                    // Post-scan documents carry their own path property, unlike
                                    // Document, which needs the static lookup.
                                    value = postScanDocument.DocumentPath;
                                    break;
                            }
                        }
                        

                        if (!String.IsNullOrEmpty(value))
                        {
                            if (source.UrlEncoded.Value)
                            {
                                url += HttpUtility.UrlEncode(value);
                            }
                            else
                            {
                                url += value;
                            }
                        }
                        break;
                }
            }
        }
        return url;
    }

    /// <summary>
    /// Fire-and-forget wrapper: any failure is logged as a warning under the "Workflow" category
    /// and nothing is returned or thrown.
    /// </summary>
    public void ExternalApplicationRun(object docObject, User currentUser, Guid clickId)
    {
        string error;
        if (!TryExternalApplicationRun(docObject, currentUser, clickId, out error))
        {
            LogHelper.Log(error, TraceEventType.Warning, "Workflow");
        }
    }

    /// <summary>
    /// Queues this item's external application for one document and reports failure through the
    /// return value and error. It does not check ItemTypeEnum. It reads the cached relationship
    /// collection, unlike GetURL and MenuItemAbstract, so sources added in the database after the
    /// first read are not seen. Only the first source's ExternalApplicationId is used.
    /// </summary>
    public bool TryExternalApplicationRun(object docObject, User currentUser, Guid clickId, out string error)
    {
        // Preset so that the early returns for a missing user, an unsupported object type or a
        // missing document id all report this message.
        error = "This item cannot run an external application.";

        // The user's id is sent to the queue as the UserId variable, so a user without an id
        // cannot proceed.
        if (currentUser == null || currentUser.Id.HasValue == false)
            return false;

        Guid? docId;
        WorkflowRule.ObjectType objectType;

        if (docObject is Document)
        {
            Document document = (Document)docObject;

            docId = document.Id;
            objectType = WorkflowRule.ObjectType.Document;
        }
        else if (docObject is PostScanDocument)
        {
            PostScanDocument postScanDocument = (PostScanDocument)docObject;

            docId = postScanDocument.Id;
            objectType = WorkflowRule.ObjectType.PostScanDocument;
        }
        else
        {
            return false;
        }

        // A new, unsaved document has no id to pass to the queue.
        if (!docId.HasValue)
            return false;

        CustomMenuItemv7SourceCollection sources = this.CustomMenuItemv7SourceCollectionByCustomMenuItemv7Id;
        // An unsaved item also lands here, because its relationship collection is created empty
        // without a query.
        if (sources.Count == 0)
        {
            error = "The external application is not configured. Ask your administrator to check this menu item.";
            return false;
        }

        // Both variables use the "N" Guid format, 32 hex digits without hyphens.
        Dictionary<string, string> outputVariablesDict = new Dictionary<string, string>();
        outputVariablesDict.Add("UserId", currentUser.Id.Value.ToString("N"));
        outputVariablesDict.Add("ClickId", clickId.ToString("N"));

        // The action is only built in memory to carry the external application id into
        // ExternalApplicationRun; it is not saved here.
        WorkflowAction action = new WorkflowAction();
        action.ExternalApplicationId = sources[0].ExternalApplicationId;
        WorkflowAction.ExternalApplicationRun externalApp = new WorkflowAction.ExternalApplicationRun(action, true);
        // The document id is passed as an "N"-formatted string together with the object type, and
        // the queue's own result and error message replace the preset ones.
        return externalApp.TryQueueCustomMenuApplication(docId.Value.ToString("N"), objectType, outputVariablesDict, out error);
     
    }

    /// <summary>
    /// Replaces XmlKeyValuePairs with a fresh document in which each dictionary entry becomes a
    /// child element. For example, {idLaunchWidth: "800"} gives
    /// "&lt;CustomMenuItemOptions&gt;&lt;idLaunchWidth&gt;800&lt;/idLaunchWidth&gt;&lt;/CustomMenuItemOptions&gt;".
    /// Keys must be valid XML element names or CreateElement throws. An empty dictionary still
    /// writes the empty root element.
    /// </summary>
    public void SetXmlKeyValuePairsFromOptions(Dictionary<string, string> options)
    {
        XmlDocument xmlDoc = new XmlDocument();

        XmlNode rootNode = xmlDoc.CreateElement("CustomMenuItemOptions");
        // AppendChild returns the appended node, so rootNode still refers to the element that is
        // now inside the document.
        rootNode = xmlDoc.AppendChild(rootNode);

        foreach (KeyValuePair<string, string> option in options)
        {
            XmlNode newNode = xmlDoc.CreateElement(option.Key);
            // InnerText escapes characters such as & and <, so values round-trip through
            // GetOptionsFromXmlKeyValuePairs unchanged.
            newNode.InnerText = option.Value;
            rootNode.AppendChild(newNode);
        }

        this.XmlKeyValuePairs = xmlDoc.OuterXml;     
    }

    /// <summary>
    /// Reverses SetXmlKeyValuePairsFromOptions. A null or empty XmlKeyValuePairs gives an empty
    /// dictionary, malformed XML makes LoadXml throw, and only the first CustomMenuItemOptions
    /// element found anywhere is read.
    /// </summary>
    public Dictionary<string, string> GetOptionsFromXmlKeyValuePairs()
    {
        Dictionary<string, string> options = new Dictionary<string, string>();
        if (!String.IsNullOrEmpty(this.XmlKeyValuePairs))
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(this.XmlKeyValuePairs);
            XmlNodeList rootNodes = xmlDoc.GetElementsByTagName("CustomMenuItemOptions");
            if (rootNodes.Count > 0)
            {
                // Every child node becomes an entry, not only elements, so stray text inside the
                // root would appear under the name "#text".
                foreach (XmlNode optionNode in rootNodes[0].ChildNodes)
                {
                    // When an element name repeats, the first value wins and later ones are
                    // ignored.
                    if (!options.ContainsKey(optionNode.Name))
                        options.Add(optionNode.Name, optionNode.InnerText);
                }
            }
        }
        return options;
    }

    #region relationship objects
    /// <summary>
    /// Child sources of this item, created on first access and cached. The collection shares this
    /// entity's connection name and is registered with SetPostSave so it is handled after this
    /// entity's save. Rows are only queried when Id has a value, so a new item gets an empty
    /// collection whose added rows receive the key in ApplyPostSaveKeys.
    /// </summary>
    [XmlIgnore]
    public CustomMenuItemv7SourceCollection CustomMenuItemv7SourceCollectionByCustomMenuItemv7Id
    {
        get
        {
            if (this._CustomMenuItemv7SourceCollectionByCustomMenuItemv7Id == null)
            {
                this._CustomMenuItemv7SourceCollectionByCustomMenuItemv7Id = new CustomMenuItemv7SourceCollection();
                this._CustomMenuItemv7SourceCollectionByCustomMenuItemv7Id.es.Connection.Name = this.es.Connection.Name;
                this.SetPostSave("CustomMenuItemv7SourceCollectionByCustomMenuItemv7Id", this._CustomMenuItemv7SourceCollectionByCustomMenuItemv7Id);

                if (this.Id.HasValue)
                {
                    this._CustomMenuItemv7SourceCollectionByCustomMenuItemv7Id.Query.Where(this._CustomMenuItemv7SourceCollectionByCustomMenuItemv7Id.Query.CustomMenuItemv7Id == this.Id);
                    this._CustomMenuItemv7SourceCollectionByCustomMenuItemv7Id.Query.Load();

                    // Auto-hookup Foreign Keys
                    this._CustomMenuItemv7SourceCollectionByCustomMenuItemv7Id.fks.Add("CustomMenuItemv7Id", this.Id);
                }
            }

            return this._CustomMenuItemv7SourceCollectionByCustomMenuItemv7Id;
        }

        set
        {
            // Only null is accepted; assigning it discards the cache so the next read queries
            // again.
            if (value != null) throw new Exception("'value' Must be null");

            if (this._CustomMenuItemv7SourceCollectionByCustomMenuItemv7Id != null)
            {
                this.RemovePostSave("CustomMenuItemv7SourceCollectionByCustomMenuItemv7Id");
                this._CustomMenuItemv7SourceCollectionByCustomMenuItemv7Id = null;

                this.OnPropertyChanged("CustomMenuItemv7SourceCollectionByCustomMenuItemv7Id");
            }
        }
    }
    /// <summary>
    /// Null means not yet loaded or discarded; ApplyPostSaveKeys reads this field directly so it
    /// never triggers a load.
    /// </summary>
    private CustomMenuItemv7SourceCollection _CustomMenuItemv7SourceCollectionByCustomMenuItemv7Id;

    /// <summary>
    /// User menu item rows tied to this item, loaded and cached the same way as the sources.
    /// </summary>
    [XmlIgnore]
    public UserMenuItemv7Collection UserMenuItemv7CollectionByCustomMenuItemv7Id
    {
        get
        {
            if (this._UserMenuItemv7CollectionByCustomMenuItemv7Id == null)
            {
                this._UserMenuItemv7CollectionByCustomMenuItemv7Id = new UserMenuItemv7Collection();
                this._UserMenuItemv7CollectionByCustomMenuItemv7Id.es.Connection.Name = this.es.Connection.Name;
                this.SetPostSave("UserMenuItemv7CollectionByCustomMenuItemv7Id", this._UserMenuItemv7CollectionByCustomMenuItemv7Id);

                if (this.Id.HasValue)
                {
                    this._UserMenuItemv7CollectionByCustomMenuItemv7Id.Query.Where(this._UserMenuItemv7CollectionByCustomMenuItemv7Id.Query.CustomMenuItemv7Id == this.Id);
                    this._UserMenuItemv7CollectionByCustomMenuItemv7Id.Query.Load();

                    // Auto-hookup Foreign Keys
                    this._UserMenuItemv7CollectionByCustomMenuItemv7Id.fks.Add("CustomMenuItemv7Id", this.Id);
                }
            }

            return this._UserMenuItemv7CollectionByCustomMenuItemv7Id;
        }

        set
        {
            // Only null is accepted; assigning it discards the cache so the next read queries
            // again.
            if (value != null) throw new Exception("'value' Must be null");

            if (this._UserMenuItemv7CollectionByCustomMenuItemv7Id != null)
            {
                this.RemovePostSave("UserMenuItemv7CollectionByCustomMenuItemv7Id");
                this._UserMenuItemv7CollectionByCustomMenuItemv7Id = null;

                this.OnPropertyChanged("UserMenuItemv7CollectionByCustomMenuItemv7Id");
            }
        }
    }
    /// <summary>
    /// Null means not yet loaded or discarded.
    /// </summary>
    private UserMenuItemv7Collection _UserMenuItemv7CollectionByCustomMenuItemv7Id;
    #endregion relationship objects

    #region esPropertyDescriptors

    /// <summary>
    /// Exposes the two child collections as hierarchical properties, each with a prototype child
    /// entity describing its element type.
    /// </summary>
    protected override List<esPropertyDescriptor> GetHierarchicalProperties()
    {
        List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
        props.Add(new esPropertyDescriptor(this, "CustomMenuItemv7SourceCollectionByCustomMenuItemv7Id", typeof(CustomMenuItemv7SourceCollection), new CustomMenuItemv7Source()));
        props.Add(new esPropertyDescriptor(this, "UserMenuItemv7CollectionByCustomMenuItemv7Id", typeof(UserMenuItemv7Collection), new UserMenuItemv7()));
        return props;
    }
    #endregion

    #region ApplyPreSaveKeys

    /// <summary>
    /// Left empty.
    /// </summary>
    protected override void ApplyPreSaveKeys()
    {
    }
    #endregion

    #region ApplyPostSaveKeys

    /// <summary>
    /// After this item is saved, copies its Id into the foreign key of child rows that are still
    /// marked as added. Rows that already exist keep their key, and collections never read are
    /// skipped.
    /// </summary>
    protected override void ApplyPostSaveKeys()
    {  
    
        if (this._CustomMenuItemv7SourceCollectionByCustomMenuItemv7Id != null)
        {
            foreach (CustomMenuItemv7Source obj in this._CustomMenuItemv7SourceCollectionByCustomMenuItemv7Id)
            {
                if (obj.es.IsAdded)
                {
                    obj.CustomMenuItemv7Id = this.Id;
                }
            }
        }
        if (this._UserMenuItemv7CollectionByCustomMenuItemv7Id != null)
        {
            foreach (UserMenuItemv7 obj in this._UserMenuItemv7CollectionByCustomMenuItemv7Id)
            {
                if (obj.es.IsAdded)
                {
                    obj.CustomMenuItemv7Id = this.Id;
                }
            }
        }
    }

    #endregion

    #region ApplyPostOneSaveKeys

    protected override void ApplyPostOneSaveKeys()
    {
    }

    #endregion

    /// <summary>
    /// Creates an empty entity.
    /// </summary>
    public CustomMenuItemv7() : base() 
    {        
    }

    /// <summary>
    /// Creates an entity over an existing data row; the collection uses this in
    /// CreateEntityForCollection.
    /// </summary>
    public CustomMenuItemv7(DataRow row) : base(row) 
    {
        
    }

    /// <summary>
    /// Supplies the column metadata for this entity type.
    /// </summary>
    protected override IMetadata Meta
    {
        get
        {
            return CustomMenuItemv7Metadata.Meta();
        }
    }

    /// <summary>
    /// Same lazily created query object that Query returns.
    /// </summary>
    protected override esCustomMenuItemv7Query GetDynamicQuery()
    {
        if(this.query == null)
        {
            this.query = new CustomMenuItemv7Query();
            this.InitQuery(query);
        }
        return this.query;
    }

    /// <summary>
    /// The same query object is returned until QueryReset clears it, so conditions set on it stay
    /// for later loads.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public CustomMenuItemv7Query Query
    {
        get
        {
            if(this.query == null)
            {
                this.query = new CustomMenuItemv7Query();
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
    /// Replaces the stored query with the caller's, prepares it for this entity, then loads and
    /// returns the result of Load.
    /// </summary>
    public bool Load(CustomMenuItemv7Query query)
    {		
        this.query = query;
        this.InitQuery(this.query);
        return this.Query.Load();
    }

    CustomMenuItemv7Query query;
}


/// <summary>
/// Collection of custom menu items with loaders for menus and submenus.
/// </summary>
[Serializable]
[XmlType("CustomMenuItemv7Collection")]
public class CustomMenuItemv7Collection : esCustomMenuItemv7Collection, IEnumerable<CustomMenuItemv7>
{
    /// <summary>
    /// Loads items whose Title equals the given text exactly and returns the result of Load.
    /// </summary>
    public bool LoadByTitle(string title)
    {
        this.Query.Where(Query.Title.Equal(title));
        return this.Query.Load();
    }

    /// <summary>
    /// Loads only enabled items of one parent menu, grouped by SubMenuPath and then sorted by Title
    /// within each path.
    /// </summary>
    public bool LoadEnabledByParentMenu(string parentMenu)
    {
        CustomMenuItemv7Query query = this.Query;
        query.Where(query.Enabled.Equal(true), query.ParentMenu == parentMenu);
        query.OrderBy(query.SubMenuPath.Ascending, query.Title.Ascending);
        return query.Load();
    }

    /// <summary>
    /// An empty optionalSubMenuPath selects top-level items, treating a null and an empty
    /// SubMenuPath the same; otherwise only items with exactly that path are loaded, sorted by
    /// Title.
    /// </summary>
    public bool LoadByParentMenuAndOptionalSubMenuPath(string parentMenu, string optionalSubMenuPath)
    {
        CustomMenuItemv7Query query = this.Query;
        if (String.IsNullOrEmpty(optionalSubMenuPath))
        {
            query.Where(query.ParentMenu == parentMenu, 
                        query.Or(query.SubMenuPath.IsNull(), query.SubMenuPath == String.Empty));
        }
        else
        {
            query.Where(query.ParentMenu == parentMenu,
                        query.SubMenuPath == optionalSubMenuPath);
        }
        query.OrderBy(query.Title.Ascending);
        return query.Load();
    }
    
    /// <summary>
    /// The three conditions select the items of one parent menu that sit in a submenu, with a path
    /// that is neither null nor empty, sorted by path.
    /// </summary>
    public bool LoadByParentMenuAndHasSubMenuPath(string parentMenu)
    {
        CustomMenuItemv7Query query = this.Query;
        query.Where(query.ParentMenu == parentMenu);
        query.Where(query.SubMenuPath.IsNotNull());
        query.Where(query.SubMenuPath.NotEqual(String.Empty));
        query.OrderBy(query.SubMenuPath.Ascending);
        return query.Load();
    }

    /// <summary>
    /// Copies the members into a new list, so adding to or removing from the list leaves the
    /// collection unchanged.
    /// </summary>
    public static implicit operator List<CustomMenuItemv7>(CustomMenuItemv7Collection coll)
    {
        List<CustomMenuItemv7> list = new List<CustomMenuItemv7>();
        
        foreach (CustomMenuItemv7 emp in coll)
        {
            list.Add(emp);
        }
        
        return list;
    }
    protected override IMetadata Meta
    {
        get
        {
            return CustomMenuItemv7Metadata.Meta();
        }
    }


    /// <summary>
    /// Shares the lazily created query with the Query property.
    /// </summary>
    protected override esDynamicQuery GetDynamicQuery()
    {
        if (this.query == null)
        {
            this.query = new CustomMenuItemv7Query();
            this.InitQuery(query);
        }
        return this.query;
    }    
    /// <summary>
    /// Wraps each loaded row in a typed entity.
    /// </summary>
    protected override esEntity CreateEntityForCollection(DataRow row)
    {
        return new CustomMenuItemv7(row);
    }
    

    /// <summary>
    /// The same query object is returned until QueryReset clears it, so conditions added by the
    /// Load... methods stay for later loads on this collection.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public CustomMenuItemv7Query Query
    {
        get
        {
            if (this.query == null)
            {
                this.query = new CustomMenuItemv7Query();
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
    /// Replaces the stored query with the caller's, prepares it for this collection, then loads and
    /// returns the result of Load.
    /// </summary>
    public bool Load(CustomMenuItemv7Query query)
    {		
        this.query = query;
        this.InitQuery(this.query);
        return this.Query.Load();
    }

    /// <summary>
    /// Supplies the typed entity the base class creates for new rows.
    /// </summary>
    protected override esEntity CreateEntity()
    {
        return new CustomMenuItemv7();
    }

    /// <summary>
    /// Adds a new entity through the base class and returns it typed.
    /// </summary>
    public CustomMenuItemv7 AddNew()
    {
        CustomMenuItemv7 entity = (CustomMenuItemv7)this.AddNewEntity();
        return entity;
    }

    /// <summary>
    /// The "as" cast returns null instead of throwing when the base lookup returns nothing or an
    /// entity of another type.
    /// </summary>
    public CustomMenuItemv7 FindByPrimaryKey(Guid id)
    {
        return base.FindByPrimaryKey((object)id) as CustomMenuItemv7;
    }

    #region IEnumerable<CustomMenuItemv7> Members

    /// <summary>
    /// Typed enumeration over the non-generic enumerator; any item that is not a CustomMenuItemv7
    /// comes out as null.
    /// </summary>
    IEnumerator<CustomMenuItemv7> IEnumerable<CustomMenuItemv7>.GetEnumerator()
    {
        System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
        foreach (object item in enumerable)
        {
            yield return item as CustomMenuItemv7;
        }
    }

    #endregion

    private CustomMenuItemv7Query query;
}

/// <summary>
/// Query type for custom menu items.
/// </summary>
[Serializable]
public class CustomMenuItemv7Query : esCustomMenuItemv7Query
{
    public CustomMenuItemv7Query() : base()
    {
    }

    /// <summary>
    /// The alias names this query when it is joined into another query.
    /// </summary>
    public CustomMenuItemv7Query(string joinAlias)
    {
        this.es.JoinAlias = joinAlias;
    }

}
/// <summary>
/// One source row of a custom menu item: a piece of a launch URL or the link to an external
/// application.
/// </summary>
[Serializable]
public class CustomMenuItemv7Source : esCustomMenuItemv7Source
{
    
    
    #region LaunchURLType enum

    /// <summary>
    /// Selects whether a source contributes a document field, literal text or a system value.
    /// </summary>
    public enum LaunchURLType
    {
        Field,
        Static,
        SystemField
    }

    #endregion
    
    #region SystemFieldType enum

    /// <summary>
    /// Member names are parsed from SystemFieldKey in GetURL, so renaming a member breaks stored
    /// keys; each attribute names the localized display text.
    /// </summary>
    public enum SystemFieldType
    {
        [EnumLocalization("SR_CustomMenuItemSource_SystemFieldType_DocumentId")]
        DocumentId,
        [EnumLocalization("SR_CustomMenuItemSource_SystemFieldType_DocumentVersionId")]
        DocumentVersionId,
        [EnumLocalization("SR_CustomMenuItemSource_SystemFieldType_FilePath")]
        FilePath,
        [EnumLocalization("SR_CustomMenuItemSource_SystemFieldType_CatalogId")]
        CatalogId,
        [EnumLocalization("SR_CustomMenuItemSource_SystemFieldType_DocTypeId")]
        DocTypeId,
        [EnumLocalization("SR_CustomMenuItemSource_SystemFieldType_CatalogName")]
        CatalogName,
        [EnumLocalization("SR_CustomMenuItemSource_SystemFieldType_DocTypeName")]
        DocTypeName,
        [EnumLocalization("SR_CustomMenuItemSource_SystemFieldType_CreationDate")]
        CreationDate,
        [EnumLocalization("SR_CustomMenuItemSource_SystemFieldType_ModifiedDate")]
        ModifiedDate
    }

    #endregion
    
    
	#region LaunchURLTypeEnum Property

    	
    public LaunchURLType? LaunchURLTypeEnum
    {
        get
        {
            // A null or empty Type reads as Static; other text must match a member name exactly or
            // Enum.Parse throws.
            return !String.IsNullOrEmpty(this.Type) ? (LaunchURLType?)Enum.Parse(typeof(LaunchURLType), this.Type) : (LaunchURLType?)LaunchURLType.Static;
        }
        set
        {
            // Setting null stores an empty string, because a null nullable enum formats as "", and
            // that later reads back as Static.
            this.Type = value.ToString();
        }
    }

    #endregion
    
    #region relationship objects

    /// <summary>
    /// Parent item, loaded on first access only when CustomMenuItemv7Id is set and otherwise null.
    /// It is registered with SetPreSave so it is handled before this row's save.
    /// </summary>
    [XmlIgnore]
    public CustomMenuItemv7 UpToCustomMenuItemv7ByCustomMenuItemv7Id
    {
        get
        {
            if(this._UpToCustomMenuItemv7ByCustomMenuItemv7Id == null
                && CustomMenuItemv7Id != null)
            {
                this._UpToCustomMenuItemv7ByCustomMenuItemv7Id = new CustomMenuItemv7();
                this._UpToCustomMenuItemv7ByCustomMenuItemv7Id.es.Connection.Name = this.es.Connection.Name;
                this.SetPreSave("UpToCustomMenuItemv7ByCustomMenuItemv7Id", this._UpToCustomMenuItemv7ByCustomMenuItemv7Id);
                this._UpToCustomMenuItemv7ByCustomMenuItemv7Id.Query.Where(this._UpToCustomMenuItemv7ByCustomMenuItemv7Id.Query.Id == this.CustomMenuItemv7Id);
                this._UpToCustomMenuItemv7ByCustomMenuItemv7Id.Query.Load();
            }

            return this._UpToCustomMenuItemv7ByCustomMenuItemv7Id;
        }
        
        set
        {
            // Any earlier pre-save registration is dropped first, so a replaced parent is not
            // handled with this row's save.
            this.RemovePreSave("UpToCustomMenuItemv7ByCustomMenuItemv7Id");
            

            // Reference comparison: PropertyChanged fires only when a different object, or null,
            // is assigned.
            bool changed = this._UpToCustomMenuItemv7ByCustomMenuItemv7Id != value;

            if(value == null)
            {
                this.CustomMenuItemv7Id = null;
                this._UpToCustomMenuItemv7ByCustomMenuItemv7Id = null;
            }
            else
            {
                // Copies the parent's Id now; if the parent is still unsaved, ApplyPreSaveKeys
                // copies it again later.
                this.CustomMenuItemv7Id = value.Id;
                this._UpToCustomMenuItemv7ByCustomMenuItemv7Id = value;
                this.SetPreSave("UpToCustomMenuItemv7ByCustomMenuItemv7Id", this._UpToCustomMenuItemv7ByCustomMenuItemv7Id);
            }

            if (changed)
            {
                this.OnPropertyChanged("UpToCustomMenuItemv7ByCustomMenuItemv7Id");
            }
        }
    }
    /// <summary>
    /// External application referenced by this source, loaded and cached on first access only when
    /// ExternalApplicationId is set.
    /// </summary>
    [XmlIgnore]
    public ExternalApplication UpToExternalApplicationByExternalApplicationId
    {
        get
        {
            if(this._UpToExternalApplicationByExternalApplicationId == null
                && ExternalApplicationId != null)
            {
                this._UpToExternalApplicationByExternalApplicationId = new ExternalApplication();
                this._UpToExternalApplicationByExternalApplicationId.es.Connection.Name = this.es.Connection.Name;
                this.SetPreSave("UpToExternalApplicationByExternalApplicationId", this._UpToExternalApplicationByExternalApplicationId);
                this._UpToExternalApplicationByExternalApplicationId.Query.Where(this._UpToExternalApplicationByExternalApplicationId.Query.Id == this.ExternalApplicationId);
                this._UpToExternalApplicationByExternalApplicationId.Query.Load();
            }

            return this._UpToExternalApplicationByExternalApplicationId;
        }
        
        set
        {
            // Any earlier pre-save registration is dropped first, so a replaced application is not
            // handled with this row's save.
            this.RemovePreSave("UpToExternalApplicationByExternalApplicationId");
            

            // Reference comparison: PropertyChanged fires only when a different object, or null,
            // is assigned.
            bool changed = this._UpToExternalApplicationByExternalApplicationId != value;

            if(value == null)
            {
                this.ExternalApplicationId = null;
                this._UpToExternalApplicationByExternalApplicationId = null;
            }
            else
            {
                // Copies the application's Id now; if it is still unsaved, ApplyPreSaveKeys copies
                // it again later.
                this.ExternalApplicationId = value.Id;
                this._UpToExternalApplicationByExternalApplicationId = value;
                this.SetPreSave("UpToExternalApplicationByExternalApplicationId", this._UpToExternalApplicationByExternalApplicationId);
            }

            if (changed)
            {
                this.OnPropertyChanged("UpToExternalApplicationByExternalApplicationId");
            }
        }
    }

    #endregion
    

    #region esPropertyDescriptors

    /// <summary>
    /// Returns an empty list.
    /// </summary>
    protected override List<esPropertyDescriptor> GetHierarchicalProperties()
    {
        List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
        return props;
    }

    #endregion

    #region ApplyPreSaveKeys

    /// <summary>
    /// Just before this row is saved, re-copies the ids of any cached parent objects, so keys
    /// produced by saving those parents first reach this row; rows being deleted are skipped.
    /// </summary>
    protected override void ApplyPreSaveKeys()
    {
		if(!this.es.IsDeleted && this._UpToCustomMenuItemv7ByCustomMenuItemv7Id != null)
		{
			this.CustomMenuItemv7Id = this._UpToCustomMenuItemv7ByCustomMenuItemv7Id.Id;
		}
		if(!this.es.IsDeleted && this._UpToExternalApplicationByExternalApplicationId != null)
		{
			this.ExternalApplicationId = this._UpToExternalApplicationByExternalApplicationId.Id;
		}
	}
    #endregion

    #region ApplyPostSaveKeys

    /// <summary>
    /// Left empty.
    /// </summary>
    protected override void ApplyPostSaveKeys()
    {
    }

    #endregion

    #region ApplyPostOneSaveKeys

    protected override void ApplyPostOneSaveKeys()
    {
    }

    #endregion

    /// <summary>
    /// Creates an empty source entity.
    /// </summary>
    public CustomMenuItemv7Source() : base() 
    {        
    }

    /// <summary>
    /// Creates a source entity over an existing data row.
    /// </summary>
    public CustomMenuItemv7Source(DataRow row) : base(row) 
    {
        
    }

    /// <summary>
    /// Supplies the column metadata for source rows.
    /// </summary>
    protected override IMetadata Meta
    {
        get
        {
            return CustomMenuItemv7SourceMetadata.Meta();
        }
    }

    /// <summary>
    /// Shares the lazily created query with the Query property.
    /// </summary>
    protected override esCustomMenuItemv7SourceQuery GetDynamicQuery()
    {
        if(this.query == null)
        {
            this.query = new CustomMenuItemv7SourceQuery();
            this.InitQuery(query);
        }
        return this.query;
    }

    /// <summary>
    /// The same query object is returned until QueryReset clears it.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public CustomMenuItemv7SourceQuery Query
    {
        get
        {
            if(this.query == null)
            {
                this.query = new CustomMenuItemv7SourceQuery();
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
    /// Replaces the stored query with the caller's, prepares it for this entity, then loads and
    /// returns the result of Load.
    /// </summary>
    public bool Load(CustomMenuItemv7SourceQuery query)
    {		
        this.query = query;
        this.InitQuery(this.query);
        return this.Query.Load();
    }

    private CustomMenuItemv7SourceQuery query;
}
}
