/*
 * Holds one row of capture-form data that points to a parent capture form through
 * DocTypeCaptureFormId. It adds a lazily loaded parent reference and its own query object to the
 * generated base. The parent property registers the parent for pre-save. During a hierarchical
 * save, ApplyPreSaveKeys then copies the parent's Id into the foreign key before this row is
 * written.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeCaptureFormData : esDocTypeCaptureFormData
	{
		public override void AddNew()
		{
			base.AddNew();

			// initialize empty byte array because we don't allow nulls
			this.ItemData = new byte[0];
		}

		#region UpToDocTypeCaptureFormById - FK_DocTypeCaptureFormData_DocTypeCaptureForm
		
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeCaptureForm UpToDocTypeCaptureForm
		{
			get
			{
				// Loads the parent only on first access and only when a foreign key is set. A null
				// key leaves the property null, and once loaded the cached object is returned
				// without another query.
				if(this._UpToDocTypeCaptureForm == null && DocTypeCaptureFormId != null)
				{
					this._UpToDocTypeCaptureForm = new DocTypeCaptureForm();
					// Gives the parent the same named connection as this row, so it is read from
					// the same database.
					this._UpToDocTypeCaptureForm.es.Connection.Name = this.es.Connection.Name;
					// Registering the parent here is what lets ApplyPreSaveKeys later copy its Id
					// into DocTypeCaptureFormId.
					this.SetPreSave("UpToDocTypeCaptureForm", this._UpToDocTypeCaptureForm);
					this._UpToDocTypeCaptureForm.Query.Where(this._UpToDocTypeCaptureForm.Query.Id == this.DocTypeCaptureFormId);
					this._UpToDocTypeCaptureForm.Query.Load();
				}

				return this._UpToDocTypeCaptureForm;
			}
			
			set
			{
				// Drops any earlier registration first, so null detaches the parent and a new
				// value replaces the old one rather than adding to it.
				this.RemovePreSave("UpToDocTypeCaptureForm");
				

				if(value == null)
				{
					this._UpToDocTypeCaptureForm = null;
				}
				else
				{
					this._UpToDocTypeCaptureForm = value;
					this.SetPreSave("UpToDocTypeCaptureForm", this._UpToDocTypeCaptureForm);
				}
				
				this.OnPropertyChanged("UpToDocTypeCaptureForm");
			}
		}
		#endregion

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
			// Skipped for deleted rows and when no parent was ever loaded or assigned, so the
			// existing foreign key is left as it is.
			if(!this.es.IsDeleted && this._UpToDocTypeCaptureForm != null)
			{
				this.DocTypeCaptureFormId = this._UpToDocTypeCaptureForm.Id;
			}
		}
		
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostSave.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
		}
		
		protected override void ApplyPostOneSaveKeys()
		{
		}

		public DocTypeCaptureFormData()
		{
		}

		public DocTypeCaptureFormData(System.Data.DataRow row)
			: base(row)
		{
		}


		protected override IMetadata Meta
		{
			get { return DocTypeCaptureFormDataMetadata.Meta(); }
		}

		protected override esDocTypeCaptureFormDataQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new DocTypeCaptureFormDataQuery();
				this.InitQuery(query);
			}

			return this.query;
		}

		[System.ComponentModel.Browsable(false)]
		public DocTypeCaptureFormDataQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new DocTypeCaptureFormDataQuery();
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
		/// Replaces the cached query with the caller's and initialises it for this entity, so later
		/// Query access and QueryReset act on it; the result comes from its Load.
		/// </summary>
		public bool Load(DocTypeCaptureFormDataQuery query)
		{
			this.query = query;
			this.InitQuery(query);
			return Query.Load();
		}
		
		private DocTypeCaptureForm _UpToDocTypeCaptureForm;

		/// <summary>
		/// Built lazily by Query and GetDynamicQuery; after QueryReset the next access creates a
		/// new query with no conditions.
		/// </summary>
		private DocTypeCaptureFormDataQuery query;
	}
}
