/*
 * Stores the global on/off switch for the connector, the per-user grants and the pending consent
 * requests that create them, all in SQL Server tables reached through a new connection on each
 * call. A consent row is found by the hash of its key. ReadConsent shows it, and then either
 * ApproveConsent turns it into a grant inside one transaction or DenyConsent closes it; both
 * return the stored resume query. ResolveActiveUser later maps a grant id, user id and client id
 * back to a loaded User only when the switch, license, grant, scope and account checks all pass.
 * List and Revoke let a user review and end their own grants.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.ClaudeConnect;

namespace Dravobex.ContentCentral.WebUI.Api.Services
{
	internal sealed class ClaudeConnectionStore
	{
		/// <summary>
		/// Reads policy row 1; a missing row or a NULL value yields false because the scalar is
		/// then not a bool.
		/// </summary>
		public bool IsEnabled()
		{
			using (var connection = Open())
			using (var command = new SqlCommand("SELECT Enabled FROM dbo.AiConnectPolicy WHERE Id=1", connection))
			{
				command.CommandTimeout = 3;
				return command.ExecuteScalar() as bool? ?? false;
			}
		}

		/// <summary>
		/// Records the flag, the acting administrator and a server-side UTC time on policy row 1.
		/// It throws when no row changed, so a missing policy row is reported instead of being
		/// ignored.
		/// </summary>
		public void SetEnabled(bool enabled,Guid administratorId)
		{
			using (var connection = Open())
			using (var command = new SqlCommand("UPDATE dbo.AiConnectPolicy SET Enabled=@enabled, UpdatedBy=@actor, UpdatedAt=SYSUTCDATETIME() WHERE Id=1",connection))
			{
				command.Parameters.Add("@enabled",SqlDbType.Bit).Value=enabled;
				command.Parameters.Add("@actor",SqlDbType.UniqueIdentifier).Value=administratorId;
				command.CommandTimeout=3;
				if(command.ExecuteNonQuery()!=1) throw new InvalidOperationException("The connector policy is unavailable.");
			}
		}

		/// <summary>
		/// Returns null unless every check passes, in this order: connector enabled, license check
		/// passing, a valid client id, a matching unrevoked grant, the required scope, an account
		/// that is usable, a password unchanged since the grant, and MFA when the settings require
		/// it.
		/// </summary>
		public User ResolveActiveUser(Guid grantId,Guid userId,string clientId,string requiredScope)
		{
			// The 450 limit matches the size of the @client parameter, so a longer id never
			// reaches the query.
			if(!IsEnabled() || !LicenseGate.MayRunCached() || string.IsNullOrEmpty(clientId) || clientId.Length>450) return null;
			string scopes;
			DateTime createdUtc;
			using (var connection = Open())
			using (var command = new SqlCommand(@"SELECT Scopes, CreatedAt FROM dbo.AiConnectUserGrant
                WHERE Id=@id AND UserId=@user AND ClientId=@client AND RevokedAt IS NULL",connection))
			{
				command.Parameters.Add("@id",SqlDbType.UniqueIdentifier).Value=grantId;
				command.Parameters.Add("@user",SqlDbType.UniqueIdentifier).Value=userId;
				command.Parameters.Add("@client",SqlDbType.NVarChar,450).Value=clientId;
				command.CommandTimeout=3;
				using (var reader=command.ExecuteReader())
				{
					// No row means the grant is unknown, revoked, or belongs to another user or
					// client.
					if(!reader.Read()) return null;
					scopes=reader.GetString(0);
					createdUtc=DateTime.SpecifyKind(reader.GetDateTime(1),DateTimeKind.Utc);
				}
			}
			// Scopes are stored space-separated and compared exactly: stored "read write" passes
			// "write" but not "wri". A null requiredScope skips the scope test.
			if(scopes==null || (requiredScope!=null && Array.IndexOf(scopes.Split(' '),requiredScope)<0)) return null;
			User user=new User();
			// Any Disabled value other than false rejects the user, as do guests and backing
			// service users.
			if(!user.LoadByPrimaryKey(userId) || user.Disabled!=false || user.IsGuest || new IntegrationClientManager().IsBackingServiceUser(userId)) return null;
			// A password change after the grant invalidates it. For example, a grant created at
			// 10:00 UTC with a password changed at 10:05 returns null.
			if(user.PasswordModifiedUtc!=null && user.PasswordModifiedUtc.Value>createdUtc) return null;
			LoginLogoutSettings settings=new LoginLogoutSettings();
			if(settings.MfaRequired && !user.IsMfaEnabled) return null;
			return user;
		}

		/// <summary>
		/// Returns at most 100 of the user's grants, active ones first and then newest first, with
		/// Id as the last tie breaker so the order is stable. All times are tagged as UTC.
		/// </summary>
		public IList<ClaudeConnectionSummary> List(Guid userId)
		{
			List<ClaudeConnectionSummary> result=new List<ClaudeConnectionSummary>();
			using (var connection = Open())
			using (var command=new SqlCommand(@"SELECT TOP (100) Id, ClientName, Scopes, CreatedAt, LastUsedAt, RevokedAt
                FROM dbo.AiConnectUserGrant WHERE UserId=@user
                ORDER BY CASE WHEN RevokedAt IS NULL THEN 0 ELSE 1 END, CreatedAt DESC, Id",connection))
			{
				command.Parameters.Add("@user",SqlDbType.UniqueIdentifier).Value=userId;
				command.CommandTimeout=3;
				using (var reader=command.ExecuteReader())
					while(reader.Read()) result.Add(new ClaudeConnectionSummary {Id=reader.GetGuid(0),Name=reader.GetString(1),Scopes=reader.GetString(2).Split(' '),
						CreatedAt=DateTime.SpecifyKind(reader.GetDateTime(3),DateTimeKind.Utc),LastUsedAt=reader.IsDBNull(4)?null:(DateTime?)DateTime.SpecifyKind(reader.GetDateTime(4),DateTimeKind.Utc),
						RevokedAt=reader.IsDBNull(5)?null:(DateTime?)DateTime.SpecifyKind(reader.GetDateTime(5),DateTimeKind.Utc)});
			}
			return result;
		}

		/// <summary>
		/// Only affects an active grant owned by userId. An unknown or already revoked grant
		/// updates nothing and raises no error.
		/// </summary>
		public void Revoke(Guid userId,Guid grantId)
		{
			using (var connection = Open())
			using (var command=new SqlCommand(@"UPDATE dbo.AiConnectUserGrant SET RevokedAt=SYSUTCDATETIME()
                WHERE Id=@id AND UserId=@user AND RevokedAt IS NULL",connection))
			{
				command.Parameters.Add("@id",SqlDbType.UniqueIdentifier).Value=grantId;
				command.Parameters.Add("@user",SqlDbType.UniqueIdentifier).Value=userId;
				command.CommandTimeout=3;command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// The table holds the hash of the key, so the key is hashed before lookup. Returns null
		/// when no pending, unexpired request matches.
		/// </summary>
		public ClaudeConsentSummary ReadConsent(string key)
		{
			using (var connection = Open())
			using (var command=new SqlCommand(@"SELECT ClientName, RedirectHost, Scopes FROM dbo.AiConnectConsent
                WHERE KeyHash=@key AND State='pending' AND ExpiresAt>SYSUTCDATETIME()",connection))
			{
				command.Parameters.Add("@key",SqlDbType.VarChar,64).Value=ConnectorProtocol.ConsentKeyHash(key);
				command.CommandTimeout=3;
				using (var reader=command.ExecuteReader())
					return reader.Read()?new ClaudeConsentSummary{ClientName=reader.GetString(0),RedirectHost=reader.GetString(1),Scopes=reader.GetString(2).Split(' ')}:null;
			}
		}

		/// <summary>
		/// Counts the user's active grants under update and range locks and refuses at 100, claims
		/// the pending consent as approved with a new grant id, then inserts the grant copied from
		/// that row. If any step throws, the transaction is disposed without Commit and rolled
		/// back, so the consent stays pending and no grant exists.
		/// </summary>
		public string ApproveConsent(string key,Guid userId)
		{
			if(!IsEnabled()) throw new InvalidOperationException("Claude Connect is disabled.");
			using (var connection = Open())
			using (var transaction=connection.BeginTransaction())
			{
				using (var limit=new SqlCommand(@"SELECT COUNT_BIG(*) FROM dbo.AiConnectUserGrant WITH (UPDLOCK,HOLDLOCK)
                    WHERE UserId=@user AND RevokedAt IS NULL",connection,transaction))
				{
					limit.Parameters.Add("@user",SqlDbType.UniqueIdentifier).Value=userId;
					limit.CommandTimeout=3;
					//Concurrent pending consents can otherwise both observe one remaining slot.
					if((long)limit.ExecuteScalar()>=100L) throw new ClaudeConnectionLimitException();
				}
				// The new grant id is written onto the consent row so the INSERT below can copy it
				// from the GrantId column.
				var grantId=Guid.NewGuid(); string query;
				using (var command=new SqlCommand(@"UPDATE dbo.AiConnectConsent SET State='approved', UserId=@user, GrantId=@grant
                    OUTPUT inserted.ResumeQuery WHERE KeyHash=@key AND State='pending' AND ExpiresAt>SYSUTCDATETIME()",connection,transaction))
				{
					command.Parameters.Add("@user",SqlDbType.UniqueIdentifier).Value=userId;
					command.Parameters.Add("@grant",SqlDbType.UniqueIdentifier).Value=grantId;
					command.Parameters.Add("@key",SqlDbType.VarChar,64).Value=ConnectorProtocol.ConsentKeyHash(key);
					command.CommandTimeout=3;
					// The OUTPUT clause yields the resume query only when a pending, unexpired row
					// was updated. Null means the key is unknown, expired or already decided.
					query=command.ExecuteScalar() as string;
					if(query==null) throw new InvalidOperationException("The connection request is unavailable.");
				}
				// Copies from the consent row that now carries the approving user and grant id;
				// exactly one inserted row is expected.
				using (var issue=new SqlCommand(@"INSERT dbo.AiConnectUserGrant
                    (Id, UserId, ClientId, ClientName, Scopes, CreatedAt)
                    SELECT GrantId, UserId, ClientId, ClientName, Scopes, SYSUTCDATETIME() FROM dbo.AiConnectConsent WHERE KeyHash=@key",connection,transaction))
				{
					issue.Parameters.Add("@key",SqlDbType.VarChar,64).Value=ConnectorProtocol.ConsentKeyHash(key);
					issue.CommandTimeout=3;
					if(issue.ExecuteNonQuery()!=1) throw new InvalidOperationException("The connection request is unavailable.");
				}
				transaction.Commit(); return query;
			}
		}

		/// <summary>
		/// Closes the request as denied without issuing a grant. Unlike approval, it checks neither
		/// the switch nor the grant limit.
		/// </summary>
		public string DenyConsent(string key,Guid userId)
		{
			using (var connection = Open())
			using (var command=new SqlCommand(@"UPDATE dbo.AiConnectConsent SET State='denied', UserId=@user
                OUTPUT inserted.ResumeQuery WHERE KeyHash=@key AND State='pending' AND ExpiresAt>SYSUTCDATETIME()",connection))
			{
				command.Parameters.Add("@user",SqlDbType.UniqueIdentifier).Value=userId;
				command.Parameters.Add("@key",SqlDbType.VarChar,64).Value=ConnectorProtocol.ConsentKeyHash(key);
				command.CommandTimeout=3;
				var query=command.ExecuteScalar() as string;
				if(query==null) throw new InvalidOperationException("The connection request is unavailable.");
				return query;
			}
		}

		/// <summary>
		/// The caller owns and disposes the returned open connection.
		/// </summary>
		private static SqlConnection Open()
		{
			var connection=new SqlConnection(DB.EsDefaultConnectionString); connection.Open(); return connection;
		}
	}

	/// <summary>
	/// Thrown by ApproveConsent when the user already has 100 active grants. Because it derives
	/// from InvalidOperationException, it is also caught by handlers for the other failures here.
	/// </summary>
	internal sealed class ClaudeConnectionLimitException : InvalidOperationException
	{
		public ClaudeConnectionLimitException()
			: base("Disconnect an existing Claude connection before adding another.")
		{
		}
	}

	public sealed class ClaudeConnectionSummary
	{
		public Guid Id { get; set; }
		public string Name { get; set; }
		public string[] Scopes { get; set; }
		public DateTime CreatedAt { get; set; }
		public DateTime? LastUsedAt { get; set; }
		public DateTime? RevokedAt { get; set; }
	}

	public sealed class ClaudeConsentSummary
	{
		public string ClientName { get; set; }
		public string RedirectHost { get; set; }
		public string[] Scopes { get; set; }
	}
}
