using System;
using System.Web;
using System.Web.UI;
using System.ComponentModel;
using System.Data;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.Xsl;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'UIThemeStorage' table
	/// </summary>
	
	[Serializable]
	public class UIThemeStorage : esUIThemeStorage
	{
		#region UpToUITheme - One To One
		
		private UITheme _UpToUITheme;
		
		[System.Xml.Serialization.XmlIgnore]
		public UITheme UpToUITheme
		{
			get
			{
				// One to one on the shared key: the theme row has the same Id as this storage row.
				if(this._UpToUITheme == null && Id != null)
				{
					this._UpToUITheme = new UITheme();
					this._UpToUITheme.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToUITheme", this._UpToUITheme);
					this._UpToUITheme.Query.Where(this._UpToUITheme.Query.Id == this.Id);
					this._UpToUITheme.Query.Load();
				}
				return this._UpToUITheme;
			}
			
			set
			{
				// Unlike the many-to-one setters, a null value leaves Id as it is, and the change
				// notice is raised even when the value is the same.
				this.RemovePreSave("UpToUITheme");
				

				if(value == null)
				{
					this._UpToUITheme = null;
				}
				else
				{
					this._UpToUITheme = value;
					this.SetPreSave("UpToUITheme", this._UpToUITheme);
				}
				
				this.OnPropertyChanged("UpToUITheme");
			}
		}
		#endregion
		
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			
			return props;
		}
		
		/// <summary>
		/// Called by ApplyPreSaveKeys
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
            // Copies the theme's Id into this row's key before save, so both rows keep the same
            // primary key.
            if (!this.es.IsDeleted && this._UpToUITheme != null)
			{
				this.Id = this._UpToUITheme.Id;
			}
		}

		/// <summary>
		/// Called by ApplyPostSaveKeys
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
		}
		
		protected override void ApplyPostOneSaveKeys()
		{
		}

		#region Constructors
		public UIThemeStorage() : base()
		{
		}

		public UIThemeStorage(DataRow row) : base(row)
		{
		}
		#endregion
		
		/// <summary>
		/// Gets the related Metadata, used for dynamic queries.
		/// </summary>
		protected override IMetadata Meta
		{
			get { return UIThemeStorageMetadata.Meta(); }
		}
		
		#region Dynamic Query Related
		
		UIThemeStorageQuery query;
		
		/// <summary>
		/// Get the query set that was used to load the object, if any, for use in subsequent re-queries.
		/// </summary>
		protected override esUIThemeStorageQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new UIThemeStorageQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		[Browsable(false)]
		public UIThemeStorageQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new UIThemeStorageQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		/// <summary>
		/// This resets the Query and DynamicQuery objects.
		/// Call this each time you reuse the entity, so that a fresh one is created
		/// when you re-query the data source.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(UIThemeStorageQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		#endregion		
		

	}
}
