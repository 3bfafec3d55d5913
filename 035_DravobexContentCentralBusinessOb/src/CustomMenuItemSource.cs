/*
 * Entity for one part of a custom menu item: static text, a named document field or a system
 * field, chosen by Type and ordered by ItemOrder, or the link to an external application. Its
 * parent menu item and external application are loaded lazily by foreign key and registered to be
 * saved before this row. ApplyPreSaveKeys copies their Ids into the foreign keys just before
 * saving, so a new parent can be assigned before it has an Id.
 */
using System;
using System.Data;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class CustomMenuItemSource : esCustomMenuItemSource
	{
		/// <summary>
		/// Stored by member name in Type and read back through LaunchURLTypeEnum.
		/// </summary>
		public enum LaunchURLType { Field, Static, SystemField }
		/// <summary>
		/// Member names are what SystemFieldKey holds and what GetURL parses; each attribute names
		/// the resource key for the member's display text.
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
            ModifiedDate// Last Modified Date
		}
		/// <summary>
		/// A null or empty Type reads as Static, so this getter never returns null; any other text
		/// must be a member name or Enum.Parse throws. Setting null stores the empty string that a
		/// nullable's ToString gives, which then reads back as Static.
		/// </summary>
		public LaunchURLType? LaunchURLTypeEnum
		{
			get
			{
                if (!string.IsNullOrEmpty(this.Type))
                {
                    return (LaunchURLType)Enum.Parse(typeof(LaunchURLType), this.Type);
                }
                else
                {
                    return LaunchURLType.Static;
                }
			}
			set
			{
				this.Type = value.ToString();
			}
		}

		#region UpToCustomMenuItemByCustomMenuItemId - Many To One
		[System.Xml.Serialization.XmlIgnore]
		public CustomMenuItem UpToCustomMenuItemByCustomMenuItemId
		{
			// Loads the parent menu item on first read when CustomMenuItemId is set and registers
			// it to be saved before this row. With no foreign key it returns null and caches
			// nothing.
			get
			{
				if (_UpToCustomMenuItemByCustomMenuItemId == null)
				{
					if(this.CustomMenuItemId != null)
					{
						_UpToCustomMenuItemByCustomMenuItemId = new CustomMenuItem();
						_UpToCustomMenuItemByCustomMenuItemId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToCustomMenuItemByCustomMenuItemId", _UpToCustomMenuItemByCustomMenuItemId);
						_UpToCustomMenuItemByCustomMenuItemId.Query.Where(_UpToCustomMenuItemByCustomMenuItemId.Query.Id == this.CustomMenuItemId);
						_UpToCustomMenuItemByCustomMenuItemId.Query.Load();
					}
				}
				return _UpToCustomMenuItemByCustomMenuItemId;
			}
			
			// Assigning a parent copies its Id into CustomMenuItemId and re-registers it for
			// pre-save; assigning null clears both. PropertyChanged fires only when a different
			// object reference is assigned.
			set
			{
				this.RemovePreSave("UpToCustomMenuItemByCustomMenuItemId");
				
				bool changed = !object.ReferenceEquals(_UpToCustomMenuItemByCustomMenuItemId, value);

				if (value == null)
				{
					this.CustomMenuItemId = null;
					_UpToCustomMenuItemByCustomMenuItemId = null;
				}
				else
				{
					this.CustomMenuItemId = value.Id;
					_UpToCustomMenuItemByCustomMenuItemId = value;
					this.SetPreSave("UpToCustomMenuItemByCustomMenuItemId", _UpToCustomMenuItemByCustomMenuItemId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToCustomMenuItemByCustomMenuItemId");
				}
			}
		}
		#endregion
		

		#region UpToExternalApplicationByExternalApplicationId - Many To One
		[System.Xml.Serialization.XmlIgnore]
		public ExternalApplication UpToExternalApplicationByExternalApplicationId
		{
			// Uses the same lazy load as the parent menu item, keyed by ExternalApplicationId;
			// MenuItemAbstract reads Name through it.
			get
			{
				if (_UpToExternalApplicationByExternalApplicationId == null)
				{
					if(this.ExternalApplicationId != null)
					{
						_UpToExternalApplicationByExternalApplicationId = new ExternalApplication();
						_UpToExternalApplicationByExternalApplicationId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToExternalApplicationByExternalApplicationId", _UpToExternalApplicationByExternalApplicationId);
						_UpToExternalApplicationByExternalApplicationId.Query.Where(_UpToExternalApplicationByExternalApplicationId.Query.Id == this.ExternalApplicationId);
						_UpToExternalApplicationByExternalApplicationId.Query.Load();
					}
				}
				return _UpToExternalApplicationByExternalApplicationId;
			}
			
			// Mirrors the parent menu item setter for the external application link.
			set
			{
				this.RemovePreSave("UpToExternalApplicationByExternalApplicationId");
				
				bool changed = !object.ReferenceEquals(_UpToExternalApplicationByExternalApplicationId, value);

				if (value == null)
				{
					this.ExternalApplicationId = null;
					_UpToExternalApplicationByExternalApplicationId = null;
				}
				else
				{
					this.ExternalApplicationId = value.Id;
					_UpToExternalApplicationByExternalApplicationId = value;
					this.SetPreSave("UpToExternalApplicationByExternalApplicationId", _UpToExternalApplicationByExternalApplicationId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToExternalApplicationByExternalApplicationId");
				}
			}
		}
		#endregion
		

		/// <summary>
		/// This entity has no child collections to expose.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}
		
		/// <summary>
		/// Deleted rows keep their keys. Otherwise, any cached parent's Id, which a pre-save may
		/// just have assigned, overwrites the matching foreign key before this row is saved.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			if (!this.es.IsDeleted && this._UpToCustomMenuItemByCustomMenuItemId != null)
			{
				this.CustomMenuItemId = this._UpToCustomMenuItemByCustomMenuItemId.Id;
			}
			if (!this.es.IsDeleted && this._UpToExternalApplicationByExternalApplicationId != null)
			{
				this.ExternalApplicationId = this._UpToExternalApplicationByExternalApplicationId.Id;
			}
		}

		protected override void ApplyPostSaveKeys()
		{

		}

		protected override void ApplyPostOneSaveKeys()
		{

		}

		public CustomMenuItemSource()
		{

		}

		public CustomMenuItemSource(DataRow row)
			: base(row)
		{

		}

		#region Protected Properties
		protected override IMetadata Meta
		{
			get
			{
				return CustomMenuItemSourceMetadata.Meta();
			}
		}

		#endregion
		
		override protected esCustomMenuItemSourceQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new CustomMenuItemSourceQuery();
				this.InitQuery(query);
			}
			return query;
		}
	
		#region Query Logic
		/// <summary>
		/// Shared by GetDynamicQuery and Query; QueryReset clears it.
		/// </summary>
		private CustomMenuItemSourceQuery query;		
		
        /// <summary>
        /// Allows you to create an esQueryItem for use linking to from a nested dynamic query.
        /// </summary>
        /// <returns>An esQueryItem object</returns>
        [System.ComponentModel.Browsable(false)]
        public CustomMenuItemSourceQuery Query
        {
			get
			{
				if (this.query == null)
				{
					this.query = new CustomMenuItemSourceQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		/// <summary>
		/// Resets the dynamic query instance giving the user the ability to pass 
		/// a new query through the OnQueryLoad event of in code.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		///  A passthrough method to <see cref="Query"/> in order to execute a query and send
		///  the results to the response specified.
		/// </summary>
		/// <returns>True if records were found.</returns>
		public bool Load(CustomMenuItemSourceQuery query)
		{
			// Replaces the current query and initialises it for this entity before loading.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		#endregion
	}
}
