/*
 * Entity for one ordered part of a doc type's folder path rule: text, a field, the doc type's
 * name, or a new-folder break. The part is stored as an ItemType string with an enum wrapper. The
 * enum setter clears values the chosen type does not use, and setting a real field id forces the
 * type to Field. Parent DocType and DocTypeField load lazily over the same connection and are
 * registered for pre-save, so ApplyPreSaveKeys can copy their ids back before a save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml.Serialization;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeFolderBuildItem : esDocTypeFolderBuildItem
	{
		private DocTypeFolderBuildItemQuery query;

        public override void AddNew()
        {
            // ItemType is written as a string, so the ItemTypeEnum switch does not run. Each
            // dependent value, including NumFieldSubfolderChars, is reset explicitly after
            // base.AddNew.
            base.AddNew();

            ItemType = DocTypeFolderBuildItemType.Text.ToString();
            DocTypeId = Guid.Empty;
            DocTypeFieldId = null;
            ItemText = "";
            ItemOrder = 0;
            NumFieldSubfolderChars = null;
        }

        /// <summary>
        /// Wrapper around ItemType that converts between DocTypeFolderBuildItemType and String.
        /// </summary>
        public DocTypeFolderBuildItemType ItemTypeEnum
        {
            // Enum.Parse ignores case and throws if ItemType is null or not a member name.
            get { return (DocTypeFolderBuildItemType)Enum.Parse(typeof(DocTypeFolderBuildItemType), this.ItemType, true); }
            set
            {
                this.ItemType = value.ToString();

                // The switch keeps dependents consistent: Text and DocumentType clear the field
                // id, NewFolder clears both the text and the field id, and Field keeps the id.
                // Values outside these four only update ItemType.
                switch (value)
                {
                    case DocTypeFolderBuildItemType.Text:
                        DocTypeFieldId = null;
                        break;
                    case DocTypeFolderBuildItemType.Field:
                        break;
                    case DocTypeFolderBuildItemType.DocumentType:
                        DocTypeFieldId = null;
                        break;
                    case DocTypeFolderBuildItemType.NewFolder:
                        ItemText = "";
                        DocTypeFieldId = null;
                        break;
                }
            }
        }

        public override Guid? DocTypeFieldId
        {
            get
            {
                return base.DocTypeFieldId;
            }
            set
            {
                // Guid.Empty is stored as null. A real id also sets the type to Field, whose
                // switch case changes nothing, so there is no recursion. Example: a non-empty Guid
                // is stored and ItemType becomes "Field"; Guid.Empty leaves ItemType alone.
                if (value == null || value == Guid.Empty)
                {
                    base.DocTypeFieldId = null;
                }
                else
                {
                    base.DocTypeFieldId = value;
                    ItemTypeEnum = DocTypeFolderBuildItemType.Field;
                }
            }
        }

        /// <summary>
        /// Returns the Name of the DocType if ItemType is DocType, the Name of the DocTypeField if ItemType is Field,
        /// the ItemText if ItemType is Text or a backslash if ItemType is NewFolder.
        /// Returns an empty string ("") if any other conditions apply.
        /// </summary>
        public string FieldNameOrText
	    {
            get
            {
                if (ItemTypeEnum == DocTypeFolderBuildItemType.DocumentType)
                {
                    return this.UpToDocTypeByDocTypeId.Name;
                }
                // The related-field getter is null only when DocTypeFieldId is null, so a Field
                // item without an id falls past every branch to the empty string.
                if (ItemTypeEnum == DocTypeFolderBuildItemType.Field && this.UpToDocTypeFieldByDocTypeFieldId != null)
                {
                    // "(1)", "(2)" or "(3)" in ItemText appends a localized year, month or day
                    // label. For example, field Due with "(2)" gives "Due(" + SR_Month + ")".
                    // Other text gives the bare name.
                    if (ItemText.Equals("(1)"))
                    {
                        return this.UpToDocTypeFieldByDocTypeFieldId.Name + "(" + LocalizedResources.SR_Year + ")";
                    }
                    else if (ItemText.Equals("(2)"))
                    {
                        return this.UpToDocTypeFieldByDocTypeFieldId.Name + "(" + LocalizedResources.SR_Month + ")";
                    }
                    else if (ItemText.Equals("(3)"))
                    {
                        return this.UpToDocTypeFieldByDocTypeFieldId.Name + "(" + LocalizedResources.SR_Day + ")";
                    }

                    return this.UpToDocTypeFieldByDocTypeFieldId.Name;
                }
                else if (ItemTypeEnum == DocTypeFolderBuildItemType.Text)
                {
                    return ItemText;
                }
                else if (ItemTypeEnum == DocTypeFolderBuildItemType.NewFolder)
                {
                    // A NewFolder item displays as a single backslash regardless of ItemText.
                    return @"\";
                }

                return "";
            }
	    }

        #region FK_DocTypeFolderBuildItems_DocTypes
		
		[XmlIgnore]
		public DocType UpToDocTypeByDocTypeId
		{
			get
			{
				// Loads once. The cached object is assigned before the query runs, so it stays
				// cached even if no row matches. It uses this entity's connection name and is
				// registered for pre-save. After AddNew, DocTypeId is Guid.Empty rather than null,
				// so a read still queries.
				if(this._UpToDocTypeByDocTypeId == null && DocTypeId != null) {
					this._UpToDocTypeByDocTypeId = new DocType();
					this._UpToDocTypeByDocTypeId.es.Connection.Name = this.es.Connection.Name;					
					this.SetPreSave("UpToDocTypeByDocTypeId", this._UpToDocTypeByDocTypeId);
					this._UpToDocTypeByDocTypeId.Query.Where(this._UpToDocTypeByDocTypeId.Query.Id == this.DocTypeId);
					this._UpToDocTypeByDocTypeId.Query.Load();
				}
				return this._UpToDocTypeByDocTypeId;
			}
			
			set
			{
				// The previous pre-save registration is removed first, and PropertyChanged fires
				// only when the reference changes. A null value also clears DocTypeId.
				this.RemovePreSave("UpToDocTypeByDocTypeId");
				
				bool changed = this._UpToDocTypeByDocTypeId != value;

				if(value == null)
				{
					this.DocTypeId = null;
					this._UpToDocTypeByDocTypeId = null;
				}
				else
				{
					this.DocTypeId = value.Id;
					this._UpToDocTypeByDocTypeId = value;
					this.SetPreSave("UpToDocTypeByDocTypeId", this._UpToDocTypeByDocTypeId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
				}
			}
		}
		#endregion

		#region FK_DocTypeFolderBuildItems_DocTypeFields
		
		[XmlIgnore]
		public DocTypeField UpToDocTypeFieldByDocTypeFieldId
		{
			get
			{
				if(this._UpToDocTypeFieldByDocTypeFieldId == null && DocTypeFieldId != null) {
					this._UpToDocTypeFieldByDocTypeFieldId = new DocTypeField();
					this._UpToDocTypeFieldByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;					
					this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId", this._UpToDocTypeFieldByDocTypeFieldId);
					this._UpToDocTypeFieldByDocTypeFieldId.Query.Where(this._UpToDocTypeFieldByDocTypeFieldId.Query.Id == this.DocTypeFieldId);
					this._UpToDocTypeFieldByDocTypeFieldId.Query.Load();
				}
				return this._UpToDocTypeFieldByDocTypeFieldId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeFieldByDocTypeFieldId");
				
				bool changed = this._UpToDocTypeFieldByDocTypeFieldId != value;

				if(value == null)
				{
					this.DocTypeFieldId = null;
					this._UpToDocTypeFieldByDocTypeFieldId = null;
				}
				else
				{
					// Passes through the DocTypeFieldId override, so a non-empty value.Id also
					// switches the type to Field.
					this.DocTypeFieldId = value.Id;
					this._UpToDocTypeFieldByDocTypeFieldId = value;
					this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId", this._UpToDocTypeFieldByDocTypeFieldId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
				}
			}
		}
		#endregion

        /// <summary>
        /// Returns an empty list, so no hierarchical child properties are exposed.
        /// </summary>
        protected override List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
            return props;
        }
			
		/// <summary>
		/// Runs before save and, unless deleted, copies ids from any cached parent, including one
		/// only read through the lazy getters. The field id can switch the type to Field.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			if(!this.es.IsDeleted && this._UpToDocTypeByDocTypeId != null)
			{
				this.DocTypeId = this._UpToDocTypeByDocTypeId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeFieldByDocTypeFieldId != null)
			{
				this.DocTypeFieldId = this._UpToDocTypeFieldByDocTypeFieldId.Id;
			}
		}		

		protected override void ApplyPostSaveKeys()
		{
		}
		
		protected override void ApplyPostOneSaveKeys()
		{
		}

		public DocTypeFolderBuildItem()
		{
		}

		public DocTypeFolderBuildItem(DataRow row) : base(row)
		{
		}

		#region Protected Override Methods

		protected override IMetadata Meta
		{
			get { return DocTypeFolderBuildItemMetadata.Meta(); }
		}

		protected override esDocTypeFolderBuildItemQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new DocTypeFolderBuildItemQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}
		#endregion

		#region Query Logic

		[System.ComponentModel.Browsable(false)]
		public DocTypeFolderBuildItemQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new DocTypeFolderBuildItemQuery();
					this.InitQuery(this.query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(DocTypeFolderBuildItemQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
	}
}
