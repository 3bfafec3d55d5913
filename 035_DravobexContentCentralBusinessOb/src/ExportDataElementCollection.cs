/*
 * Holds the elements of export data templates. It can load all elements of one template in
 * sequence order and converts to a List. The rest wires the collection into the entity framework:
 * typed entity creation from DataRows, one lazily created query shared by Query and
 * GetDynamicQuery, lookup by Id, and typed enumeration.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.ComponentModel;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    [XmlType("ExportDataElementCollection")]
    public class ExportDataElementCollection :
        esExportDataElementCollection,
        IEnumerable<ExportDataElement>
    {
        #region Public Methods, Queries, Enums

        /// <summary>
        ///	Finds all ExportDataElements by ExportDataTemplateId, ordered by sequence. Returns true if items found, false if not.
        /// </summary>
        public bool LoadByTemplateId(Guid templateId)
        {
            // The filter and ordering are added to the cached query. Load returns false when the
            // template has no elements.
            Query.Where(this.Query.ExportDataTemplateId.Equal(templateId));
            // Ascending Sequence order puts the elements in template position order for whoever
            // consumes the collection.
            Query.OrderBy(this.Query.Sequence.Ascending);
            return this.Query.Load();
        }

        #endregion

        #region Conversion Operators

        /// <summary>
        /// Copies the current items into a new list in enumeration order. The list does not track
        /// later changes to the collection.
        /// </summary>
        public static implicit operator List<ExportDataElement>(ExportDataElementCollection coll)
        {
            List<ExportDataElement> list = new List<ExportDataElement>();
            foreach (ExportDataElement emp in coll)
            {
                list.Add(emp);
            }

            return list;
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a novel ExportDataElementCollection object.
        /// </summary>
        public ExportDataElementCollection() { }

        #endregion
    
        #region Private Methods, Queries, Enums

 

        #endregion

    

        protected override IMetadata Meta
        {
            get { return ExportDataElementMetadata.Meta(); }
        }

        protected override esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new ExportDataElementQuery();
                this.InitQuery(query);
            }
            return this.query;
        }

        protected override esEntity CreateEntityForCollection(DataRow row)
        {
            // Each loaded DataRow becomes an ExportDataElement, which lets the typed enumerator
            // and FindByPrimaryKey cast results.
            return new ExportDataElement(row);
        }
        protected override esEntity CreateEntity()
        {
            return new ExportDataElement();
        }
      
        
        /// <summary>
        ///	 Use with EntitySpaces query for additional filter capabilities. 
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public ExportDataElementQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new ExportDataElementQuery();
                    this.InitQuery(query);
                }
                return this.query;
            }
        }

        /// <summary>
        /// 	Used internally to reset the extended query object when using it for Load methods.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        ///	convenience method to run the query and Load data into this instance
        /// </summary>
        public bool Load(ExportDataElementQuery query)
        {
            this.query = query;
            this.InitQuery(query);
            return this.Query.Load();
        }
        
        #region Privates

        ExportDataElementQuery query;


        #endregion
        #region Custom Find By Methods

        public ExportDataElement AddNew()
        {
            ExportDataElement entity = this.AddNewEntity() as ExportDataElement;

            return entity;
        }

        /// <summary>
        /// The Guid is boxed to object to call the base lookup. A missing key or a non-element item
        /// gives null.
        /// </summary>
        public  ExportDataElement FindByPrimaryKey(Guid id)
        {
            return this.FindByPrimaryKey((object)id) as ExportDataElement;
        }

 

        #endregion

        /// <summary>
        /// This wraps the base non-generic enumerator and casts with "as", so an item of another
        /// type would be yielded as null.
        /// </summary>
        System.Collections.Generic.IEnumerator<ExportDataElement> System.Collections.Generic.IEnumerable<ExportDataElement>.GetEnumerator()
        {
            System.Collections.IEnumerable enumer = this;
            System.Collections.IEnumerator iterator = enumer.GetEnumerator();
            while (iterator.MoveNext())
            {
                yield return iterator.Current as ExportDataElement;
            }

        }
    }
}
