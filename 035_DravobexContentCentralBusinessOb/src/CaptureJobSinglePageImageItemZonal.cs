/*
 * Defines an entity for a zonal value row linked to a capture job single-page image item and to a
 * doc type field recognition zone, built on a generated EntitySpaces base. Two lazily loaded
 * parent properties fetch the related item or zone by foreign key the first time they are read.
 * They register the parent with SetPreSave, so that ApplyPreSaveKeys copies each parent's Id back
 * into its foreign key before a save. The entity keeps one dynamic query object, shared by
 * GetDynamicQuery, Query and Load, until QueryReset clears it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Collections.Generic;
using System.Xml.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class CaptureJobSinglePageImageItemZonal : esCaptureJobSinglePageImageItemZonal
	{
        /// <summary>
        /// Cached dynamic query, created on demand and shared by GetDynamicQuery, Query and Load.
        /// </summary>
        CaptureJobSinglePageImageItemZonalQuery query;

        public override void AddNew()
        {
            base.AddNew();

            // Runs after base.AddNew has set up the new row, so ZonalValue starts as an empty
            // string instead of null.
            this.ZonalValue = "";
        }

		[XmlIgnore]
		public CaptureJobSinglePageImageItem UpToCaptureJobSinglePageImageItemByCaptureJobSinglePageImageItemId
		{
			get
			{
				
				// Loads only when nothing is cached and the foreign key is set; a null key returns
				// null without querying. Once cached, the parent is returned as is on later reads.
				if(this._UpToCaptureJobSinglePageImageItemByCaptureJobSinglePageImageItemId == null
					&& CaptureJobSinglePageImageItemId != null					)
				{
					
					this._UpToCaptureJobSinglePageImageItemByCaptureJobSinglePageImageItemId = new CaptureJobSinglePageImageItem();
					// Copies the connection name, so the parent is read through the same named
					// connection as this row.
					this._UpToCaptureJobSinglePageImageItemByCaptureJobSinglePageImageItemId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToCaptureJobSinglePageImageItemByCaptureJobSinglePageImageItemId", this._UpToCaptureJobSinglePageImageItemByCaptureJobSinglePageImageItemId);
					this._UpToCaptureJobSinglePageImageItemByCaptureJobSinglePageImageItemId.Query.Where(this._UpToCaptureJobSinglePageImageItemByCaptureJobSinglePageImageItemId.Query.Id == this.CaptureJobSinglePageImageItemId);
					// The result of Load is not checked, so a key that matches no row still
					// returns the new, unloaded object.
					this._UpToCaptureJobSinglePageImageItemByCaptureJobSinglePageImageItemId.Query.Load();
				}

				return this._UpToCaptureJobSinglePageImageItemByCaptureJobSinglePageImageItemId;
			}
			
			set
			{
				this.RemovePreSave("UpToCaptureJobSinglePageImageItemByCaptureJobSinglePageImageItemId");
				
				// Reference comparison, taken before the field is overwritten, so assigning the
				// same instance raises no change notification.
				bool changed = this._UpToCaptureJobSinglePageImageItemByCaptureJobSinglePageImageItemId != value;

				if (value == null)
				{
					// Clearing the parent also nulls the foreign key. The earlier RemovePreSave
					// means no stale parent is consulted at save.
					this.CaptureJobSinglePageImageItemId = null;
					this._UpToCaptureJobSinglePageImageItemByCaptureJobSinglePageImageItemId = null;
				}
				else
				{
					// The Id is copied now and again in ApplyPreSaveKeys, so a parent whose Id
					// changes before this row is saved still supplies the current key.
					this.CaptureJobSinglePageImageItemId = value.Id;
					this._UpToCaptureJobSinglePageImageItemByCaptureJobSinglePageImageItemId = value;
					this.SetPreSave("UpToCaptureJobSinglePageImageItemByCaptureJobSinglePageImageItemId", this._UpToCaptureJobSinglePageImageItemByCaptureJobSinglePageImageItemId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToCaptureJobSinglePageImageItemByCaptureJobSinglePageImageItemId");
				}
			}
		}
		
		[XmlIgnore]
		public DocTypeFieldRecognitionZone UpToDocTypeFieldRecognitionZoneByDocTypeFieldRecognitionZoneId
		{
			get
			{
				
				// Same lazy load as the item parent, keyed by DocTypeFieldRecognitionZoneId.
				if(this._UpToDocTypeFieldRecognitionZoneByDocTypeFieldRecognitionZoneId == null
					&& DocTypeFieldRecognitionZoneId != null					)
				{
					
					this._UpToDocTypeFieldRecognitionZoneByDocTypeFieldRecognitionZoneId = new DocTypeFieldRecognitionZone();
					this._UpToDocTypeFieldRecognitionZoneByDocTypeFieldRecognitionZoneId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeFieldRecognitionZoneByDocTypeFieldRecognitionZoneId", this._UpToDocTypeFieldRecognitionZoneByDocTypeFieldRecognitionZoneId);
					this._UpToDocTypeFieldRecognitionZoneByDocTypeFieldRecognitionZoneId.Query.Where(this._UpToDocTypeFieldRecognitionZoneByDocTypeFieldRecognitionZoneId.Query.Id == this.DocTypeFieldRecognitionZoneId);
					this._UpToDocTypeFieldRecognitionZoneByDocTypeFieldRecognitionZoneId.Query.Load();
				}

				return this._UpToDocTypeFieldRecognitionZoneByDocTypeFieldRecognitionZoneId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeFieldRecognitionZoneByDocTypeFieldRecognitionZoneId");
				
				bool changed = this._UpToDocTypeFieldRecognitionZoneByDocTypeFieldRecognitionZoneId != value;

				if (value == null)
				{
					this.DocTypeFieldRecognitionZoneId = null;
					this._UpToDocTypeFieldRecognitionZoneByDocTypeFieldRecognitionZoneId = null;
				}
				else
				{
					this.DocTypeFieldRecognitionZoneId = value.Id;
					this._UpToDocTypeFieldRecognitionZoneByDocTypeFieldRecognitionZoneId = value;
					this.SetPreSave("UpToDocTypeFieldRecognitionZoneByDocTypeFieldRecognitionZoneId", this._UpToDocTypeFieldRecognitionZoneByDocTypeFieldRecognitionZoneId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToDocTypeFieldRecognitionZoneByDocTypeFieldRecognitionZoneId");
				}
			}
		}

		/// <summary>
		/// Returns an empty list, so no child collections are exposed as hierarchical properties.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}
		
		protected override void ApplyPreSaveKeys()
		{
			// For rows not being deleted, a cached parent's Id overwrites the foreign key. A key
			// edited directly while a different parent is cached is therefore replaced at save.
			if(!this.es.IsDeleted && this._UpToCaptureJobSinglePageImageItemByCaptureJobSinglePageImageItemId != null)
			{
				this.CaptureJobSinglePageImageItemId = this._UpToCaptureJobSinglePageImageItemByCaptureJobSinglePageImageItemId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeFieldRecognitionZoneByDocTypeFieldRecognitionZoneId != null)
			{
				this.DocTypeFieldRecognitionZoneId = this._UpToDocTypeFieldRecognitionZoneByDocTypeFieldRecognitionZoneId.Id;
			}
		}

		protected override void ApplyPostSaveKeys()
		{
		}

		protected override void ApplyPostOneSaveKeys()
		{
		}

		public CaptureJobSinglePageImageItemZonal()
		{
		}

		public CaptureJobSinglePageImageItemZonal(DataRow row) : base(row)
		{
		}

		protected override IMetadata Meta
		{
			get { return CaptureJobSinglePageImageItemZonalMetadata.Meta(); }
		}

		/// <summary>
		/// Shares the same field as Query, so a query built through either path is the one the base
		/// class runs.
		/// </summary>
		protected override esCaptureJobSinglePageImageItemZonalQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new CaptureJobSinglePageImageItemZonalQuery();
                this.InitQuery(query);
            }

			return query;
        }

        /// <summary>
        /// Dynamic Query Object
        /// </summary>
        [System.ComponentModel.Browsable(false)]
		public CaptureJobSinglePageImageItemZonalQuery Query
		{
			get
			{
                if (this.query == null)
                {
                    this.query = new CaptureJobSinglePageImageItemZonalQuery();
                    InitQuery(query);
                }

                return query;
			}
		}

        /// <summary>
        /// Allow the instantiated esCaptureJobSinglePageImageItemZonal object to abandon it's instantiated Dynamic Query item.
        /// </summary>
        public void QueryReset()
        {
            // Dropping the cached query makes the next access to Query build and initialise a
            // fresh one.
            this.query = null;
        }

        /// <summary>
        /// Loads data into this instance from the specified query
        /// </summary>
        /// <param name="query">A user instantiated query object</param>
		public bool Load(CaptureJobSinglePageImageItemZonalQuery query)
        {
            // Replaces the cached query with the caller's, binds it to this entity with InitQuery,
            // and loads through Query, which now returns that same object.
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }
    }
}
