/*
 * Entity for a capture-form session, a row that links a DocTypeCaptureForm to a QCard and carries
 * creation and expiration times in UTC. AddNew stamps the creation time, and SetExpiration works
 * out the expiry from a caller-given base time. Two navigation properties load the parent form or
 * card on first read by the stored foreign key. They register that parent as a pre-save entity,
 * and ApplyPreSaveKeys copies each parent's Id back into its key column before this row is saved.
 * The cached query field follows the same lazy pattern as the other entities.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class CaptureFormSession : esCaptureFormSession
	{
	    private CaptureFormSessionQuery query;

        /// <summary>
        /// Defaults are applied after base.AddNew creates the row: QCardId starts at 0, and
        /// CreatedUtc is the current UTC time, the column DeleteOlderThan filters on.
        /// </summary>
        public override void AddNew() {
            base.AddNew();
            QCardId = 0;
            CreatedUtc = DateTime.UtcNow;
        }
        /// <summary>
	    /// Sets the expiration time based on the provided required expiration interval. This 
	    /// method DOES NOT save the object.
	    /// </summary>
	    public void SetExpiration(DateTime now, int multiplier, DocTypeCaptureForm.ExpirationIntervalType interval) {
            // Adds multiplier units to the passed now, not to the clock. For example, now 10:00
            // with multiplier 30 and Minute gives 10:30, and Hour gives 16:00 the next day. A
            // negative multiplier gives a time already past. Pass a UTC time, since
            // DeleteOldByExpirationUtc compares this column with DateTime.UtcNow.
            switch (interval) {
                case DocTypeCaptureForm.ExpirationIntervalType.Minute:
                    ExpirationUtc = now.AddMinutes(multiplier);
                    break;
                case DocTypeCaptureForm.ExpirationIntervalType.Hour:
                    ExpirationUtc = now.AddHours(multiplier);
                    break;
                case DocTypeCaptureForm.ExpirationIntervalType.Day:
                    ExpirationUtc = now.AddDays(multiplier);
                    break;
                // Any interval value other than Minute, Hour or Day throws, leaving ExpirationUtc
                // unchanged.
                default:
                    throw new Exception(
                        @"CaptureFormSession: SetExpiration(): Interval type not handled."
                        );
            }
        }
        [System.Xml.Serialization.XmlIgnore]
        public DocTypeCaptureForm UpToDocTypeCaptureFormByDocTypeCaptureFormId {
            // Loads the parent form only when nothing is cached and DocTypeCaptureFormId is set; a
            // null key returns null without a query. The new entity uses this row's connection
            // name, so both hit the same database.
            get {
                if (_UpToDocTypeCaptureFormByDocTypeCaptureFormId == null && DocTypeCaptureFormId != null)
                {
                    _UpToDocTypeCaptureFormByDocTypeCaptureFormId = new DocTypeCaptureForm();
                    _UpToDocTypeCaptureFormByDocTypeCaptureFormId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPreSave("UpToDocTypeCaptureFormByDocTypeCaptureFormId", _UpToDocTypeCaptureFormByDocTypeCaptureFormId);
                    // Filters by the stored key and loads. The Load result is not checked, so if
                    // no row matches, the empty entity is still cached and returned, and later
                    // reads do not query again.
                    _UpToDocTypeCaptureFormByDocTypeCaptureFormId.Query.Where(_UpToDocTypeCaptureFormByDocTypeCaptureFormId.Query.Id == this.DocTypeCaptureFormId);
                    _UpToDocTypeCaptureFormByDocTypeCaptureFormId.Query.Load();
                }
                return _UpToDocTypeCaptureFormByDocTypeCaptureFormId;
            }

            // Clears the old pre-save registration first, then sets the foreign key from the new
            // parent's Id, or sets it to null when value is null. A non-null parent is registered
            // again so ApplyPreSaveKeys can refresh the key.
            set {
                this.RemovePreSave("UpToDocTypeCaptureFormByDocTypeCaptureFormId");
                // Compares references, so assigning the already cached object raises no
                // PropertyChanged even though the key is written again.
                bool changed = _UpToDocTypeCaptureFormByDocTypeCaptureFormId != value;

			    if(value==null)
			    {
				    this.DocTypeCaptureFormId = null;
					this._UpToDocTypeCaptureFormByDocTypeCaptureFormId = null;
				}
				else
				{
					this.DocTypeCaptureFormId = value.Id;
					this._UpToDocTypeCaptureFormByDocTypeCaptureFormId = value;
				    this.SetPreSave("UpToDocTypeCaptureFormByDocTypeCaptureFormId", _UpToDocTypeCaptureFormByDocTypeCaptureFormId);
					
				}
                if (changed) {
                    this.OnPropertyChanged("UpToDocTypeCaptureFormByDocTypeCaptureFormId");
                }
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public QCard UpToQCardByQCardId {
            // Works like the form navigation property: it loads the QCard by QCardId on first
            // read, shares this connection name, and registers the card for pre-save. A row from
            // AddNew has QCardId 0, not null, so this still runs a query.
            get {
                if (_UpToQCardByQCardId == null && QCardId != null)
                {
                    _UpToQCardByQCardId = new QCard();
                    _UpToQCardByQCardId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPreSave("UpToQCardByQCardId", _UpToQCardByQCardId);
                    _UpToQCardByQCardId.Query.Where(_UpToQCardByQCardId.Query.Id == this.QCardId);
                    _UpToQCardByQCardId.Query.Load();
                }
                return _UpToQCardByQCardId;
            }

            set {
                this.RemovePreSave("UpToQCardByQCardId");
                bool changed = _UpToQCardByQCardId != value;

			    if(value==null)
			    {
				    this.QCardId = null;
					this._UpToQCardByQCardId = null;
				}
				else
				{
					this.QCardId = value.Id;
					this._UpToQCardByQCardId = value;
				    this.SetPreSave("UpToQCardByQCardId", _UpToQCardByQCardId);
					
				}
                if (changed) {
                    this.OnPropertyChanged("UpToQCardByQCardId");
                }
            }
        }

        protected override List<esPropertyDescriptor> GetHierarchicalProperties() {
            List<esPropertyDescriptor> propertyDescriptorList = new List<esPropertyDescriptor>();
    
            return propertyDescriptorList;
	    }
        
        /// <summary>
        /// Before this row is saved, copies each attached parent's current Id into its key column,
        /// so a parent whose Id changed after assignment is still referenced. Deleted rows skip
        /// this, and a parent never read or assigned leaves its key unchanged.
        /// </summary>
        protected override void ApplyPreSaveKeys()  {
		    if(!this.es.IsDeleted && this._UpToDocTypeCaptureFormByDocTypeCaptureFormId != null)
            {
			    this.DocTypeCaptureFormId = this._UpToDocTypeCaptureFormByDocTypeCaptureFormId.Id;
            }
		    if(!this.es.IsDeleted && this._UpToQCardByQCardId != null)
            {
			    this.QCardId = this._UpToQCardByQCardId.Id;
            }
        }
 
        protected override void ApplyPostSaveKeys() {
        }
 
        protected override void ApplyPostOneSaveKeys() {
        }

        public CaptureFormSession()
		{
		}
 
        public CaptureFormSession(DataRow row) : base(row)
        {
        }
		
        protected override IMetadata Meta 
        {
 	        get {
                return CaptureFormSessionMetadata.Meta();
            }
        }
        
		/// <summary>
		/// Shares the query field with Query, so conditions set through Query apply to loads the
		/// base starts.
		/// </summary>
		protected override esCaptureFormSessionQuery GetDynamicQuery() {
		    if (this.query == null)
		    {
			    this.query = new CaptureFormSessionQuery();
				this.InitQuery(query);
			}
            return this.query;
		}
		
        /// <summary>
        /// gives you access to the query level query object to change .From()
        /// </summary>
        [Browsable(false)]
        public CaptureFormSessionQuery Query
		{
			get {
		        if (this.query == null)
		        {
				    this.query = new CaptureFormSessionQuery();
					InitQuery(query);
				}
                return this.query;
			}
		}
		
		public void QueryReset()
		{
		    this.query = null;
		}
		
		public bool Load(CaptureFormSessionQuery query)
		{
		    this.query = query;
			InitQuery(this.query);
            return Query.Load();
		}
    }
}
