/*
 * Provides the typed EntitySpaces collection for Document entities and, nested inside it, a
 * checked SQL path for scheduled document-age workflow runs. A WorkflowAgeInvocation combines a
 * WorkflowAgeSqlQuery (table name, FROM/WHERE text and its parameters) with a rule link and
 * trigger, and turns the trigger's current settings into one SQL EXISTS predicate. TryDiscover
 * lists matching document ids in creation order, up to MaximumCandidates. OpenBatch then takes up
 * to 100 of those ids, checks once that the captured definition still matches the database, and
 * lets each id be rechecked on its own. All three kinds of command are built through Command, so
 * they share the query parameters and fresh copies of the definition parameters.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Web;
using GdPicture14;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'DocumentCollection' collection
	/// </summary>
	public partial class DocumentCollection : esDocumentCollection, System.Collections.Generic.IEnumerable<Document>
	{
		override protected esEntity CreateEntity()
		{
			return new Document();
		}

		#region Query Logic
		/// <summary>
		/// Built lazily and passed through InitQuery only on first access; after QueryReset the
		/// next access builds a new one.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public DocumentQuery Query
		{
			get
			{
				if(query == null)
				{
					query = new DocumentQuery();
					InitQuery(query);
				}

				return query;
			}
		}        

		public void QueryReset()
        {
            query = null;
        }

		/// <summary>
		/// Replaces the cached query with the caller's, so later reads of Query return this
		/// instance.
		/// </summary>
		public bool Load(DocumentQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return Query.Load();
		}
		#endregion
				
		#region Array Like Element Access Methods

		/// <summary>
		/// Adds a new entity to the collection.
		/// </summary>
		/// <returns>Document</returns>
		public Document AddNew()
		{			
			Document entity = base.AddNewEntity() as Document;
			
			return entity;
		}
				
		/// <summary>
		/// Finds the loaded entity with the specified primary key.
		/// </summary>
		/// <param name="id">The primary key of the entity to retrieve.</param>
		public Document FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as Document;
		}		
		
		#endregion

		#region IEnumerable<Document> Members

		/// <summary>
		/// Uses the non-generic enumerator and casts with as, so any item that is not a Document
		/// comes out as null rather than throwing.
		/// </summary>
		IEnumerator<Document> IEnumerable<Document>.GetEnumerator()
		{
			System.Collections.IEnumerable me = this;
			System.Collections.IEnumerator iter = me.GetEnumerator();
			while(iter.MoveNext())
				yield return iter.Current as Document;
		}

		#endregion

		/// <summary>
		/// FromWhere is appended straight after a select list and then extended with " AND ", so it
		/// must start with a FROM clause and end inside a WHERE condition.
		/// </summary>
		internal sealed class WorkflowAgeSqlQuery
		{
			internal readonly string Source, FromWhere;
			internal readonly EntitySpaces.Interfaces.esParameters Parameters;
			internal readonly Guid? PredicateFieldId;
			internal readonly bool? PredicateUsesMemoFieldText;
			internal WorkflowAgeSqlQuery(string source, string fromWhere, EntitySpaces.Interfaces.esParameters parameters, Guid? predicateFieldId, bool? predicateUsesMemoFieldText) { Source = source; FromWhere = fromWhere; Parameters = parameters; PredicateFieldId = predicateFieldId; PredicateUsesMemoFieldText = predicateUsesMemoFieldText; }
		}
		public sealed class WorkflowAgeInvocation
		{
			/// <summary>
			/// TryDiscover gives up once this many ids have been read and another row is still
			/// pending.
			/// </summary>
			public const int MaximumCandidates = 100000;
			readonly WorkflowAgeSqlQuery query;
			readonly string definition;
			readonly List<SqlParameter> definitionParameters = new List<SqlParameter>();
			/// <summary>
			/// Throws unless both predicate values were captured, because both are bound as
			/// non-null parameters below.
			/// </summary>
			internal WorkflowAgeInvocation(WorkflowAgeSqlQuery query, WorkflowRuleTrigger link, WorkflowTrigger trigger)
			{ this.query = query; if (query.PredicateFieldId == null || query.PredicateUsesMemoFieldText == null) throw new InvalidOperationException("Document-age invocation requires captured field predicate metadata.");
				WorkflowRule rule = link.UpToWorkflowRuleByWorkflowRuleId;
				// Compares Xml as varbinary so the match is byte-exact; plain string equality in
				// SQL Server follows the collation and ignores trailing spaces. The nested EXISTS
				// also requires the predicate field's MultiLineText flag to be unchanged.
				definition = "EXISTS (SELECT 1 FROM [" + new WorkflowRule().es.Source + "] [wr] INNER JOIN [" + new WorkflowRuleTrigger().es.Source + "] [rl] ON [rl].[WorkflowRuleId]=[wr].[Id] INNER JOIN [" + new WorkflowTrigger().es.Source + "] [wt] ON [wt].[Id]=[rl].[WorkflowTriggerId] WHERE [wr].[Id]=@workflowRuleId AND [wr].[Enabled]=1 AND [rl].[Id]=@invocationLink AND [wt].[IsScheduled]=1 AND [wt].[Id]=@definitionTrigger AND CONVERT(varbinary(max),[wt].[Xml])=CONVERT(varbinary(max),@definitionXml)"
					+ NullableMatch("[wt].[DocTypeId]", "@definitionDocType") + NullableMatch("[wt].[CatalogId]", "@definitionCatalog") + NullableMatch("[wt].[DocTypeFieldId]", "@definitionField") + NullableMatch("[wt].[Type]", "@definitionType") + NullableMatch("[wt].[SubType]", "@definitionSubType") + NullableMatch("[wt].[ProcessInterval]", "@definitionInterval")
					+ NullableMatch("[wt].[ProcessStartDay]", "@definitionStartDay") + NullableMatch("[wt].[ProcessStartHour]", "@definitionStartHour") + NullableMatch("[wt].[ProcessStartMinute]", "@definitionStartMinute") + NullableMatch("[wr].[TriggerBoolean]", "@definitionBoolean") + NullableMatch("[wr].[PrimaryWorkflowRuleTriggerId]", "@definitionPrimary")
					+ " AND EXISTS (SELECT 1 FROM [" + new DocTypeField().es.Source + "] [predicateField] WHERE [predicateField].[Id]=@predicateFieldId AND [predicateField].[MultiLineText]=@predicateUsesMemoFieldText))";
				// Size -1 binds @definitionXml as nvarchar(max), so long trigger XML is not
				// truncated.
				AddDefinition("@invocationLink", SqlDbType.UniqueIdentifier, link.Id.Value); AddDefinition("@definitionTrigger", SqlDbType.UniqueIdentifier, trigger.Id.Value); AddDefinition("@definitionXml", SqlDbType.NVarChar, trigger.Xml, -1);
				AddDefinition("@definitionDocType", SqlDbType.UniqueIdentifier, trigger.DocTypeId); AddDefinition("@definitionCatalog", SqlDbType.UniqueIdentifier, trigger.CatalogId); AddDefinition("@definitionField", SqlDbType.UniqueIdentifier, trigger.DocTypeFieldId);
				AddDefinition("@definitionType", SqlDbType.NVarChar, trigger.Type, 128); AddDefinition("@definitionSubType", SqlDbType.NVarChar, trigger.SubType, 128); AddDefinition("@definitionInterval", SqlDbType.NVarChar, trigger.ProcessInterval, 32);
				AddDefinition("@definitionStartDay", SqlDbType.Int, trigger.ProcessStartDay); AddDefinition("@definitionStartHour", SqlDbType.Int, trigger.ProcessStartHour); AddDefinition("@definitionStartMinute", SqlDbType.Int, trigger.ProcessStartMinute);
				AddDefinition("@definitionBoolean", SqlDbType.NVarChar, rule.TriggerBoolean, 3); AddDefinition("@definitionPrimary", SqlDbType.UniqueIdentifier, rule.PrimaryWorkflowRuleTriggerId);
				AddDefinition("@predicateFieldId", SqlDbType.UniqueIdentifier, query.PredicateFieldId.Value); AddDefinition("@predicateUsesMemoFieldText", SqlDbType.Bit, query.PredicateUsesMemoFieldText.Value); }
			/// <summary>
			/// A plain "=" is unknown when both sides are NULL. This form is true when the values
			/// are equal or both are NULL, so a trigger with no CatalogId still matches a captured
			/// null.
			/// </summary>
			static string NullableMatch(string column, string parameter) { return " AND (" + column + "=" + parameter + " OR (" + column + " IS NULL AND " + parameter + " IS NULL))"; }
			/// <summary>
			/// A null value becomes DBNull.Value so that NullableMatch sees SQL NULL. Size 0 leaves
			/// the size to the provider.
			/// </summary>
			void AddDefinition(string name, SqlDbType type, object value, int size = 0) { definitionParameters.Add(new SqlParameter(name, type) { Value = value ?? DBNull.Value, Size = size }); }
			private SqlCommand Command(SqlConnection connection, string sql)
			{ var command = connection.CreateCommand(); command.CommandText = sql; command.CommandTimeout = EntitySpaces.Interfaces.esConfigSettings.DefaultConnection.CommandTimeout ?? 180;
			  // Normalizes names to exactly one leading "@", so both "x" and "@x" become "@x".
			  foreach (EntitySpaces.Interfaces.esParameter parameter in query.Parameters) command.Parameters.Add(new SqlParameter("@" + parameter.Name.TrimStart('@'), parameter.Value ?? DBNull.Value));
			  // Adds clones because a SqlParameter can belong to only one SqlParameterCollection
			  // at a time, and the same definition list is reused across commands.
			  foreach (SqlParameter parameter in definitionParameters) command.Parameters.Add((SqlParameter)((System.ICloneable)parameter).Clone()); return command; }
			/// <summary>
			/// Ordering by CreatedUtc with Id as a tie-break gives a stable order. When a 100001st
			/// row is read, the command is cancelled before the reader is closed so the remaining
			/// rows are not drained, and the method returns false with null. Exactly 100000 rows
			/// still returns true.
			/// </summary>
			public bool TryDiscover(out List<Guid> candidates)
			{ candidates = new List<Guid>(); using (var connection = new SqlConnection(EntitySpaces.Interfaces.esConfigSettings.DefaultConnection.ConnectionString)) using (var command = Command(connection, "SELECT [" + query.Source + "].[Id]" + query.FromWhere + " AND " + definition + " ORDER BY [" + query.Source + "].[CreatedUtc],[" + query.Source + "].[Id]")) { connection.Open(); using (var reader = command.ExecuteReader()) while (reader.Read()) { if (candidates.Count == MaximumCandidates) { command.Cancel(); candidates = null; return false; } candidates.Add(reader.GetGuid(0)); } } return true; }
			public WorkflowAgeBatch OpenBatch(IList<Guid> candidates) { return new WorkflowAgeBatch(this, candidates); }
			public sealed class WorkflowAgeBatch : IDisposable
			{
				readonly SqlConnection connection; SqlCommand fresh; readonly HashSet<Guid> membership = new HashSet<Guid>();
				public bool DefinitionCurrent { get; private set; }
				/// <summary>
				/// The size check runs before any connection is opened, so 0 or 101 ids fail
				/// without touching the database.
				/// </summary>
				internal WorkflowAgeBatch(WorkflowAgeInvocation owner, IList<Guid> candidates)
				{ if (candidates == null || candidates.Count == 0 || candidates.Count > 100) throw new ArgumentException("A workflow candidate batch must contain between 1 and 100 entries.", "candidates");
				  connection = new SqlConnection(EntitySpaces.Interfaces.esConfigSettings.DefaultConnection.ConnectionString);
				  // If the definition no longer matches, the constructor returns early with fresh
				  // left null and no members added. Any failure disposes the connection before
				  // rethrowing, because the caller never receives an object it could dispose.
				  try { connection.Open(); using (var current = owner.Command(connection, "SELECT CASE WHEN " + owner.definition + " THEN 1 ELSE 0 END")) DefinitionCurrent = Convert.ToInt32(current.ExecuteScalar()) == 1; if (!DefinitionCurrent) return; foreach (Guid candidate in candidates) membership.Add(candidate); fresh = owner.Command(connection, "SELECT CASE WHEN EXISTS (SELECT 1" + owner.query.FromWhere + " AND " + owner.definition + " AND [" + owner.query.Source + "].[Id]=@currentDocument) THEN 1 ELSE 0 END"); fresh.Parameters.Add("@currentDocument", SqlDbType.UniqueIdentifier); } catch { Dispose(); throw; } }
				/// <summary>
				/// False for every id when the definition check failed, and for any id outside this
				/// batch.
				/// </summary>
				public bool PassedPreflight(Guid id) { return DefinitionCurrent && membership.Contains(id); }
				public bool IsCurrentlyEligible(Guid id) { if (!PassedPreflight(id)) return false; fresh.Parameters["@currentDocument"].Value = id; return Convert.ToInt32(fresh.ExecuteScalar()) == 1; }
				public void Dispose() { if (fresh != null) { fresh.Dispose(); fresh = null; } connection.Dispose(); }
			}
		}
	}
}
