/*
 * Holds export data paths. It adds a static count of all stored paths and a conversion to List.
 * The rest wires the collection into the entity framework: typed entity creation from DataRows,
 * one lazily created query shared by Query and GetDynamicQuery, lookup by Id, and typed
 * enumeration.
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
    [XmlType("ExportDataPathCollection")]
    public class ExportDataPathCollection :
        esExportDataPathCollection,
        IEnumerable<ExportDataPath>
    {
        #region Private Static Properties

        /// <summary>
        /// Counts stored paths with one scalar query built on a throwaway entity's query. No rows
        /// are loaded into memory.
        /// </summary>
        public static int GetCount()
        {
            ExportDataPath edp = new ExportDataPath();
            ExportDataPathQuery edpq = edp.Query;

            // CountAll makes the query select a row count instead of columns.
            edpq.es.CountAll = true;
            // Requiring a non-null Id matches every row that has a key, so the count covers all
            // paths.
            edpq.Where(edpq.Id.IsNotNull());

            // ExecuteScalar returns an object, and the cast assumes the count comes back as an
            // int.
            return (int)edpq.ExecuteScalar();
        }

        #endregion

        #region Conversion Operators

        /// <summary>
        /// Copies the current items into a new list in enumeration order. Later changes to the
        /// collection do not show in the list.
        /// </summary>
        public static implicit operator List<ExportDataPath>(ExportDataPathCollection coll)
        {
            List<ExportDataPath> list = new List<ExportDataPath>();
            foreach (ExportDataPath emp in coll)
            {
                list.Add(emp);
            }

            return list;
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a novel ExportDataPathCollection object.
        /// </summary>
        public ExportDataPathCollection() { }

        #endregion
    
        #region Private Methods, Queries, Enums

 

        #endregion

    

        protected override IMetadata Meta
        {
            get { return ExportDataPathMetadata.Meta(); }
        }

        protected override esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new ExportDataPathQuery();
                this.InitQuery(query);
            }
            return this.query;
        }

        protected override esEntity CreateEntityForCollection(DataRow row)
        {
            return new ExportDataPath(row);
        }
        protected override esEntity CreateEntity()
        {
            return new ExportDataPath();
        }
      
        
        /// <summary>
        ///	 Use with EntitySpaces query for additional filter capabilities. 
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public ExportDataPathQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new ExportDataPathQuery();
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
        public bool Load(ExportDataPathQuery query)
        {
            this.query = query;
            this.InitQuery(query);
            return this.Query.Load();
        }
        
        #region Privates

        ExportDataPathQuery query;


        #endregion
        #region Custom Find By Methods

        public ExportDataPath AddNew()
        {
            ExportDataPath entity = this.AddNewEntity() as ExportDataPath;
            return entity;
        }

        /// <summary>
        /// The Guid is boxed to object to call the base lookup. A missing key gives null.
        /// </summary>
        public  ExportDataPath FindByPrimaryKey(Guid id)
        {
            return this.FindByPrimaryKey((object)id) as ExportDataPath;
        }

 

        #endregion

        /// <summary>
        /// This wraps the base non-generic enumerator and casts with "as", so an item of another
        /// type would be yielded as null.
        /// </summary>
        System.Collections.Generic.IEnumerator<ExportDataPath> System.Collections.Generic.IEnumerable<ExportDataPath>.GetEnumerator()
        {
            System.Collections.IEnumerable enumer = this;
            System.Collections.IEnumerator iterator = enumer.GetEnumerator();
            while (iterator.MoveNext())
            {
                yield return iterator.Current as ExportDataPath;
            }

        }
    }
}
