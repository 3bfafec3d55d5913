/*
 * Entity for one ordered part of a doc type's file name rule: literal text, a field, or the doc
 * type's name. The part is stored as an ItemType string with an enum wrapper. Setting a real field
 * id forces the type to Field, and setting the type to Text clears the field id, so the two stay
 * consistent. The parent DocType and DocTypeField load lazily over the same connection and are
 * registered for pre-save, and ApplyPreSaveKeys copies their ids back before a save.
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
	public class DocTypeFileBuildItem : esDocTypeFileBuildItem
	{
		private DocTypeFileBuildItemQuery query;

        public override void AddNew()
        {
            // Defaults are applied after base.AddNew creates the row. ItemType is written as a
            // string, so the ItemTypeEnum setter's side effect does not run. Assigning null to
            // DocTypeFieldId goes through the override without touching the type.
            base.AddNew();

            ItemType = DocTypeFileBuildItemType.Text.ToString();
            DocTypeId = Guid.Empty;
            DocTypeFieldId = null;
            ItemText = "";
            ItemOrder = 0;
        }

        /// <summary>
        /// Wrapper around ItemType that converts between DocTypeFileBuildItemType and String.
        /// </summary>
        public DocTypeFileBuildItemType ItemTypeEnum
        {
            // Enum.Parse with ignoreCase accepts for example "field" or "FIELD"; it throws if
            // ItemType is null or not a member name.
            get { return (DocTypeFileBuildItemType)Enum.Parse(typeof(DocTypeFileBuildItemType), this.ItemType, true); }
            set
            {
                this.ItemType = value.ToString();
                if (value == DocTypeFileBuildItemType.Text)
                {
                    DocTypeFieldId = null;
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
                // Guid.Empty is stored as null. A real id also sets the type to Field, and that
                // setter only touches DocTypeFieldId for Text, so there is no recursion. Example:
                // a non-empty Guid is stored and ItemType becomes "Field"; Guid.Empty stores null
                // and leaves ItemType as it was.
                if (value == null || value == Guid.Empty)
                {
                    base.DocTypeFieldId = null;
                }
                else
                {
                    base.DocTypeFieldId = value;
                    ItemTypeEnum = DocTypeFileBuildItemType.Field;
                }
            }
        }

        /// <summary>
        /// Returns the Name of the DocType if ItemType is DocType, the Name of the DocTypeField if ItemType is Field
        /// or the ItemText if ItemType is Text.
        /// Returns an empty string ("") if any other conditions apply.
        /// </summary>
        public string FieldNameOrText
	    {
            get
            {
                // Reading the doc type here triggers its lazy database load on first access.
                if (ItemTypeEnum == DocTypeFileBuildItemType.DocumentType)
                {
                    return this.UpToDocTypeByDocTypeId.Name;
                }
                // The related-field getter yields null only when DocTypeFieldId is null, so a
                // Field item without a field id skips this branch and ends at the empty string.
                if (ItemTypeEnum == DocTypeFileBuildItemType.Field && this.UpToDocTypeFieldByDocTypeFieldId != null)
                {
                    // ItemText of "(1)", "(2)" or "(3)" appends a localized year, month or day
                    // label. For example, a field named Due with "(2)" yields "Due(" + SR_Month +
                    // ")". Any other text gives the bare field name.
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
                
                if(ItemTypeEnum == DocTypeFileBuildItemType.Text)
                {
                    return ItemText;
                }

                return "";
            }
	    }

        #region FK_DocTypeFileBuildItems_DocTypes
		
		[XmlIgnore]
		public DocType UpToDocTypeByDocTypeId
		{
			get
			{
				// Loads once. The cached object is assigned before the query runs, so it stays
				// cached even if no row matches. It uses this entity's connection name and is
				// registered for pre-save. After AddNew, DocTypeId is Guid.Empty, not null, so a
				// read still queries for that id.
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
				// The old pre-save registration is removed first, and PropertyChanged fires only
				// when the reference differs from the cached one. A null value also clears
				// DocTypeId.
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

		#region FK_DocTypeFileBuildItems_DocTypeFields
		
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
					// Goes through the DocTypeFieldId override: a non-empty value.Id also switches
					// the type to Field, while a null or empty Id is stored as null.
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
		/// Runs before save and, unless the entity is marked deleted, copies ids from any cached
		/// parent, including one that was only read through the lazy getters. The field id passes
		/// through the override and can switch the type to Field.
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

		public DocTypeFileBuildItem()
		{
		}

		public DocTypeFileBuildItem(DataRow row) : base(row)
		{
		}

		#region Protected Override Methods

		protected override IMetadata Meta
		{
			get { return DocTypeFileBuildItemMetadata.Meta(); }
		}

		protected override esDocTypeFileBuildItemQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new DocTypeFileBuildItemQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}
		#endregion

		#region Query Logic

		[System.ComponentModel.Browsable(false)]
		public DocTypeFileBuildItemQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new DocTypeFileBuildItemQuery();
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
		/// Adopts the caller's query, binds it with InitQuery and loads this entity through it.
		/// </summary>
		public bool Load(DocTypeFileBuildItemQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
	}
}
