/*
 * Reads and replaces, with direct SQL, the whole set of limiting field values stored for one user,
 * alongside the usual typed collection members. LoadValuesByUser fetches the values with a timeout
 * and a cancellation token. SetFieldValuesByUser locks the user row, deletes every existing value
 * for that user and inserts the new ones in batches, all in one transaction; DeleteAllByUser calls
 * it with an empty list. The remaining members load entities through a cached query and expose
 * them as a generic sequence or a List copy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'UserDocTypePermissionLimitingFieldValueCollection' table
	/// </summary>

	[Serializable]	
	[XmlType("UserDocTypePermissionLimitingFieldValueCollection")]
	public class UserDocTypePermissionLimitingFieldValueCollection : esUserDocTypePermissionLimitingFieldValueCollection, IEnumerable<UserDocTypePermissionLimitingFieldValue>
	{
	    private UserDocTypePermissionLimitingFieldValueQuery query;

		internal const int InsertBatchSize = 500;

		/// <summary>
		/// No ORDER BY is given, so values come back in whatever order the database returns them. A
		/// NULL FieldValue is returned as an empty string, so the two cannot be told apart. A user
		/// with no rows gets an empty list.
		/// </summary>
		internal static IEnumerable<string> LoadValuesByUser(Guid userId, int timeoutSeconds, System.Threading.CancellationToken cancellationToken)
		{
			var parameters = new EntitySpaces.Interfaces.esParameters();
			parameters.Add("UserId", userId);
			var table = BoundedSqlQuery.Load(
				"SELECT FieldValue FROM dbo.UserDocTypePermissionLimitingFieldValue WHERE UserId=@UserId",
				parameters, timeoutSeconds, cancellationToken);
			var result = new List<string>(table.Rows.Count);
			foreach (System.Data.DataRow row in table.Rows)
				result.Add(row.IsNull("FieldValue") ? string.Empty : (string)row["FieldValue"]);
			return result;
		}

		/// <summary>
		/// Replacing with an empty list runs only the lock and the delete, so the user ends with no
		/// values.
		/// </summary>
		public static void DeleteAllByUser(Guid userId)
		{
			SetFieldValuesByUser(userId, new List<string>());
		}

		/// <summary>
		/// Replaces rather than merges: after success the user's rows are exactly the given values,
		/// duplicates and empty strings included, and each row gets a new Id from NEWID().
		/// </summary>
		public static void SetFieldValuesByUser(Guid userId, List<string> fieldValues)
		{
			// Guid.Empty and a null list are rejected before any database work.
			if (userId == Guid.Empty)
				throw new ArgumentException("A user is required.", "userId");
			if (fieldValues == null)
				throw new ArgumentNullException("fieldValues");
			// Every value is checked for null and copied first, so a null anywhere in the list
			// throws before anything is deleted.
			var values = new List<string>(fieldValues.Count);
			foreach (var fieldValue in fieldValues)
			{
				if (fieldValue == null)
					throw new ArgumentException("Permission values cannot be null.", "fieldValues");
				values.Add(fieldValue);
			}
			// UPDLOCK with HOLDLOCK keeps the user row locked until the transaction ends. Two
			// replacements for the same user therefore run one after the other instead of
			// interleaving their deletes and inserts. The lock and the delete run together in the
			// first ExecuteNonQuery.
			using (var transactionScope = new DatabaseTransactionScope())
			using (var command = new System.Data.SqlClient.SqlCommand(@"
                SELECT Id FROM dbo.[User] WITH(UPDLOCK,HOLDLOCK) WHERE Id=@UserId;
                DELETE dbo.UserDocTypePermissionLimitingFieldValue WHERE UserId=@UserId;"))
			{
				command.Parameters.Add("@UserId", System.Data.SqlDbType.UniqueIdentifier).Value = userId;
				// Joins the command to the ambient esTransactionScope on the default connection,
				// so the delete and all insert batches take part in the same transaction.
				EntitySpaces.Interfaces.esTransactionScope.Enlist(command, EntitySpaces.Interfaces.esConfigSettings.DefaultConnection.ConnectionString,
					() => new System.Data.SqlClient.SqlConnection());
				try
				{
					command.ExecuteNonQuery();
					// Example: 1,203 values give batches at offsets 0, 500 and 1000, with counts
					// 500, 500 and 203. With no values the loop does not run.
					for (int offset = 0; offset < values.Count; offset += InsertBatchSize)
					{
						int count = Math.Min(InsertBatchSize, values.Count - offset);
						// The capacity is only an estimate: room for the prefix plus about 24
						// characters per row.
						var sql = new System.Text.StringBuilder("INSERT dbo.UserDocTypePermissionLimitingFieldValue(Id,UserId,FieldValue) VALUES", 64 + (count * 24));
						// The previous statement's parameters are cleared, so @UserId has to be
						// added again for each batch.
						command.Parameters.Clear();
						command.Parameters.Add("@UserId", System.Data.SqlDbType.UniqueIdentifier).Value = userId;
						for (int i = 0; i < count; i++)
						{
							// For a count of 3 this builds
							// VALUES(NEWID(),@UserId,@v0),(NEWID(),@UserId,@v1),(NEWID(),@UserId,@v2);
							// where @vN is bound to values[offset+N] as nvarchar(max).
							sql.Append(i == 0 ? "(NEWID(),@UserId,@v" : ",(NEWID(),@UserId,@v").Append(i).Append(')');
							command.Parameters.Add("@v" + i, System.Data.SqlDbType.NVarChar, -1).Value = values[offset + i];
						}
						command.CommandText = sql.Append(';').ToString();
						command.ExecuteNonQuery();
					}
					// Reached only after the last batch succeeds; an exception in any statement
					// skips this call.
					transactionScope.Complete();
				}
				finally
				{
					// In finally, so the command is detached from the transaction scope whether
					// the work succeeded or threw.
					EntitySpaces.Interfaces.esTransactionScope.DeEnlist(command);
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UserDocTypePermissionLimitingFieldValueCollection"/> class.
		/// </summary>
		public UserDocTypePermissionLimitingFieldValueCollection()
		{
		}	
	
	
		/// <summary>		
		/// Casts <see cref="UserDocTypePermissionLimitingFieldValueCollection"/> collection object to a <see cref="System.Collections.Generic.List{UserDocTypePermissionLimitingFieldValue}"/> instance.
		/// </summary>
		/// <param name="coll"><see cref="UserDocTypePermissionLimitingFieldValueCollection"/> collection to cast.</param>
		/// <returns><see cref="System.Collections.Generic.List{UserDocTypePermissionLimitingFieldValue}"/></returns>
	    public static implicit operator List<UserDocTypePermissionLimitingFieldValue>(UserDocTypePermissionLimitingFieldValueCollection coll)
		{
			// Copies the member references into a new list in enumeration order; the entities
			// themselves are shared.
			List<UserDocTypePermissionLimitingFieldValue> list = new List<UserDocTypePermissionLimitingFieldValue>();
			
			foreach (UserDocTypePermissionLimitingFieldValue rec in coll)
			{
				list.Add(rec);	
			}
			
			return list;
		}

        /// <summary>
        /// Used internally by the entity's DynamicQuery mechanism.
        /// </summary>
        protected override EntitySpaces.Interfaces.IMetadata Meta
        {
            get { return UserDocTypePermissionLimitingFieldValueMetadata.Meta(); }
        }

        override protected EntitySpaces.Interfaces.esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new UserDocTypePermissionLimitingFieldValueQuery();
                this.InitQuery(query);
            }

            return this.query;
        }

        #region LINQ to EntitySpaces
        /// <summary>
        /// Called once per data row when the collection is filled, so each member is the typed
        /// entity.
        /// </summary>
        protected override EntitySpaces.Core.esEntity CreateEntityForCollection(System.Data.DataRow row)
        {
            return new UserDocTypePermissionLimitingFieldValue(row);
        }

        /// <summary>
        /// Supplies the empty entity used when a member is added.
        /// </summary>
        protected override EntitySpaces.Core.esEntity CreateEntity()
        {
            return new UserDocTypePermissionLimitingFieldValue();
        }

        #endregion
        

        [BrowsableAttribute(false)]
        public UserDocTypePermissionLimitingFieldValueQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new UserDocTypePermissionLimitingFieldValueQuery();
                    this.InitQuery(query);
                }

                return this.query;
            }
        }

        /// <summary>
        /// Forgets the cached query so later loads start fresh.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }


        /// <summary>
        /// Adopts, initializes and runs the caller's query. Returns whether any row matched.
        /// </summary>
        public bool Load(UserDocTypePermissionLimitingFieldValueQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }
        
        /// <summary>
        /// Adds a member through the base collection and returns it typed, or null if the base
        /// returns another type.
        /// </summary>
        public UserDocTypePermissionLimitingFieldValue AddNew()
        {
            UserDocTypePermissionLimitingFieldValue entity = base.AddNewEntity() as UserDocTypePermissionLimitingFieldValue;
            return entity;
        }

        /// <summary>
        /// Matches on the row's own Id key, not on the user.
        /// </summary>
        public UserDocTypePermissionLimitingFieldValue FindByPrimaryKey(System.Guid id)
        {
            return base.FindByPrimaryKey(id) as UserDocTypePermissionLimitingFieldValue;
        }


        #region IEnumerable<UserDocTypePermissionLimitingFieldValue> Members

        /// <summary>
        /// Wraps the non-generic enumerator; an item of another type would be yielded as null by
        /// the as cast.
        /// </summary>
        IEnumerator<UserDocTypePermissionLimitingFieldValue> IEnumerable<UserDocTypePermissionLimitingFieldValue>.GetEnumerator()
        {
            System.Collections.IEnumerable enumerable = this as System.Collections.IEnumerable;

            System.Collections.IEnumerator iterator = enumerable.GetEnumerator();

		    while (iterator.MoveNext())
            {
                yield return iterator.Current as UserDocTypePermissionLimitingFieldValue;
            }
        }

    #endregion
	}
}
