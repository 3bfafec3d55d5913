using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Xml.Serialization;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	/// <summary>
	/// Encapsulates the 'DocTypeFieldSpentNumericValue' table
	/// </summary>
	
	public class DocTypeFieldSpentNumericValue : esDocTypeFieldSpentNumericValue
	{
		private DocTypeFieldSpentNumericValueQuery query;

        /// <summary>
        /// Adds one to the highest number spent for the especified 
        /// <see cref="DocTypeField"/>. If no number has been spent 
        /// then the <see cref="DocTypeField.StartValue"/> will be 
        /// used as the reference
        /// </summary>
        /// <param name="docTypeFieldId">A <see cref="DocTypeField.Id"/></param>
        /// <returns>One value spent plus the highest one</returns>
        public static long IncrementByDocTypeField(Guid docTypeFieldId)
        {
            // Zero is only a placeholder; the method returns whatever the query yields inside the
            // scope, and if the scalar comes back as DBNull the cast throws before any value is
            // recorded.
            long actual = 0;

            // RequiresNew runs the lookup, the insert and the CurrentValue update in their own
            // transaction, so they commit or roll back together, separate from any transaction the
            // caller already has open.
            using (DatabaseTransactionScope t = new DatabaseTransactionScope(esTransactionScopeOption.RequiresNew))
            {
                DocTypeField f = new DocTypeField();
                DocTypeFieldSpentNumericValue v = new DocTypeFieldSpentNumericValue();
                DocTypeFieldCurrentNumericValue c = new DocTypeFieldCurrentNumericValue();

                // build the query to get the least value that has not been spent and
                // is greater than the CurrentValue 

                System.Text.StringBuilder queryBuilder = new System.Text.StringBuilder();

                // ISNULL falls back to the StartValue subquery when no spent value qualifies. For
                // example, with nothing spent and StartValue 100, the result is 100, not 101.
                queryBuilder.AppendFormat("SELECT ISNULL(1 + MIN([t1].[{0}])", "SpentValue");
                queryBuilder.AppendFormat(" , (SELECT [{0}] FROM [{1}] WHERE [{1}].[{2}] = @docTypeFieldId))", "StartValue", f.es.Source, "Id");
                // UPDLOCK holds the scanned spent rows until the scope ends, so two concurrent
                // callers for the same field block each other instead of both picking the same
                // gap.
                queryBuilder.AppendFormat(" FROM [{0}] AS [t1] WITH (UPDLOCK)", v.es.Source);
                queryBuilder.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{0}].[{2}]", c.es.Source, "DocTypeFieldId", "DocTypeFieldId");
                // A spent value qualifies only if the number right after it is unused. For
                // example, with 5, 6 and 8 spent, 6 and 8 qualify, and MIN + 1 gives 7, the lowest
                // gap.
                queryBuilder.AppendFormat(" WHERE NOT EXISTS (SELECT [t2].[{0}] FROM [{1}] AS [t2] WHERE [t2].[{0}] = (1 + [t1].[{0}]) AND [t2].[{2}] = @docTypeFieldId)", "SpentValue", v.es.Source, "DocTypeFieldId");
                queryBuilder.AppendFormat("  AND [t1].[{0}] = @docTypeFieldId", "DocTypeFieldId");
                // Candidates must also exceed CurrentValue. With 5, 6 and 8 spent and CurrentValue
                // 7, only 8 qualifies, so the result is 9 and the gap at 7 is not reused.
                queryBuilder.AppendFormat("  AND (1 + [t1].[{0}]) > [{1}].[{2}]", "SpentValue", c.es.Source, "CurrentValue");
                
                esParameters p = new esParameters();

                p.Add("docTypeFieldId", docTypeFieldId);

                // The SQL is assembled from fixed column names and entity sources; the field id is
                // the only input, and it is passed as a parameter.
                actual = (long)v.ExecuteScalar(EntitySpaces.Interfaces.esQueryType.Text, queryBuilder.ToString(), p);

                // save the result so it can't be repeated again in the future
                DocTypeFieldSpentNumericValue.AddValue(docTypeFieldId, actual);

                // check if we need to update the CurrentValue 
                if (c.LoadByPrimaryKey(docTypeFieldId))
                {
                    // CurrentValue is only updated when a row already exists for this field; none
                    // is created here.
                    c.CurrentValue = actual;
                    c.Save();
                }

                // Without Complete the scope rolls back, and both the spent row and the
                // CurrentValue change are lost.
                t.Complete();
            }

            // return the calculated actual 
            return actual;
        }
        /// <summary>
        /// Adds a new DocTypeFieldSpentNumericValue value
        /// </summary>
        /// <param name="docTypeFieldId">The DocTypeField.Id whitch</param>
        /// <param name="newValue">The value to be added to the spents</param>
        public static void AddValue(Guid docTypeFieldId, long newValue)
        {
            // If no DocTypeField row has this id, nothing is recorded and no error is raised.
            DocTypeField field = new DocTypeField();

            // load the field and cache the value if it
            // does not exists
            if (field.LoadByPrimaryKey(docTypeFieldId))
            {
                // Fields that come from a global field record their numbers under the global
                // field's id, so every document type using it shares one sequence.
                // GlobalDocTypeFieldId.Value throws if the flag is set but the id is null.
                if (field.FromGlobalField)
                {
                    docTypeFieldId = field.GlobalDocTypeFieldId.Value;
                }

                // Passing false keeps CurrentValue in the duplicate check, so a value that is
                // already spent is never inserted twice.
                if (!DocTypeFieldSpentNumericValue.ValueExistsForDocTypeField(docTypeFieldId, newValue, false))
                {
                    DocTypeFieldSpentNumericValue spent = new DocTypeFieldSpentNumericValue();

                    spent.AddNew();
                    spent.DocTypeFieldId = docTypeFieldId;
                    spent.SpentValue = newValue;
                    spent.Save();
                }
            }
        }
        /// <summary>
        /// Determines if a value exists associated with a <see cref="DocTypeField"/>
        /// </summary>
        /// <param name="docTypeFieldId">A <see cref="DocTypeField.Id"/></param>
        /// <param name="value">The value we are looking for</param>
        /// <param name="excludeCurrentValue">If true, the <see cref="DocTypeFieldCurrentNumericValue.CurrentValue"/> will not be included in the checking proccess</param>
        /// <returns>True, if the value is found, false if it is not</returns>
        public static bool ValueExistsForDocTypeField(Guid docTypeFieldId, long value, bool excludeCurrentValue)
        {
            DocTypeFieldSpentNumericValueQuery v = new DocTypeFieldSpentNumericValueQuery("q");

            v.Where(v.And(v.DocTypeFieldId.Equal(docTypeFieldId), v.SpentValue.Equal(value)));

            // When set, the join drops matches for fields whose CurrentValue equals the value, so
            // the number currently in use does not count as taken.
            if (excludeCurrentValue)
            {
                DocTypeFieldCurrentNumericValueQuery c = new DocTypeFieldCurrentNumericValueQuery("cq");

                v.InnerJoin(c).On(v.DocTypeFieldId == c.DocTypeFieldId);
                v.Where(c.CurrentValue.NotEqual(value));
            }

            // CountAll turns the query into a COUNT(*), so ExecuteScalar returns the number of
            // matching rows instead of entity data.
            v.es.CountAll = true;

            int count = (int)v.ExecuteScalar();

            if (count > 0)
                return true;

            return false;
        }
		/// <summary>
		/// Maps to DocTypeField.Id by FK_DocTypeFieldSpentNumericValue_DocTypeField
		/// </summary>
		[XmlIgnore]
		public DocTypeField UpToDocTypeFieldByDocTypeFieldId
		{
			get
			{
				// Loaded lazily on first access and then cached; the cache is not refreshed if
				// DocTypeFieldId changes later by any route other than this setter.
				if(_UpToDocTypeFieldByDocTypeFieldId == null && DocTypeFieldId != null)
				{
					_UpToDocTypeFieldByDocTypeFieldId = new DocTypeField();
					// The related entity uses the same named connection, so it reads from the same
					// database as this row.
					_UpToDocTypeFieldByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// Registering it as a pre-save entity lets ApplyPreSaveKeys copy its Id into
					// DocTypeFieldId at save time.
					this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId", _UpToDocTypeFieldByDocTypeFieldId);
					_UpToDocTypeFieldByDocTypeFieldId.Query.Where(_UpToDocTypeFieldByDocTypeFieldId.Query.Id == this.DocTypeFieldId);
					_UpToDocTypeFieldByDocTypeFieldId.Query.Load();
				}

				return _UpToDocTypeFieldByDocTypeFieldId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeFieldByDocTypeFieldId");
				

				// Compared before assignment so PropertyChanged fires only when a different
				// instance is set.
				bool changed = _UpToDocTypeFieldByDocTypeFieldId != value;

				if(value == null)
				{
				
					// Assigning null clears the foreign key as well as the cached entity.
					this.DocTypeFieldId = null;
				
					_UpToDocTypeFieldByDocTypeFieldId = null;
				}
				else
				{

					this.DocTypeFieldId = value.Id;
				
					_UpToDocTypeFieldByDocTypeFieldId = value;
					this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId", _UpToDocTypeFieldByDocTypeFieldId);
				}


				if(changed)
				{
					this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
				}
			}
		}

		protected override System.Collections.Generic.List<esPropertyDescriptor> GetHierarchicalProperties()
		{

			System.Collections.Generic.List<esPropertyDescriptor> props = new System.Collections.Generic.List<esPropertyDescriptor>();
			return props;
		}

		protected override void ApplyPreSaveKeys()
		{

			// Deleted rows keep their key; otherwise the related entity's Id, which may have been
			// assigned only on its own save, overwrites DocTypeFieldId.
			if(!this.es.IsDeleted && _UpToDocTypeFieldByDocTypeFieldId != null)
			{
				this.DocTypeFieldId = _UpToDocTypeFieldByDocTypeFieldId.Id;
			}
		}

		protected override void ApplyPostSaveKeys()
		{
		}
		
		protected override void ApplyPostOneSaveKeys()
		{
		}


		#region Housekeeping
		
		public DocTypeFieldSpentNumericValue()
		{
		}

		public DocTypeFieldSpentNumericValue(System.Data.DataRow row) : base(row)
		{
		}

		protected override IMetadata Meta
		{
			get { return DocTypeFieldSpentNumericValueMetadata.Meta(); }
		}

		protected override esDocTypeFieldSpentNumericValueQuery GetDynamicQuery()
		{
			// Created once and reused, so conditions added through Query build up across calls
			// until QueryReset.
			if(this.query == null)
			{
				this.query = new DocTypeFieldSpentNumericValueQuery();
				this.InitQuery(this.query);
			}

			return this.query;
		}

		[Browsable(false)] // this is for the IDE only
		public DocTypeFieldSpentNumericValueQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new DocTypeFieldSpentNumericValueQuery();
					InitQuery(this.query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}


		public bool Load(DocTypeFieldSpentNumericValueQuery query)
		{
			// Replaces any earlier query; conditions set before this call are discarded.
			this.query = query;

			this.InitQuery(this.query);
			
			return this.Query.Load();
		}

		#endregion
				
		
	}
}
