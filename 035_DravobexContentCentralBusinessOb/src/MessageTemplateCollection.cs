/*
 * Builds and runs the database queries that fill a collection of message templates, either as SQL
 * text it assembles itself or through the typed MessageTemplateQuery. LoadCustom joins the
 * template table to the doc type and catalog tables and adds one condition for each requested
 * filter. GenerateWhereConjunction places AND between those conditions. LoadCustom then binds only
 * the parameters whose placeholders it wrote and hands the text to Load.
 * LoadEnabledForApprovalProcess instead composes its conditions on the Query object. Query,
 * GetDynamicQuery, Load(query) and QueryReset all read or write the single query field, so the
 * query built through one is the one the others run.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("MessageTemplateCollection")]
	public class MessageTemplateCollection : esMessageTemplateCollection, IEnumerable<MessageTemplate>
	{
		public bool LoadCustom(System.Nullable<System.Guid> catalogId, System.Nullable<System.Guid> docTypeId, bool onlyEnabled,
			bool onlyUser, bool onlyWorkflow, bool onlySignature, bool onlyWorkflowAndSignature, bool loadAll, bool loadForGlobal, bool loadForDocType,
			System.Nullable<MessageTemplate.MessageType> messageType, string textFilter = null, bool hidePreBuilt = false)
		{
			// These instances exist only so their es.Source can supply the table names for the
			// joins and the ORDER BY.
			Catalog cat = new Catalog();
			DocType doc = new DocType();
			System.Text.StringBuilder sql = new System.Text.StringBuilder();
			sql.AppendFormat("SELECT [{0}].* FROM [{0}]", this.es.Source);
			sql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", doc.es.Source, this.es.Source, MessageTemplateMetadata.ColumnNames.DocTypeId, DocTypeMetadata.ColumnNames.Id);
			sql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", cat.es.Source, doc.es.Source, DocTypeMetadata.ColumnNames.CatalogId, CatalogMetadata.ColumnNames.Id);
			// The WHERE keyword is written only when loadAll is false, a text filter is given, or
			// hidePreBuilt is set. The condition blocks below append their text without looking at
			// this test.
			if ((!loadAll || !string.IsNullOrEmpty(textFilter)) || hidePreBuilt)
			{
				sql.Append(" WHERE ");
			}
			// Shared by every GenerateWhereConjunction call below. The first condition gets no
			// prefix and sets this to true; each later condition is prefixed with AND.
			bool alreadyWhere = false;
			if (onlyEnabled)
			{
				sql.Append(this.GenerateWhereConjunction(ref alreadyWhere));
				sql.AppendFormat("[{0}].[{1}] = 1", this.es.Source, MessageTemplateMetadata.ColumnNames.Enabled);
			}
			if (catalogId.HasValue)
			{
				sql.Append(this.GenerateWhereConjunction(ref alreadyWhere));
				sql.AppendFormat("[{0}].[{1}] = @catalogId", cat.es.Source, CatalogMetadata.ColumnNames.Id);
			}
			if (docTypeId.HasValue)
			{
				sql.Append(this.GenerateWhereConjunction(ref alreadyWhere));
				// With loadForDocType the test also keeps Global-scope templates, giving
				// (DocTypeId = @docTypeId OR Scope = 'Global'). The parentheses stop the OR from
				// mixing with the surrounding AND chain.
				sql.AppendFormat("([{0}].[{1}] = @docTypeId", this.es.Source, MessageTemplateMetadata.ColumnNames.DocTypeId);
				if (loadForDocType)
				{
					sql.AppendFormat(" OR [{0}].[{1}] = '{2}'", this.es.Source, MessageTemplateMetadata.ColumnNames.Scope, MessageTemplate.ScopeType.Global.ToString());
				}
				sql.Append(")");
			}
			if (loadForGlobal)
			{
				sql.Append(this.GenerateWhereConjunction(ref alreadyWhere));
				// Scope and visibility are compared against the enum member's name written as a
				// quoted string literal, not against a number.
				sql.AppendFormat("[{0}].[{1}] = '{2}'", this.es.Source, MessageTemplateMetadata.ColumnNames.Scope, MessageTemplate.ScopeType.Global.ToString());
			}
			if (messageType.HasValue)
			{
				sql.Append(this.GenerateWhereConjunction(ref alreadyWhere));
				sql.AppendFormat("[{0}].[{1}] = @messageType", this.es.Source, MessageTemplateMetadata.ColumnNames.Type);
			}
			if (onlyUser)
			{
				sql.Append(this.GenerateWhereConjunction(ref alreadyWhere));
				// UserAndWorkflow counts as both user and workflow visibility, so it is accepted
				// here and by the onlyWorkflow and onlyWorkflowAndSignature filters.
				sql.AppendFormat("([{0}].[{1}] = '{2}' OR [{0}].[{1}] = '{3}')",
					this.es.Source,
					MessageTemplateMetadata.ColumnNames.Visibility,
					MessageTemplate.VisibilityType.User.ToString(),
					MessageTemplate.VisibilityType.UserAndWorkflow.ToString());
			}
			if (onlyWorkflow)
			{
				sql.Append(this.GenerateWhereConjunction(ref alreadyWhere));
				sql.AppendFormat("([{0}].[{1}] = '{2}' OR [{0}].[{1}] = '{3}')",
					this.es.Source, MessageTemplateMetadata.ColumnNames.Visibility,
					MessageTemplate.VisibilityType.Workflow.ToString(),
					MessageTemplate.VisibilityType.UserAndWorkflow.ToString());
			}
			if (onlySignature)
			{
				sql.Append(this.GenerateWhereConjunction(ref alreadyWhere));
				sql.AppendFormat("[{0}].[{1}] = '{2}'", this.es.Source, MessageTemplateMetadata.ColumnNames.Visibility, MessageTemplate.VisibilityType.Signature.ToString());
			}
			if (onlyWorkflowAndSignature)
			{
				sql.Append(this.GenerateWhereConjunction(ref alreadyWhere));
				sql.AppendFormat("([{0}].[{1}] = '{2}' OR [{0}].[{1}] = '{3}' OR [{0}].[{1}] = '{4}')",
					this.es.Source, MessageTemplateMetadata.ColumnNames.Visibility,
					MessageTemplate.VisibilityType.Workflow.ToString(),
					MessageTemplate.VisibilityType.UserAndWorkflow.ToString(),
					MessageTemplate.VisibilityType.Signature.ToString());
			}
			if (!string.IsNullOrEmpty(textFilter))
			{
				sql.Append(this.GenerateWhereConjunction(ref alreadyWhere));
				// The one @textFilter parameter is matched against six text columns. A template
				// passes if any of them matches.
				sql.AppendFormat("([{0}].[{1}] LIKE @textFilter OR [{0}].[{2}] LIKE @textFilter OR [{0}].[{3}] LIKE @textFilter OR [{0}].[{4}] LIKE @textFilter OR [{0}].[{5}] LIKE @textFilter OR [{0}].[{6}] LIKE @textFilter)",
					this.es.Source, MessageTemplateMetadata.ColumnNames.Name, MessageTemplateMetadata.ColumnNames.Description,
					MessageTemplateMetadata.ColumnNames.RecipientList, MessageTemplateMetadata.ColumnNames.CopyRecipientList,
					MessageTemplateMetadata.ColumnNames.Subject, MessageTemplateMetadata.ColumnNames.Body);
			}
			if (hidePreBuilt)
			{
				sql.Append(this.GenerateWhereConjunction(ref alreadyWhere));
				// Leaves out templates whose DisableUIEdit is set.
				sql.AppendFormat("[{0}].[{1}] = 0", this.es.Source, MessageTemplateMetadata.ColumnNames.DisableUIEdit);
			}
			// Sorts by catalog name, then doc type name, then template type, name and description.
			// Rows with no doc type have nulls in the first two keys.
			sql.AppendFormat(" ORDER BY [{0}].[{1}], [{2}].[{3}], [{4}].[{5}], [{4}].[{6}], [{4}].[{7}]",
				cat.es.Source, CatalogMetadata.ColumnNames.Name,
				doc.es.Source, DocTypeMetadata.ColumnNames.Name,
				this.es.Source, MessageTemplateMetadata.ColumnNames.Type, MessageTemplateMetadata.ColumnNames.Name, MessageTemplateMetadata.ColumnNames.Description);
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			// Each parameter is added under the same test that wrote its placeholder, which keeps
			// the SQL text and the parameter list in step.
			if (catalogId.HasValue)
			{
				parms.Add("catalogId", catalogId);
			}
			if (docTypeId.HasValue)
			{
				parms.Add("docTypeId", docTypeId);
			}
			if (messageType.HasValue)
			{
				// Passed as the enum member's name so it compares as text with the Type column.
				parms.Add("messageType", messageType.Value.ToString());
			}
			if (!string.IsNullOrEmpty(textFilter))
			{
				// Wrapped in % wildcards so LIKE matches anywhere inside a column; for example,
				// invoice becomes %invoice%. Any % or _ inside the filter keeps its wildcard
				// meaning.
				textFilter = "%" + textFilter + "%";
				parms.Add("textFilter", textFilter);
			}
			return this.Load(EntitySpaces.Interfaces.esQueryType.Text, sql.ToString(), parms);
		}

		/// <summary>
		/// Loads enabled templates that are editable in the UI and have ApprovalProcess visibility,
		/// ordered by name. With a docTypeId it keeps templates for that doc type plus those with
		/// no doc type; without one it keeps only those with no doc type.
		/// </summary>
		public bool LoadEnabledForApprovalProcess(System.Nullable<System.Guid> docTypeId)
		{
			MessageTemplateQuery qry = this.Query;
			qry.es.DefaultConjunction = EntitySpaces.Interfaces.esConjunction.And;

			// With the default conjunction set to And, these three conditions must all hold.
			qry.Where(qry.Enabled == true, qry.DisableUIEdit == false, qry.Visibility.Equal(MessageTemplate.VisibilityType.ApprovalProcess));
			if (docTypeId.HasValue)
			{
				qry.es.DefaultConjunction = EntitySpaces.Interfaces.esConjunction.And;
				// The conjunction is switched to Or only between the open and close parenthesis
				// items. The result is AND (DocTypeId IS NULL OR DocTypeId = id).
				qry.Where(new EntitySpaces.Interfaces.esWhereItem(EntitySpaces.Interfaces.esParenthesis.Open));
				qry.es.DefaultConjunction = EntitySpaces.Interfaces.esConjunction.Or;
				qry.Where(qry.DocTypeId.IsNull());
				qry.Where(qry.DocTypeId.Equal(docTypeId.Value));
				qry.Where(new EntitySpaces.Interfaces.esWhereItem(EntitySpaces.Interfaces.esParenthesis.Close));
			}
			else
			{
				qry.es.DefaultConjunction = EntitySpaces.Interfaces.esConjunction.And;
				qry.Where(qry.DocTypeId.IsNull());
			}
			qry.OrderBy(qry.Name.Ascending);
			return this.Load(qry);
		}

		/// <summary>
		/// Returns the separator for the next condition in LoadCustom's WHERE clause. From a false
		/// flag, three calls give "", then " AND ", then " AND ", and the first call sets the flag.
		/// </summary>
		public string GenerateWhereConjunction(ref bool startedWhereClause)
		{
			if (startedWhereClause)
			{
				return " AND ";
			}
			else
			{
				startedWhereClause = true;
				return "";
			}
		}

		public MessageTemplateCollection()
		{
		}

		/// <summary>
		/// Converts the collection to a list of  objects.
		/// </summary>
		public static implicit operator List< MessageTemplate>(MessageTemplateCollection coll)
		{
			// Copies the current items into a new list, so later additions to or removals from the
			// collection do not change the list.
			List<MessageTemplate> list = new List<MessageTemplate>();

			foreach (MessageTemplate emp in (IEnumerable<MessageTemplate>)coll)
			{
				list.Add(emp);
			}

			return list;
		}

		#region IEnumerable<MessageTemplate>
		/// <summary>
		/// Wraps the non-generic enumerator. Each item is cast with as, so anything that is not a
		/// MessageTemplate comes out as null instead of throwing.
		/// </summary>
		IEnumerator<MessageTemplate> IEnumerable<MessageTemplate>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();

			while (enumerator.MoveNext())
			{
				yield return enumerator.Current as MessageTemplate;
			}
		}
		#endregion

		#region Esoteric
		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return MessageTemplateMetadata.Meta();
			}
		}

		/// <summary>
		/// Creates and initializes the query on first use and caches it in the same field that
		/// Query uses, so both return the same object.
		/// </summary>
		override protected EntitySpaces.Interfaces.esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new MessageTemplateQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		override protected EntitySpaces.Core.esEntity CreateEntityForCollection(DataRow row)
		{
			return new MessageTemplate(row);
		}

		override protected EntitySpaces.Core.esEntity CreateEntity()
		{
			return new MessageTemplate();
		}
		#endregion



		#region Query Logic
		/// <summary>
		/// Created and initialized on first access, then reused. Conditions added through it stay
		/// on it until QueryReset or Load replaces it.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public MessageTemplateQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new MessageTemplateQuery();
					this.InitQuery(query);
				}
				return this.query;
			}
		}

		/// <summary>
		/// Drops the cached query, so the next access to Query builds and initializes a fresh one.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}


		/// <summary>
		/// Replaces the cached query with the given one and initializes it for this collection
		/// before running it. Afterwards Query returns this same object.
		/// </summary>
		public bool Load(MessageTemplateQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		#endregion

		public MessageTemplate AddNew()
		{
			// The base result is cast with as, so it comes back typed as MessageTemplate.
			MessageTemplate entity = base.AddNewEntity() as MessageTemplate;
			return entity;
		}

		public MessageTemplate FindByPrimaryKey(System.Guid id)
		{
			// The Guid is boxed for the base lookup, and the result is cast with as, so a
			// non-MessageTemplate result comes back null.
			object key = id;
			return base.FindByPrimaryKey(key) as MessageTemplate;
		}

		/// <summary>
		/// Backing field shared by Query, GetDynamicQuery, Load and QueryReset.
		/// </summary>
		private MessageTemplateQuery query;
	}
}
