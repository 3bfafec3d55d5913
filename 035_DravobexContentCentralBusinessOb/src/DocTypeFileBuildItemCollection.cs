/*
 * Ordered collection of file name parts, plus the static routine that turns a doc type's rule into
 * a file name. LoadAll and LoadCustom sort by ItemOrder on the cached query, which Query and
 * GetDynamicQuery share, so parts come back in build order. BuildFileName loads the DocType and
 * then takes one of two paths. It either hands the parts and field values to FilingRuleEvaluator,
 * or falls back to the override or the default name, with invalid characters substituted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Dravobex.NetExt.IO;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("DocTypeFileBuildItemCollection")]
	public class DocTypeFileBuildItemCollection : esDocTypeFileBuildItemCollection, IEnumerable<DocTypeFileBuildItem>
	{
		private DocTypeFileBuildItemQuery query;

        public override bool LoadAll()
        {
            Query.OrderBy(Query.ItemOrder.Ascending);
            return base.LoadAll();
        }

        public bool LoadCustom(Guid DocTypeId)
        {
            Query.Where(Query.DocTypeId.Equal(DocTypeId));
            Query.OrderBy(Query.ItemOrder.Ascending);
            return Query.Load();
        }

        public static string BuildFileName(Guid docTypeId, Dictionary<Guid, string> fieldsAndValues, string defaultFileName, string fileNameOverride)
        {
            string newFileName = "";
            bool setByDefault = false;
            bool setByOverride = false;
            bool fileExtensionAppended = false;
            DocType doctype = new DocType();
            doctype.LoadByPrimaryKey(docTypeId);

            //Build new filename
            if (doctype.FileBuildingEnabled.Value && fileNameOverride == null)
            {
                DocTypeFileBuildItemCollection fileNameBuildItemColl = new DocTypeFileBuildItemCollection();
                fileNameBuildItemColl.LoadCustom(doctype.Id.Value);

                // Each part maps to a kind string: DocumentType to "document-type", Field to
                // "field", anything else to "literal". DateFormat comes from the referenced
                // field's Format, which triggers that field's lazy load for each Field part.
                var filingRuleParts = fileNameBuildItemColl.Cast<DocTypeFileBuildItem>().Select(fbi => new FilingRuleEvaluator.Part
                {
                    Kind = fbi.ItemTypeEnum == DocTypeFileBuildItemType.DocumentType ? "document-type" : fbi.ItemTypeEnum == DocTypeFileBuildItemType.Field ? "field" : "literal",
                    FieldId = fbi.DocTypeFieldId,
                    Text = fbi.ItemText,
                    DateFormat = (fbi.ItemTypeEnum == DocTypeFileBuildItemType.Field) ? fbi.UpToDocTypeFieldByDocTypeFieldId.Format : null,
                }).ToList();

                return FilingRuleEvaluator.BuildFileName(doctype.Name, true, doctype.FolderFileBuilderInvalidChar, filingRuleParts, fieldsAndValues, defaultFileName);
            }

            newFileName = PathUtility.SubstituteInvalidFileNameChars(newFileName, doctype.FolderFileBuilderInvalidChar);

            // Reached when file building is off or an override is given. Example: override
            // "Invoice 42" with default "scan.pdf" gives "Invoice 42.pdf". An override "a.b"
            // becomes "a.pdf", since ChangeExtension replaces an existing extension.
            if (!string.IsNullOrEmpty(fileNameOverride))
            {
                newFileName = PathUtility.SubstituteInvalidFileNameChars(fileNameOverride, doctype.FolderFileBuilderInvalidChar);
                newFileName = Path.ChangeExtension(newFileName, Path.GetExtension(defaultFileName));
            }
            else if (setByOverride == true)
            {
                if (fileExtensionAppended == true && newFileName.Length > 0)
                {
                    newFileName += Path.GetExtension(defaultFileName);
                }
                else
                {
                    newFileName = PathUtility.SubstituteInvalidFileNameChars(defaultFileName, doctype.FolderFileBuilderInvalidChar);
                }

            }
            else if (setByDefault == true && newFileName.Length > 0)
            {
                newFileName += Path.GetExtension(defaultFileName);
            }
            else
            {
                // Without an override, the result is the default name with invalid characters
                // replaced by the doc type's FolderFileBuilderInvalidChar.
                newFileName = PathUtility.SubstituteInvalidFileNameChars(defaultFileName, doctype.FolderFileBuilderInvalidChar);
            }
            // Only the ends of the whole name are trimmed, after the extension is attached, so
            // whitespace just before the extension stays.
            return newFileName.Trim();
        }

		public DocTypeFileBuildItemCollection()
		{
		}

		/// <summary>
		/// Copies each entity reference into a new List; changing the list's membership leaves the
		/// collection unchanged.
		/// </summary>
		public static implicit operator List<DocTypeFileBuildItem>(DocTypeFileBuildItemCollection coll)
		{
			List<DocTypeFileBuildItem> list = new List<DocTypeFileBuildItem>();

            foreach (DocTypeFileBuildItem emp in (IEnumerable<DocTypeFileBuildItem>)coll)
            {
                list.Add(emp);
            }

            return list;
		}

        #region Protected Override Methods
  	  
		protected override IMetadata Meta
		{
		    get { return DocTypeFileBuildItemMetadata.Meta(); }
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new DocTypeFileBuildItemQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new DocTypeFileBuildItem(row);
		}

		protected override esEntity CreateEntity()
		{
			return new DocTypeFileBuildItem();
		}
		#endregion
  	
		#region Query Logic
		
		[System.ComponentModel.Browsable(false)]
		public DocTypeFileBuildItemQuery Query
		{
			get
			{
				if (this.query == null)
				{
			        this.query = new DocTypeFileBuildItemQuery();
					this.InitQuery(this.query);
				}

				return this.query;
			}
		}		
		
		public void QueryReset()
		{
			this.query = null;
		}


		/// <summary>
		/// Adopts the caller's query as the cached one, binds it with InitQuery and loads through
		/// it.
		/// </summary>
		public bool Load(DocTypeFileBuildItemQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
		
		#region IEnumerable<DocTypeFileBuildItem> Members
		IEnumerator<DocTypeFileBuildItem> IEnumerable<DocTypeFileBuildItem>.GetEnumerator()
		{
            // Casts each item of the base enumeration with as, yielding null for any item of
            // another type.
            System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
            System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();

            while (enumerator.MoveNext())
            {
                yield return enumerator.Current as DocTypeFileBuildItem;
            }
        }

		#endregion

        new public DocTypeFileBuildItem AddNew()
        {
            DocTypeFileBuildItem entity = base.AddNewEntity() as DocTypeFileBuildItem;

            return entity;
        }

        public DocTypeFileBuildItem FindByPrimaryKey(Guid id)
        {
            return base.FindByPrimaryKey(id) as DocTypeFileBuildItem;
        }
	}
}
