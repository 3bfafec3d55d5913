/*
 * Request and response shapes for the admin API that manages external ODBC data sources. The
 * create and update requests can carry a password, but neither response class has a password
 * field, so these shapes never send a stored password back. UsageCount and CanDelete in the
 * responses let a client show whether a source is in use.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
	public class CreateExternalDataSourceRequest
	{
		public string Description { get; set; }
		public string Name { get; set; }
		public string OdbcDsn { get; set; }
		public string OdbcPassword { get; set; }
		public string OdbcUsername { get; set; }
		public bool? UseBracketedConnectionString { get; set; }
	}

	public class ExternalDataSourceDetailResponse
	{
		public bool CanDelete { get; set; }
		public string Description { get; set; }
		public string Id { get; set; }
		public string Name { get; set; }
		public string OdbcDsn { get; set; }
		public string OdbcUsername { get; set; }
		public int UsageCount { get; set; }
		public bool UseBracketedConnectionString { get; set; }
	}

	public class ExternalDataSourceListItemResponse
	{
		public bool CanDelete { get; set; }
		public string Description { get; set; }
		public string Id { get; set; }
		public string Name { get; set; }
		public string OdbcDsn { get; set; }
		public int UsageCount { get; set; }
		public bool UseBracketedConnectionString { get; set; }
	}

	public class ExternalDataSourceListResponse
	{
		public List<ExternalDataSourceListItemResponse> DataSources { get; set; }
		public int TotalCount { get; set; }
	}

	public class UpdateExternalDataSourceRequest
	{
		/// <summary>
		/// ClearPassword is a plain bool separate from OdbcPassword, so an update can ask for
		/// removal while leaving the password field empty.
		/// </summary>
		public bool ClearPassword { get; set; }
		public string Description { get; set; }
		public string Name { get; set; }
		public string OdbcDsn { get; set; }
		public string OdbcPassword { get; set; }
		public string OdbcUsername { get; set; }
		public bool? UseBracketedConnectionString { get; set; }
	}
}
