using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using EntitySpaces.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EtLicenseStatus = Dravobex.ContentCentral.BusinessObjects.Licensing.LicenseStatus;

namespace Dravobex.ContentCentral.BusinessObjects.Licensing
{
	/// <summary>
	/// Manages ContentCentral license state and validation.
	/// </summary>
	/// <remarks>
	/// License information is read from the local license state file, then from the
	/// JWT stored in the database, and otherwise evaluation mode is used.
	/// </remarks>
	public class UserLicense
	{
		// Public properties for external access
		public int NumberOfUsers => _numberOfUsers;
		public int MaxCaptureServiceProcessingThreads 
		{ 
			get { return Math.Min(_maxCaptureServiceProcessingThreads, 192); }
			private set { _maxCaptureServiceProcessingThreads = Math.Min(value, 192); }
		}

		/// <summary>
		/// Capture threads = OCR threads + 2 (control overhead), bounded to [3, 192].
		/// </summary>
		private static int ProjectCaptureServiceThreads(int ocrThreads)
		{
			// Additive (no rounding): OCR threads + 2 control overhead, bounded to
			// [3, 192].
			long projected = ocrThreads + 2L;
			long ceiling = Math.Min(projected, 192);
			ceiling = Math.Max(ceiling, 3);
			return (int)ceiling;
		}
		public DateTime? ExpirationDate => _expirationDate;
		public bool ExpirationIsInformationalOnly => _expirationIsInformationalOnly;
		public ContentCentralEdition Edition => _edition;
		public UserModel UserModel => _userModel;

		// Legacy status for backward compatibility
		public LegacyLicenseStatus LicenseStatus => _licenseStatus;
		
		// ET licensing properties
		public string LicenseKey => _licenseKey;
		public int LicenseSerialNo => _licenseSerialNo;

		/// <summary>
		/// Days remaining in the evaluation, or until the expiration date when licensed.
		/// </summary>
		public int DaysLeft
		{
			get
			{
				if (LicenseStatus == LegacyLicenseStatus.Eval)
					return _maxEvalDays - _currentEvalDay;

				if (ExpirationDate.HasValue)
					return Math.Max((int)(ExpirationDate.Value - DateTime.UtcNow.Date).TotalDays, 0);

				return 0;
			}
		}

		// Evaluation day tracking
		private readonly int _maxEvalDays = 7;
		private int _currentEvalDay;

		// License state variables
		private int _numberOfUsers;
		private int _maxCaptureServiceProcessingThreads = 3; // Default minimum
		private string _licenseKey = "";
		private int _licenseSerialNo = -1;
		private DateTime? _expirationDate;
		private bool _expirationIsInformationalOnly;
		private ContentCentralEdition _edition;
		private UserModel _userModel;
		private LegacyLicenseStatus _licenseStatus;
		private static bool _noLicenseWarningLogged;

		/// <summary>
		/// Constructor: Loads license from the local license state file or the database.
		/// </summary>
		public UserLicense()
		{
			LoadLicenseInfoFromEt();
		}
		
		/// <summary>
		/// Loads license information.
		/// 
		/// Lookup order:
		///   1. Try <see cref="LocalLicenseState"/>. If it loads and parses -> use it.
		///   2. Otherwise fall back to the JWT stored in the database.
		///   3. Otherwise -> Evaluation mode via the EvaluationTracker.
		/// </summary>
		private void LoadLicenseInfoFromEt()
		{
			try
			{
				// --- 1. LocalLicenseState (file-based) -----------------
				if (TryLoadLicenseFromLocalState())
				{
					// File was present and gave us a trusted answer. Done.
					return;
				}

				// --- 2. JWT-from-DB path ---
				if (TryLoadLicenseFromJwtInDatabase())
					return;

				if (!_noLicenseWarningLogged)
				{
					LogWarning("No user license key found in database. Using evaluation mode.");
					_noLicenseWarningLogged = true;
				}
				// --- 3. Evaluation mode ---------------------------------------
				SetEvaluationMode();
			}
			catch (Exception ex)
			{
				LogError("Failed to load license information: " + ex.Message + ". Falling back to evaluation mode.");
				SetEvaluationMode();
			}
		}

		/// <summary>
		/// Read the <see cref="LocalLicenseState"/> file and populate the public
		/// surface (<see cref="NumberOfUsers"/>, etc.) without DB access or
		/// JWT parsing.
		/// </summary>
		/// <returns>
		/// True if the file was present AND parsed. False if missing or malformed —
		/// the caller should then fall through to the JWT-from-DB path.
		/// </returns>
		private bool TryLoadLicenseFromLocalState()
		{
			LocalLicenseState state;
			try
			{
				state = LocalLicenseState.Load();
			}
			catch (Exception ex)
			{
				LogWarning("LocalLicenseState load failed; falling back to legacy JWT path: " + ex.Message);
				return false;
			}

			if (state == null)
				return false;   // file absent -> caller falls through

			try
			{
				LicenseStatus newStatus = state.GetEffectiveStatus(DateTime.UtcNow);
				bool mayRun = LicenseGate.MayRun(newStatus);
				bool forceExpired = IsExpiredStatus(newStatus);

				// An elapsed trial blocks execution and is treated as expired.
				if (state.IsTrialElapsed(DateTime.UtcNow))
				{
					mayRun = false;
					forceExpired = true;
				}

				_licenseStatus = MapToLegacyStatus(newStatus, mayRun, forceExpired);

				// Plumb fields that the UI binds against directly.
				_licenseKey = state.LicenseId ?? string.Empty;
				_licenseSerialNo = !string.IsNullOrEmpty(_licenseKey)
					? Math.Abs(_licenseKey.GetHashCode())
					: -1;

				_expirationDate = state.MaintenanceEnd?.ToUniversalTime().Date;
				_expirationIsInformationalOnly = !(state.EnforceMaintenance ?? false);

				ApplyFeaturesFromJson(state.FeaturesJson);

				// Evaluation enforces the 5-user cap when no seat count was supplied.
				if (_numberOfUsers <= 0 && _licenseStatus == LegacyLicenseStatus.Eval)
				{
					_numberOfUsers = 5;
				}

				// Set CurrentEvalDay so day progress can be shown
				if (_licenseStatus == LegacyLicenseStatus.Eval)
				{
					var trialStart = state.TrialStartedUtc;
					if (trialStart.HasValue)
					{
						int day = (int)(DateTime.UtcNow - trialStart.Value).TotalDays + 1;
						_currentEvalDay = day < 1 ? 1 : day;
					}
				}

				return true;
			}
			catch (Exception ex)
			{
				LogWarning("LocalLicenseState parse failed; falling back to legacy JWT path: " + ex.Message);
				return false;
			}
		}

		private static bool IsExpiredStatus(LicenseStatus status)
		{
			return status == EtLicenseStatus.TrialExpired
				|| status == EtLicenseStatus.MaintenanceExpired
				|| status == EtLicenseStatus.Suspended
				|| status == EtLicenseStatus.DeviceRejected
				|| status == EtLicenseStatus.ProductMismatch;
		}

		/// <summary>
		/// Map the new <see cref="LicenseStatus"/> + gate computation to the legacy
		/// enum the rest of the app still references.
		/// </summary>
		private static LegacyLicenseStatus MapToLegacyStatus(
			LicenseStatus status, bool licensed, bool forceExpired)
		{
			// An elapsed trial is shown as Eval-expired in the legacy UI.
			if (forceExpired && status == EtLicenseStatus.TrialActive)
				return LegacyLicenseStatus.EvalExpired;

			switch (status)
			{
				case EtLicenseStatus.Active:
					return forceExpired
						? LegacyLicenseStatus.Expired
						: LegacyLicenseStatus.Licensed;
				case EtLicenseStatus.TrialActive:
					return LegacyLicenseStatus.Eval;
				case EtLicenseStatus.TrialExpired:
					return LegacyLicenseStatus.EvalExpired;
				case EtLicenseStatus.Invalid:
				case EtLicenseStatus.ProductMismatch:
				case EtLicenseStatus.DeviceRejected:
					return LegacyLicenseStatus.Invalid;
				case EtLicenseStatus.MaintenanceExpired:
					return LegacyLicenseStatus.Expired;
				case EtLicenseStatus.Suspended:
					return LegacyLicenseStatus.Invalid;
				case EtLicenseStatus.Unactivated:
					return LegacyLicenseStatus.Eval;
				default:
					return LegacyLicenseStatus.Invalid;
			}
		}

		/// <summary>
		/// Populate the current edition / user model / seat count / Capture Service
		/// thread count from a LocalLicenseState.FeaturesJson blob:
		/// { "edition": "Production", "user_type": "Named",
		///   "number_of_users": 10, "ocr_threads": 8 }
		/// </summary>
		private void ApplyFeaturesFromJson(string featuresJson)
		{
			if (string.IsNullOrWhiteSpace(featuresJson))
				return;

			JObject json;
			try { json = JObject.Parse(featuresJson); }
			catch
			{
				LogWarning("LocalLicenseState.FeaturesJson is not valid JSON; using defaults.");
				return;
			}

			int? usersVal = GetInt(json, "number_of_users");
			if (usersVal.HasValue && usersVal.Value > 0)
				_numberOfUsers = usersVal.Value;

			string userType = (string)json["user_type"];
			_userModel = MapUserModel(userType);

			int? ocrThreads = GetInt(json, "ocr_threads");
			if (ocrThreads.HasValue && ocrThreads.Value > 0)
				_maxCaptureServiceProcessingThreads = ProjectCaptureServiceThreads(ocrThreads.Value);

			string editionStr = (string)json["edition"];
			_edition = ParseEdition(editionStr);
		}

		/// <summary>
		/// Read the license JWT stored in the database and populate the license
		/// state from its payload claims.
		/// </summary>
		/// <returns>True if a JWT was found and its payload parsed.</returns>
		private bool TryLoadLicenseFromJwtInDatabase()
		{
			try
			{
				AdmLOAValidation licenseAdmin = new AdmLOAValidation();
				if (!licenseAdmin.LoadTop())
					return false;

				string token = licenseAdmin.UserLicenseKey;
				if (string.IsNullOrWhiteSpace(token))
					return false;

				string[] segments = token.Trim().Split('.');
				if (segments.Length != 3)
					return false;

				string payloadJson = Base64UrlDecodeToString(segments[1]);
				if (string.IsNullOrWhiteSpace(payloadJson))
					return false;

				var reader = new JsonTextReader(new StringReader(payloadJson));
				reader.DateParseHandling = DateParseHandling.None;
				JObject payload = JObject.Load(reader);

				_licenseStatus = LegacyLicenseStatus.Eval;
				_licenseKey = (string)payload["sub"] ?? string.Empty;
				_licenseSerialNo = !string.IsNullOrEmpty(_licenseKey)
					? Math.Abs(_licenseKey.GetHashCode())
					: -1;
				_edition = ContentCentralEdition.Enterprise;

				JObject features = payload["features"] as JObject;
				string userType = features != null ? (string)features["user_type"] : null;
				_userModel = MapUserModel(userType);

				int users = GetInt(features, "number_of_users") ?? 0;
				_numberOfUsers = users > 0 ? users : 0;

				int ocrThreads = GetInt(features, "ocr_threads") ?? 0;
				if (ocrThreads > 0)
					_maxCaptureServiceProcessingThreads = ProjectCaptureServiceThreads(ocrThreads);

				string maintenanceEnd = (string)payload["maint_until"] ?? (string)payload["maintenance_end"];
				DateTime parsedEnd;
				if (!string.IsNullOrEmpty(maintenanceEnd)
					&& DateTime.TryParse(maintenanceEnd, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out parsedEnd))
					_expirationDate = parsedEnd.ToUniversalTime().Date;
				else
					_expirationDate = null;

				// A complete feature set makes the license a full license.
				if (features != null && users > 0 && ocrThreads > 0)
					_licenseStatus = LegacyLicenseStatus.Licensed;

				if (_expirationDate.HasValue && _expirationDate.Value.Date < DateTime.UtcNow.Date)
					_licenseStatus = LegacyLicenseStatus.Expired;

				return true;
			}
			catch
			{
				LogWarning("License parsing failed");
				return false;
			}
		}

		/// <summary>
		/// Read an integer feature from a JObject, tolerating these shapes:
		///   "number_of_users": "5"                           — string
		///   "number_of_users": 5                             — JSON number
		///   "number_of_users": null                          — JSON null / missing
		/// Returns null when the value is absent or not parseable; the caller falls
		/// back to its existing default in that case.
		/// 
		/// Unknown/garbage tokens (booleans, nested objects, arrays) also fall back.
		/// </summary>
		private static int? GetInt(JObject obj, string key)
		{
			if (obj == null || key == null) return null;
			JToken token = obj[key];
			if (token == null || token.Type == JTokenType.Null) return null;
			try
			{
				// Integer-typed JSON token — direct.
				if (token.Type == JTokenType.Integer)
					return (int)token;
				// Float-typed JSON token (e.g. 10.0) — truncated to int.
				if (token.Type == JTokenType.Float)
					return (int)(double)(double)token;
				// String token — parsed as an integer.
				if (token.Type == JTokenType.String)
				{
					int parsed;
					if (int.TryParse((string)token, out parsed))
						return parsed;
				}
			}
			catch
			{
				// Defense in depth: any exception (unexpected token type, explicit
				// cast failure, etc.) is swallowed.
				try
				{
					System.Diagnostics.EventLog.WriteEntry(
						"ContentCentral",
						"License parsing error: Invalid field type in license token",
						System.Diagnostics.EventLogEntryType.Warning);
				}
				catch { }
			}
			return null;
		}

		private static UserModel MapUserModel(string userType)
		{
			// Values are matched case-insensitively: "Concurrent" / "Named".
			if (string.IsNullOrEmpty(userType))
				return UserModel.Concurrent;

			string t = userType.Trim().ToLowerInvariant();
			if (t.Contains("named"))
				return UserModel.Named;
			if (t.Contains("concurrent"))
				return UserModel.Concurrent;
			return UserModel.Concurrent;  // default
		}

		private static string Base64UrlDecodeToString(string input)
		{
			try
			{
				string s = input.Replace('-', '+').Replace('_', '/');
				switch (s.Length % 4)
				{
					case 2: s += "=="; break;
					case 3: s += "="; break;
				}
				byte[] data = Convert.FromBase64String(s);
				return Encoding.UTF8.GetString(data);
			}
			catch
			{
				try
				{
					System.Diagnostics.EventLog.WriteEntry(
						"ContentCentral",
						"License parsing error: Base64 decode failed",
						System.Diagnostics.EventLogEntryType.Warning);
				}
				catch { }
				return null;
			}
		}
		/// <summary>
		/// Set evaluation mode when no license exists.
		/// Uses EvaluationTracker to check evaluation status and days elapsed.
		/// </summary>
		private void SetEvaluationMode()
		{
			_edition = ContentCentralEdition.Enterprise;
			_numberOfUsers = 5;  // Evaluation default
			_maxCaptureServiceProcessingThreads = 3;  // Evaluation default
			_userModel = UserModel.Concurrent;

			try
			{
				EvaluationTracker tracker = new EvaluationTracker();
				tracker.Initialize();

				switch (tracker.Status)
				{
					case EvaluationStatus.Active:
						_licenseStatus = LegacyLicenseStatus.Eval;
						_currentEvalDay = tracker.DaysInUse;
						break;

					case EvaluationStatus.Expired:
						_licenseStatus = LegacyLicenseStatus.EvalExpired;
						_currentEvalDay = tracker.DaysInUse;
						break;

					case EvaluationStatus.Invalid:
						LogWarning(
							"Evaluation tracking failed. Install via MSI installer to enable evaluation mode.");
						_licenseStatus = LegacyLicenseStatus.EvalInvalid;
						_currentEvalDay = _maxEvalDays + 1;
						break;
				}
			}
			catch (Exception ex)
			{
				// Evaluation tracking failed - log error but allow evaluation to proceed
				// This is a fail-safe: if tracking fails, we don't block the user
				try
				{
					System.Diagnostics.EventLog.WriteEntry(
						"ContentCentral",
						"Evaluation tracking error: " + ex.Message + ". Allowing default 7-day evaluation.",
						System.Diagnostics.EventLogEntryType.Warning);
				}
				catch { }

				// Default to active 7-day evaluation
				_licenseStatus = LegacyLicenseStatus.Eval;
				_currentEvalDay = 1;
			}
		}

		/// <summary>
		/// Parse license status from JWT string.
		/// </summary>
		private LegacyLicenseStatus ParseLicenseStatus(string status)
		{
			if (string.IsNullOrEmpty(status))
				return LegacyLicenseStatus.Eval;

			try
			{
				return (LegacyLicenseStatus)Enum.Parse(typeof(LegacyLicenseStatus), status);
			}
			catch
			{
				return LegacyLicenseStatus.Eval;
			}
		}

		/// <summary>
		/// Parse edition from JWT string.
		/// </summary>
		private ContentCentralEdition ParseEdition(string edition)
		{
			if (string.IsNullOrEmpty(edition))
				return ContentCentralEdition.Enterprise;

			try
			{
				return (ContentCentralEdition)Enum.Parse(typeof(ContentCentralEdition), edition);
			}
			catch
			{
				return ContentCentralEdition.Enterprise;
			}
		}

		/// <summary>
		/// Parse user model from JWT string.
		/// </summary>
		private UserModel ParseUserModel(string userModel)
		{
			if (string.IsNullOrEmpty(userModel))
				return UserModel.Concurrent;

			try
			{
				return (UserModel)Enum.Parse(typeof(UserModel), userModel);
			}
			catch
			{
				return UserModel.Concurrent;
			}
		}

		/// <summary>
		/// Install license (legacy method, retained for backward compatibility).
		/// Stores the JWT in the database.
		/// </summary>
		/// <param name="licenseKey">License key (JWT token string)</param>
		/// <returns>True if the key has a valid JWT format and is stored</returns>
		public bool InstallLicense(string licenseKey)
		{
			try
			{
				// === Token Reception Logging ===
				try
				{
					int tokenLength = licenseKey?.Length ?? 0;

					LogError("=== InstallLicense CALLED ===");
					LogError(string.Format("Token length (raw): {0}", tokenLength));
					LogError(string.Format("Token length (trimmed): {0}", licenseKey?.Trim().Length ?? 0));
				}
				catch
				{
					// Fail-safe: If logging fails, continue with installation
					// This ensures logging errors don't block legitimate license installations
					try
					{
						System.Diagnostics.EventLog.WriteEntry(
							"ContentCentral",
							"License installation: Preview logging failed (non-critical)",
							System.Diagnostics.EventLogEntryType.Information);
					}
					catch { }
				}

				// === PHASE 2: Validate JWT Format ===
				if (!IsValidJwtFormat(licenseKey))
				{
					LogError("License key validation failed: Not a valid JWT token format");
					return false;
				}

				// === PHASE 1: Trim after validation (safe for non-empty strings) ===
				string trimmedKey = licenseKey.Trim();

				// === PHASE 3: Check Database Schema Version ===
				// Verify schema version 303+ (ET licensing migration completed)
				try
				{
					int schemaVersion = DBDAL.ReadDBSchemaVersion(DB.EsDefaultConnectionString);
					if (schemaVersion < 303)
					{
						LogError(
							string.Format(
								"Database schema version {0} is too old. Version 303+ required for ET licensing. ",
								schemaVersion) +
							"Please run the latest database migration script to update the schema.");
						return false;
					}
				}
				catch (Exception schemaEx)
				{
					LogError(
						"Failed to verify database schema version: " + schemaEx.Message);
					return false;
				}

				// === PHASE 4: Retrieve and Save License Key to Database ===
				AdmLOAValidation licenseAdmin = new AdmLOAValidation();
				bool recordExisted = false;

				try
				{
					recordExisted = licenseAdmin.LoadTop();
					if (!recordExisted)
					{
						// No existing record - create new one
						licenseAdmin.AddNew();
					}
				}
				catch (Exception loadEx)
				{
					LogError(
						"Failed to load license validation record from database: " +
						loadEx.Message +
						". Check database connectivity and AdmLOAValidation table existence.");
					return false;
				}

				// Update the license key with the new JWT
				licenseAdmin.UserLicenseKey = trimmedKey;

				try
				{
					licenseAdmin.Save();
				}
				catch (SqlException sqlEx)
				{
					// Check for truncation error (column too small)
					if (sqlEx.Message.Contains("truncated") || sqlEx.Message.Contains("String or binary"))
					{
						LogError(
							"Failed to save license key: Database column too small. " +
							string.Format("JWT length: {0} characters. ", trimmedKey.Length) +
							"Column 'UserLicenseKey' must be nvarchar(1000) or larger. " +
							"Current column is likely nvarchar(256). " +
							"Run migration script: BusinessObjects\\SQLScripts\\ET_Licensing_Database_Migration.sql. " +
							"SQL Error: " + sqlEx.Message);
					}
					else
					{
						LogError(
							"SQL error saving license key: " + sqlEx.Message +
							". Number: " + sqlEx.Number);
					}
					return false;
				}
				catch (Exception saveEx)
				{
					LogError(
						"Failed to save license key to database: " + saveEx.GetType().Name +
						": " + saveEx.Message + ". " +
						string.Format("JWT length: {0} chars. ", trimmedKey.Length) +
						string.Format("Record existed: {0}", recordExisted));
					return false;
				}

				return true;
			}
			catch (Exception ex)
			{
				// Catch-all for unexpected errors during license installation
				LogError(
					"Unexpected error installing license: " + ex.GetType().Name + ": " + ex.Message +
					". Stack: " + ex.StackTrace);
				return false;
			}
		}

		/// <summary>
		/// Validate license key WITHOUT installing it.
		/// Useful for testing license keys before committing them.
		/// </summary>
		/// <param name="licenseKey">License key (JWT token string) to validate</param>
		/// <returns>True if license key has a valid JWT format</returns>
		public bool ValidateKey(string licenseKey)
		{
			// Validate JWT format only, without DB access.
			return IsValidJwtFormat(licenseKey);
		}

		/// <summary>
		/// Extend evaluation period.
		/// NOTE: ET licensing does not support evaluation extensions via key.
		/// This method returns false.
		/// </summary>
		/// <param name="extensionCode">Extension code (no longer supported)</param>
		/// <returns>False (evaluation extension not supported in ET licensing)</returns>
		public bool ExtendEval(string extensionCode)
		{
			LogWarning("Evaluation extension is not supported. Please contact Dravobex for a license.");
			return false;
		}

		/// <summary>
		/// Validates JWT token format (basic syntax check).
		/// JWT format: {header}.{payload}.{signature}
		/// </summary>
		private bool IsValidJwtFormat(string token)
		{
			if (string.IsNullOrWhiteSpace(token))
				return false;

			// JWT has exactly 2 dots separating 3 base64url-encoded segments
			string[] segments = token.Trim().Split('.');
			if (segments.Length != 3)
				return false;

			// Each segment should be base64url encoded (contains only alphanumeric, -, _, =)
			foreach (string segment in segments)
			{
				if (string.IsNullOrWhiteSpace(segment))
					return false;

				// Basic base64url character validation
				foreach (char c in segment)
				{
					if (!char.IsLetterOrDigit(c) && c != '-' && c != '_' && c != '=')
						return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Log warning to Windows Event Log.
		/// </summary>
		private void LogWarning(string message)
		{
			try
			{
				System.Diagnostics.EventLog.WriteEntry(
					"ContentCentral",
					message,
					System.Diagnostics.EventLogEntryType.Warning);
			}
			catch { }
		}

		/// <summary>
		/// Log error to Windows Event Log.
		/// </summary>
		private void LogError(string message)
		{
			try
			{
				System.Diagnostics.EventLog.WriteEntry(
					"ContentCentral",
					message,
					System.Diagnostics.EventLogEntryType.Error);
			}
			catch { }
		}
	}
}
