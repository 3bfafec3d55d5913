using System;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'UIThemev7Storage' table
	/// </summary>
	[Serializable]
	public partial class UIThemev7Storage : esUIThemev7Storage
	{
		/// <summary>
		/// Lists every child collection for hierarchical data binding.
		/// </summary>
		protected override System.Collections.Generic.List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			System.Collections.Generic.List<esPropertyDescriptor> props = new System.Collections.Generic.List<esPropertyDescriptor>();
			
			
			return props;
		}
	
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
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

		public UIThemev7Storage()
		{
		}

		public UIThemev7Storage(DataRow row)
			: base(row)
		{
		}

		protected override IMetadata Meta
		{
			get
			{
				return UIThemev7StorageMetadata.Meta();
			}
		}

		protected override esUIThemev7StorageQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new UIThemev7StorageQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}

		[System.ComponentModel.Browsable(false)]
		public UIThemev7StorageQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new UIThemev7StorageQuery();
					this.InitQuery(this.query);
				}
				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(UIThemev7StorageQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		private UIThemev7StorageQuery query;
	}
}
