/*
 * Loads, searches and deletes selective-field choice records tied to a doc type field, on top of
 * the EntitySpaces collection base. A lazily created query object is held in a private field and
 * shared by Query, GetDynamicQuery and the load methods. Conditions that LoadByDocTypeField adds
 * stay on that object until QueryReset drops it. The overrides route entity creation and metadata
 * lookups to the concrete choice and metadata types. The bulk delete skips the collection contents
 * and runs parameterized SQL directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Data;
using System.Linq;
using System.Web;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[XmlType("DocTypeFieldSelectiveFieldChoicesCollection")]
	[Serializable]
	public class DocTypeFieldSelectiveFieldChoicesCollection : esDocTypeFieldSelectiveFieldChoicesCollection, IEnumerable<DocTypeFieldSelectiveFieldChoices>, IEnumerable
	{
        private DocTypeFieldSelectiveFieldChoicesQuery query;

        public bool LoadByDocTypeField (Guid docTypeFieldId)
        {
            DocTypeFieldSelectiveFieldChoicesQuery qry = Query;
            // Filters on the field id and sorts by TriggerValue, so loaded choices come back in
            // trigger order; Load's success flag is returned unchanged.
            qry.Where (qry.DocTypeFieldId.Equal (docTypeFieldId));
            qry.OrderBy (qry.TriggerValue.Ascending);
            return qry.Load ();
        }

        public static void DeleteAllForDocTypeField (Guid docTypeFieldId)
        {
            DocTypeFieldSelectiveFieldChoicesCollection sfc = new DocTypeFieldSelectiveFieldChoicesCollection ();

            StringBuilder sql = new StringBuilder ();
            // The table name comes from the entity's metadata source and is bracket-quoted, while
            // the id goes in as a parameter; no rows are loaded into the throwaway collection.
            sql.AppendFormat ("DELETE FROM [{0}]", sfc.es.Source);
            sql.AppendFormat (" WHERE [{0}].[{1}] = @docTypeFieldId",
                sfc.es.Source, "DocTypeFieldId");
            var parms = new esParameters ();
            parms.Add ("docTypeFieldId", docTypeFieldId);
            sfc.ExecuteNonQuery (esQueryType.Text, sql.ToString (), parms);
        }

        public DocTypeFieldSelectiveFieldChoices GetByDocTypeFieldAndParentTriggerValueAndTriggerValue (
            Guid docTypeFieldId, string parentTriggerValue, string triggerValue)
        {
            // Searches only items already in memory, so the collection must be loaded first;
            // string matches are exact and case-sensitive, and the result is null when nothing
            // matches.
            return this.FirstOrDefault (x =>
                x.DocTypeFieldId.Value == docTypeFieldId &&
                x.ParentTriggerValue == parentTriggerValue &&
                x.TriggerValue == triggerValue);
        }

        public DocTypeFieldSelectiveFieldChoicesCollection () : base () { }

        public static implicit operator List<DocTypeFieldSelectiveFieldChoices> (
            DocTypeFieldSelectiveFieldChoicesCollection coll)
        {
            // Copies the items into a new list, so later changes to the collection do not show up
            // in it.
            var list = new List<DocTypeFieldSelectiveFieldChoices> ();
            foreach (DocTypeFieldSelectiveFieldChoices item in (IEnumerable<DocTypeFieldSelectiveFieldChoices>)coll) {
                list.Add (item);
            }
            return list;
        }

        protected override IMetadata Meta
        {
            get { return DocTypeFieldSelectiveFieldChoicesMetadata.Meta (); }
        }

        protected override esDynamicQuery GetDynamicQuery ()
        {
            // Uses the same lazy creation as the Query property, so both hand out the one shared
            // instance.
            if (query == null) {
                query = new DocTypeFieldSelectiveFieldChoicesQuery ();
                InitQuery (query);
            }
            return query;
        }

        protected override esEntity CreateEntityForCollection (DataRow row)
        {
            return new DocTypeFieldSelectiveFieldChoices (row);
        }

        protected override esEntity CreateEntity ()
        {
            return new DocTypeFieldSelectiveFieldChoices ();
        }

        [Browsable (false)]
        public DocTypeFieldSelectiveFieldChoicesQuery Query
        {
            get {
                if (query == null) {
                    query = new DocTypeFieldSelectiveFieldChoicesQuery ();
                    InitQuery (query);
                }
                return query;
            }
        }

        public void QueryReset ()
        {
            // After this, the next Query access builds and initializes a fresh query.
            query = null;
        }

        public bool Load (DocTypeFieldSelectiveFieldChoicesQuery query)
        {
            // Replaces the shared query with the caller's, so later Query access returns this one.
            this.query = query;
            InitQuery (this.query);
            return Query.Load ();
        }

        public DocTypeFieldSelectiveFieldChoices AddNew ()
        {
            DocTypeFieldSelectiveFieldChoices entity = base.AddNewEntity () as DocTypeFieldSelectiveFieldChoices;
            return entity;
        }

        public DocTypeFieldSelectiveFieldChoices FindByPrimaryKey (Guid id)
        {
            return base.FindByPrimaryKey (id) as DocTypeFieldSelectiveFieldChoices;
        }

        #region IEnumerable<DocTypeFieldSelectiveFieldChoices> Members

        IEnumerator<DocTypeFieldSelectiveFieldChoices> IEnumerable<DocTypeFieldSelectiveFieldChoices>.GetEnumerator ()
        {
            IEnumerable iterator = this;
            IEnumerator enumerator = iterator.GetEnumerator ();
            while (enumerator.MoveNext ()) {
                // The as cast turns any item that is not this entity type into null instead of
                // throwing.
                yield return enumerator.Current as DocTypeFieldSelectiveFieldChoices;
            }
        }

        #endregion
    }
}
