using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Collection of capture forms. Every load it offers sorts by Name, and saving it also writes
	/// each form's template to disk.
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlType("DocTypeCaptureFormCollection")]
	public class DocTypeCaptureFormCollection : esDocTypeCaptureFormCollection, IEnumerable<DocTypeCaptureForm>, System.Collections.IEnumerable
    {
        public override bool LoadAll()
        {
            // The ordering goes onto the shared Query before the base load, so LoadAll returns
            // forms sorted by name.
            Query.OrderBy(Query.Name.Ascending);

            return base.LoadAll();
        }

        /// <summary>
        /// Creates/updates DB records and then writes a copy of each form's
        /// template to the disk.
        /// </summary>
        public override void Save()
        {
            // Database rows are saved first. A failure here throws before any template is written,
            // so disk copies never get ahead of the stored records.
            base.Save();

            // Every form in the collection writes its template, including forms the save left
            // unchanged.
            foreach (DocTypeCaptureForm form in this)
                form.SaveCopyOfTemplateToDisk();
        }

        /// <summary>
        /// Returns all DocTypeCaptureForms for a given DocType ID.
        /// </summary>
        /// <param name="docTypeId">A DocType ID</param>
        /// <returns>
        /// True if records were found; false otherwise.
        /// </returns>
        public bool LoadByDocTypeId(Guid docTypeId)
        {
            // This reuses the collection's cached Query. Conditions left on it by an earlier call
            // stay in place unless QueryReset is called first.
            DocTypeCaptureFormQuery query = this.Query;

            query.Where(query.DocTypeId.Equal(docTypeId));
            query.OrderBy(query.Name.Ascending);

            return query.Load();
        }

        /// <summary>
        /// Returns all enabled DocTypeCaptureForms for a given DocType ID.
        /// </summary>
        /// <param name="docTypeId">A DocType ID</param>
        /// <returns>
        /// True if records were found; false otherwise.
        /// </returns>
        public bool LoadEnabledByDocTypeId(Guid docTypeId)
        {
            DocTypeCaptureFormQuery query = this.Query;

            query.Where(query.DocTypeId.Equal(docTypeId));
            // Successive Where calls combine, so this returns forms of the doc type that are also
            // enabled.
            query.Where(query.Enabled.Equal(true));
            query.OrderBy(query.Name.Ascending);

            return query.Load();
        }

        /// <summary>
        /// Returns the number capture forms for a given dockType ID.
        /// </summary>
        /// <param name="docTypeId">A DocType ID</param>
        public static Int32 GetCountByDocType(Guid docTypeId)
        {
            // A throwaway entity supplies a fresh query, so the counts never touch or alter any
            // collection's cached Query.
            DocTypeCaptureForm captureForm = new DocTypeCaptureForm();
            DocTypeCaptureFormQuery query = captureForm.Query;
            query.Where(query.DocTypeId.Equal(docTypeId));
            // CountAll turns the select into a row count, and ExecuteScalar returns that single
            // value. The cast assumes the provider hands back an Int32.
            query.es.CountAll = true;

            return (Int32)query.ExecuteScalar();
        }

        /// <summary>
        /// Returns the number enabled capture forms for a given dockType ID.
        /// </summary>
        /// <param name="docTypeId">A DocType ID</param>
        public static Int32 GetEnabledCount(Guid docTypeId)
        {
            DocTypeCaptureForm captureForm = new DocTypeCaptureForm();
            DocTypeCaptureFormQuery query = captureForm.Query;
            query.Where(query.DocTypeId.Equal(docTypeId));
            query.Where(query.Enabled.Equal(true));
            query.es.CountAll = true;

            return (Int32)query.ExecuteScalar();
        }

        /// <summary>
        /// Returns the number of NON-dynamic capture forms for a given dockType ID.
        /// </summary>
        /// <param name="docTypeId">A DocType ID</param>
        public static Int32 GetNonDynamicEnabledCount(Guid docTypeId)
        {
            DocTypeCaptureForm captureForm = new DocTypeCaptureForm();
            DocTypeCaptureFormQuery query = captureForm.Query;
            query.Where(query.DocTypeId.Equal(docTypeId));
            // This counts forms that are both not dynamic submit-only and enabled. Disabled normal
            // forms are left out.
            query.Where(query.IsDynamicSubmitOnlyForm.Equal(false));
            query.Where(query.Enabled.Equal(true));
            query.es.CountAll = true;

            return (Int32)query.ExecuteScalar();
        }

        /// <summary>
        /// Returns the number dynamic capture forms for a given dockType ID.
        /// </summary>
        /// <param name="docTypeId">A DocType ID</param>
        public static Int32 GetDynamicCountByDocType(Guid docTypeId)
        {
            DocTypeCaptureForm captureForm = new DocTypeCaptureForm();
            DocTypeCaptureFormQuery query = captureForm.Query;
            query.Where(query.DocTypeId.Equal(docTypeId));
            // Unlike the enabled variant below, this counts dynamic forms whether they are enabled
            // or not.
            query.Where(query.IsDynamicSubmitOnlyForm.Equal(true));
            query.es.CountAll = true;

            return (Int32)query.ExecuteScalar();
        }

        /// <summary>
        /// Returns the number enabled dynamic capture forms for a given dockType ID.
        /// </summary>
        /// <param name="docTypeId">A DocType ID</param>
        public static Int32 GetEnabledDynamicCountByDocType(Guid docTypeId)
        {
            DocTypeCaptureForm captureForm = new DocTypeCaptureForm();
            DocTypeCaptureFormQuery query = captureForm.Query;
            query.Where(query.DocTypeId.Equal(docTypeId));
            query.Where(query.IsDynamicSubmitOnlyForm.Equal(true));
            query.Where(query.Enabled.Equal(true));
            query.es.CountAll = true;

            return (Int32)query.ExecuteScalar();
        }

		public DocTypeCaptureFormCollection()
		{
		}

        /// <summary>
        /// Converts a DocTypeCaptureFormCollection to a strongly-typed (generic) List.
        /// </summary>
        /// <param name="coll">A DocTypeCaptureFormCollection object</param>
        /// <returns>A list of DocTypeCaptureForm objects</returns>
        public static implicit operator List<DocTypeCaptureForm>(DocTypeCaptureFormCollection coll)
        {
            // This builds a new list holding the same entity references, so changing an item
            // through the list also changes it in the collection.
            List<DocTypeCaptureForm> list = new List<DocTypeCaptureForm>();

            foreach (DocTypeCaptureForm obj in coll)
                list.Add(obj);

            return list;
        }

		protected override IMetadata Meta
		{
			get { return DocTypeCaptureFormMetadata.Meta(); }
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			// The query is created lazily and kept. The base class and the public Query property
			// share this one instance.
			if (this.query == null)
			{
				this.query = new DocTypeCaptureFormQuery();
				this.InitQuery(query);
			}

			return this.query;
		}

		protected override esEntity CreateEntityForCollection(System.Data.DataRow row)
		{
			return new DocTypeCaptureForm(row);
		}

		protected override esEntity CreateEntity()
		{
			return new DocTypeCaptureForm();
		}


		[System.ComponentModel.Browsable(false)]
		public DocTypeCaptureFormQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new DocTypeCaptureFormQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(DocTypeCaptureFormQuery query)
		{
			// This replaces the cached query with the caller's, which then remains the
			// collection's Query for later calls.
			this.query = query;
			this.InitQuery(query);
			return Query.Load();
		}

        public DocTypeCaptureForm AddNew()
        {
			DocTypeCaptureForm entity = base.AddNewEntity() as DocTypeCaptureForm;
        	
			return entity;
        }

		public DocTypeCaptureForm FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as DocTypeCaptureForm;
		}

		#region IEnumerable<DocTypeCaptureForm> Members

		/// <summary>
		/// This adapts the base non-generic enumerator. Any item that is not a DocTypeCaptureForm
		/// comes out as null because of the "as" cast.
		/// </summary>
		IEnumerator<DocTypeCaptureForm> IEnumerable<DocTypeCaptureForm>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable) this;
			System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();
			
			while (enumerator.MoveNext())
				yield return enumerator.Current as DocTypeCaptureForm;
		}

		#endregion
		
		private DocTypeCaptureFormQuery query;
    }
}
