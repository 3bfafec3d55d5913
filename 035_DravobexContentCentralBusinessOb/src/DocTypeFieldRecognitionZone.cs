/*
 * Entity for one recognition zone: a rectangle on a page of a document type, tied to a doc type
 * field, with recognition type, barcode and document-break options. String columns for recognition
 * and barcode type are exposed as enums that fall back to defaults when the text does not parse.
 * The zone links up to its DocTypeField and down to its zonal capture items and an optional
 * condition. These related objects load on first access and are registered to save before or after
 * the zone. The save overrides then copy keys between them once the right Id exists.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Collections.Generic;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class DocTypeFieldRecognitionZone : esDocTypeFieldRecognitionZone
    {
        /// <summary>
        /// Gives every column a default so a new zone is complete: ids start as Guid.Empty and the
        /// rectangle as zero size at position zero.
        /// </summary>
        public override void AddNew() {
            base.AddNew();
            // New zones start disabled, so GetEnabledCount and loads filtered on enabled = true
            // skip them until Enabled is set.
            Enabled = false;
            DocTypeId = Guid.Empty;
            DocTypeFieldId = Guid.Empty;
            TopPosition = 0;
            LeftPosition = 0;
            Width = 0;
            Height = 0;
            // PageNumber is the one numeric default that is 1 rather than 0.
            PageNumber = 1;
            ItemOrder = 0;
            // Set through the enum wrappers so the stored strings are the enums' ToString names.
            RecognitionTypeEnum = ZonalRecognitionType.Ocr;
            DocBreakOnZonal = false;
            DocBreakOnZonalNewValue = false;
            CustomBarcodeTypeEnum = Imaging.Utility.GdImage.BarcodeType.Any;
            CustomBarcodeMinLength = 0;
            CustomBarcodeMaxLength = 0;
            ZonalRemovePage = false;
        }

        /// <summary>
        /// Typed view over the RecognitionType text column; both get and set go through the string.
        /// </summary>
        public ZonalRecognitionType RecognitionTypeEnum
        {
            get
            {
                // Parses case-insensitively, so stored "ocr" or "OCR" both give Ocr; a null or
                // unknown value makes Enum.Parse throw, and the catch returns Ocr instead.
                try { return (ZonalRecognitionType)Enum.Parse(typeof(ZonalRecognitionType), RecognitionType, true); }
                catch { return ZonalRecognitionType.Ocr; }
            }

            set
            {
                // Stores the enum name, which is exactly the text the Ocr filters in the
                // collection compare against.
                RecognitionType = value.ToString();
            }
        }

        public Imaging.Utility.GdImage.BarcodeType CustomBarcodeTypeEnum
        {
            get { 
                // Same scheme as RecognitionTypeEnum, falling back to Any when the stored text
                // does not parse.
                try { return (Imaging.Utility.GdImage.BarcodeType)Enum.Parse(typeof(Imaging.Utility.GdImage.BarcodeType), CustomBarcodeType, true); }
                catch { return Imaging.Utility.GdImage.BarcodeType.Any; }
            }
            set
            {
                CustomBarcodeType = value.ToString();
            }
        }

        #region Custom Data Properties

        #region CaptureJobSinglePageImageItemZonalCollectionByDocTypeFieldRecognitionZoneId - Zero To Many
        /// <summary>
        /// Cached child collection; built empty on first access even for a zone without an Id.
        /// </summary>
        private CaptureJobSinglePageImageItemZonalCollection _CaptureJobSinglePageImageItemZonalCollectionByDocTypeFieldRecognitionZoneId;

        [System.Xml.Serialization.XmlIgnore]
        public CaptureJobSinglePageImageItemZonalCollection CaptureJobSinglePageImageItemZonalCollectionByDocTypeFieldRecognitionZoneId
        {
            get
            {
                if (_CaptureJobSinglePageImageItemZonalCollectionByDocTypeFieldRecognitionZoneId is null)
                {
                    // Registered for post-save before any load, so items added to it are saved
                    // after this zone, once the zone's Id is known.
                    _CaptureJobSinglePageImageItemZonalCollectionByDocTypeFieldRecognitionZoneId = new CaptureJobSinglePageImageItemZonalCollection();
                    _CaptureJobSinglePageImageItemZonalCollectionByDocTypeFieldRecognitionZoneId.es.Connection.Name = es.Connection.Name;
                    SetPostSave("CaptureJobSinglePageImageItemZonalCollectionByDocTypeFieldRecognitionZoneId", _CaptureJobSinglePageImageItemZonalCollectionByDocTypeFieldRecognitionZoneId);
                    // Without an Id there is nothing to match, so the query is skipped and the
                    // collection stays empty.
                    if (Id.HasValue)
                    {
                        _CaptureJobSinglePageImageItemZonalCollectionByDocTypeFieldRecognitionZoneId.Query.Where(_CaptureJobSinglePageImageItemZonalCollectionByDocTypeFieldRecognitionZoneId.Query.DocTypeFieldRecognitionZoneId == Id);
                        _CaptureJobSinglePageImageItemZonalCollectionByDocTypeFieldRecognitionZoneId.Query.Load();

                        // Auto-hookup Foreign Keys
                        _CaptureJobSinglePageImageItemZonalCollectionByDocTypeFieldRecognitionZoneId.fks.Add("DocTypeFieldRecognitionZoneId", Id);
                    }
                }

                return _CaptureJobSinglePageImageItemZonalCollectionByDocTypeFieldRecognitionZoneId;
            }

            set
            {
                // Only null may be assigned; any other value throws.
                if (value != null) throw new Exception("'value' Must be null");
                
                // Clearing removes the post-save registration and the cache, so the next get
                // rebuilds and reloads the collection; clearing an empty cache does nothing and
                // raises no event.
                if (_CaptureJobSinglePageImageItemZonalCollectionByDocTypeFieldRecognitionZoneId != null)
                {
                    RemovePostSave("CaptureJobSinglePageImageItemZonalCollectionByDocTypeFieldRecognitionZoneId");
                    _CaptureJobSinglePageImageItemZonalCollectionByDocTypeFieldRecognitionZoneId = null;
                    
                    this.OnPropertyChanged("CaptureJobSinglePageImageItemZonalCollectionByDocTypeFieldRecognitionZoneId");
                }
            }
        }
        #endregion

        #region DocTypeFieldRecognitionZoneCondition - Zero To One
        /// <summary>
        /// Cached zero-or-one condition; the getter never returns null, and when Id is unset or no
        /// row matches, the object holds no loaded data.
        /// </summary>
        private DocTypeFieldRecognitionZoneCondition _DocTypeFieldRecognitionZoneCondition;
        
        [System.Xml.Serialization.XmlIgnore]
        public DocTypeFieldRecognitionZoneCondition DocTypeFieldRecognitionZoneCondition
        {
            get
            {
                if(_DocTypeFieldRecognitionZoneCondition == null)
                {
                    _DocTypeFieldRecognitionZoneCondition = new DocTypeFieldRecognitionZoneCondition();
                    _DocTypeFieldRecognitionZoneCondition.es.Connection.Name = this.es.Connection.Name;
                    // Registered with SetPostOneSave; ApplyPostOneSaveKeys then stamps this zone's
                    // Id onto a newly added condition.
                    this.SetPostOneSave("DocTypeFieldRecognitionZoneCondition", _DocTypeFieldRecognitionZoneCondition);

                    if (this.Id.HasValue)
                    {
                        _DocTypeFieldRecognitionZoneCondition.Query.Where(_DocTypeFieldRecognitionZoneCondition.Query.DocTypeFieldRecognitionZoneId == this.Id);
                        _DocTypeFieldRecognitionZoneCondition.Query.Load();
                    }
                }

                return _DocTypeFieldRecognitionZoneCondition;
            }
            
            set
            {
                // As with the child collection, only null is accepted, and it resets the cached
                // condition.
                if (value != null) throw new Exception("'value' Must be null");
                
                if (_DocTypeFieldRecognitionZoneCondition != null)
                {
                    this.RemovePostOneSave("DocTypeFieldRecognitionZoneCondition");
                    _DocTypeFieldRecognitionZoneCondition = null;
                    
                    this.OnPropertyChanged("DocTypeFieldRecognitionZoneCondition");
                }
            }
        }
        #endregion

        #region UpToDocTypeFieldByDocTypeFieldId - Many To One
        [System.Xml.Serialization.XmlIgnore]
        public DocTypeField UpToDocTypeFieldByDocTypeFieldId
        {
            get
            {
                // Loads the parent only when DocTypeFieldId has a value; otherwise it returns null
                // without caching.
                if (_UpToDocTypeFieldByDocTypeFieldId is null)
                    if (DocTypeFieldId.HasValue) {
                        _UpToDocTypeFieldByDocTypeFieldId = new DocTypeField();
                        _UpToDocTypeFieldByDocTypeFieldId.es.Connection.Name = es.Connection.Name;
                        SetPreSave("UpToDocTypeFieldByDocTypeFieldId", _UpToDocTypeFieldByDocTypeFieldId);
                        _UpToDocTypeFieldByDocTypeFieldId.Query.Where(_UpToDocTypeFieldByDocTypeFieldId.Query.Id == DocTypeFieldId);
                        _UpToDocTypeFieldByDocTypeFieldId.Query.Load();
                    }

                return _UpToDocTypeFieldByDocTypeFieldId;
            }

            set
            {
                RemovePreSave("UpToDocTypeFieldByDocTypeFieldId");

                // Reference comparison taken before the fields change, so PropertyChanged fires
                // only when a different object is assigned.
                bool changed = _UpToDocTypeFieldByDocTypeFieldId != value;

                if (value is null) {
                    // Assigning null also clears the foreign key.
                    DocTypeFieldId = ((System.Guid?)null);
                    _UpToDocTypeFieldByDocTypeFieldId = null;
                } else {
                    // The parent's Id is copied now; if that parent is still unsaved,
                    // ApplyPreSaveKeys copies it again at save time.
                    DocTypeFieldId = value.Id;
                    _UpToDocTypeFieldByDocTypeFieldId = value;
                    SetPreSave("UpToDocTypeFieldByDocTypeFieldId", _UpToDocTypeFieldByDocTypeFieldId);
                }

                if (changed)
                    OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
            }
        }
        #endregion

        #region Properties for Queues
        /// <summary>
        /// Lists the zonal item collection as the one hierarchical child, with a blank item
        /// describing its element type.
        /// </summary>
        protected override List<esPropertyDescriptor> GetHierarchicalProperties() {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

            props.Add(new esPropertyDescriptor(this, "CaptureJobSinglePageImageItemZonalCollectionByDocTypeFieldRecognitionZoneId", typeof(CaptureJobSinglePageImageItemZonalCollection), new CaptureJobSinglePageImageItemZonal()));

            return props;
        }
        #endregion

        #region Save Overrides
        protected override void ApplyPreSaveKeys()
        {
            // Runs before this zone is written; deleted zones keep their key unchanged.
            if (!es.IsDeleted && _UpToDocTypeFieldByDocTypeFieldId is not null)
                DocTypeFieldId = _UpToDocTypeFieldByDocTypeFieldId.Id;
        }

        protected override void ApplyPostSaveKeys()
        {
            // Nothing happens if the collection was never accessed; otherwise only items still
            // marked added get the zone's Id, so items already saved keep their key.
            if (_CaptureJobSinglePageImageItemZonalCollectionByDocTypeFieldRecognitionZoneId is not null)
            {
                foreach(CaptureJobSinglePageImageItemZonal obj in _CaptureJobSinglePageImageItemZonalCollectionByDocTypeFieldRecognitionZoneId)
                {
                    if (obj.es.IsAdded)
                        obj.DocTypeFieldRecognitionZoneId = Id;
                }
            }
        }
        protected override void ApplyPostOneSaveKeys()
        {
            // Same rule for the optional condition: only a newly added one receives the zone Id.
            if (_DocTypeFieldRecognitionZoneCondition is not null && _DocTypeFieldRecognitionZoneCondition.es.IsAdded)
                _DocTypeFieldRecognitionZoneCondition.DocTypeFieldRecognitionZoneId = Id;
        }
        #endregion

        #endregion

        #region Constructors
        public DocTypeFieldRecognitionZone() { /*nop*/ }

        public DocTypeFieldRecognitionZone(DataRow row) : base(row) { /*nop*/ }
        #endregion

        #region Query Logic
        private DocTypeFieldRecognitionZoneQuery query;

        protected override IMetadata Meta { get => DocTypeFieldRecognitionZoneMetadata.Meta(); }

        protected override esDocTypeFieldRecognitionZoneQuery GetDynamicQuery()
        {
            // Built and initialised once, then shared with the Query property.
            if (query is null) {
                query = new DocTypeFieldRecognitionZoneQuery();
                InitQuery(query);
            }

            return query;
        }

        [Browsable(false)]
        public DocTypeFieldRecognitionZoneQuery Query
        {
            get
            {
                if (query is null) {
                    query = new DocTypeFieldRecognitionZoneQuery();
                    InitQuery(query);
                }

                return query;
            }
        }

        /// <summary>
        /// The next access to Query starts a new query.
        /// </summary>
        public void QueryReset() {
            query = null;
        }

        /// <summary>
        /// Swaps in the caller's query, initialises it and loads through it, returning the Load
        /// result.
        /// </summary>
        public bool Load(DocTypeFieldRecognitionZoneQuery query) {
            this.query = query;
            InitQuery(this.query);
            return Query.Load();
        }
        #endregion
    }
}
