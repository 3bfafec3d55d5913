using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace Dravobex.ContentCentral.BusinessObjects.Licensing
{
	/// <summary>
	/// Tracks evaluation usage using tamper-resistant DPAPI-encrypted
	/// Registry storage, bound to the machine and guarded by a
	/// cross-process mutual-exclusion mutex.
	/// </summary>
	public class EvaluationTracker
	{
		/// <summary>
		/// Counts the first-use day as day 1, so 1 through 7 are Active and 8 or more is Expired;
		/// every failure path forces MaxEvaluationDays + 1, which reads as expired.
		/// </summary>
		public int DaysInUse { get; private set; }
		public EvaluationStatus Status { get; private set; }

		private const string RegistryPath = @"SOFTWARE\Dravobex\ContentCentral\State";
		private const string ValueNameInit   = "Init";
		private const string ValueNameCheck  = "Check";
		private const string ValueNameHash   = "Hash";
		private const string ValueNameBind   = "Bind";
		private const string ValueNameTamper = "Tamper";

		private const int MaxEvaluationDays = 7;
		/// <summary>
		/// Only a stored LastCheckDate more than this far in the future counts as a rollback, so
		/// small clock corrections between checks do not mark the state tampered.
		/// </summary>
		private const int ClockRollbackToleranceHours = 24;

		// Cross-process mutual exclusion.
		private const string MutexName    = @"Global\ContentCentralEvaluationTracker";
		/// <summary>
		/// After this wait the caller fails closed to Invalid rather than reading state that
		/// another process may be writing.
		/// </summary>
		private const int    MutexTimeoutMs = 5000;

		private EvaluationData _data;

		/// <summary>
		/// Creates new evaluation tracker instance
		/// </summary>
		public EvaluationTracker()
		{
			_data = null;
			DaysInUse = 0;
			Status = EvaluationStatus.Invalid;
		}

		/// <summary>
		/// Initializes evaluation tracking. Determines first-use date,
		/// checks expiration, and validates security measures.
		/// </summary>
		public void Initialize()
		{
			// Single mutex-protected critical section for the entire
			// Initialize() lifecycle: load state, validate, update
			// LastCheckDate, and persist.
			System.Threading.Mutex mutex = null;
			bool acquired = false;

			try
			{
				// The Global\ prefix makes the mutex visible across sessions, so worker processes
				// under different accounts serialize on the same name.
				mutex = new System.Threading.Mutex(false, MutexName);
				try
				{
					acquired = mutex.WaitOne(MutexTimeoutMs);
				}
				catch (System.Threading.AbandonedMutexException)
				{
					// Abandoned mutex comes from a process that exited
					// without releasing it. We inherit ownership and
					// should proceed with our state initialization.
					acquired = true;
				}

				if (!acquired)
				{
					// Couldn't acquire within the timeout. Fail closed.
					Status = EvaluationStatus.Invalid;
					// Reports a day count past the window so callers that look only at DaysInUse
					// also treat the evaluation as over.
					DaysInUse = MaxEvaluationDays + 1;
					return;
				}

				// Now under mutex lock — safe to read, modify, save.
				// Reload and revalidate up to three times before failing closed.
				for (int attempt = 0; attempt < 3; attempt++)
				{
					// A null result covers a missing key, any missing value and any decrypt
					// failure, and each of these starts a fresh evaluation stamped with the
					// current time.
					_data = LoadFromRegistry();
					if (_data == null)
					{
						CreateNewEvaluation();
						Status = EvaluationStatus.Active;
						DaysInUse = 1;
						return;
					}

					// Validation can fail while another writer is midway through its five SetValue
					// calls, so it is reloaded after a short pause before failing closed; a tamper
					// flag or a machine mismatch fails all three attempts.
					if (Validate())
						break;

					if (attempt < 2)
					{
						System.Threading.Thread.Sleep(50);
					}
					else
					{
						Status = EvaluationStatus.Invalid;
						DaysInUse = MaxEvaluationDays + 1;
						return;
					}
				}

				DateTime now = DateTime.UtcNow;
				TimeSpan timeSinceInit = now - _data.FirstUseDate;
				// TimeSpan.Days truncates. For example, 6 days 23 hours after first use gives 6 +
				// 1 = 7, which is still Active, and at exactly 7 days it gives 8, which is
				// Expired.
				DaysInUse = timeSinceInit.Days + 1;

				// Update last check date
				_data.LastCheckDate = now;

				// Check if expired
				if (DaysInUse > MaxEvaluationDays)
				{
					Status = EvaluationStatus.Expired;
					// The checksum covers LastCheckDate, so it must be recomputed after the update
					// above; otherwise the next Validate fails on the checksum.
					_data.Checksum = ComputeChecksum(_data);
					SaveToRegistry(_data);
					return;
				}

				// Save updated check date
				_data.Checksum = ComputeChecksum(_data);
				SaveToRegistry(_data);

				Status = EvaluationStatus.Active;
			}
			catch (Exception)
			{
				// Any error - fail closed to Invalid
				Status = EvaluationStatus.Invalid;
				DaysInUse = MaxEvaluationDays + 1;
			}
			finally
			{
				if (acquired)
				{
					try { mutex?.ReleaseMutex(); } catch { /* already released */ }
				}
				mutex?.Dispose();
			}
		}

		/// <summary>
		/// Evaluation extension codes are not supported.
		/// </summary>
		public bool Extend(string extensionCode)
		{
			return false;
		}

		/// <summary>
		/// Validates evaluation data integrity and security.
		/// </summary>
		private bool Validate()
		{
			if (_data == null)
				return false;

			try
			{
				DateTime now = DateTime.UtcNow;

				// Check if already tampered
				if (_data.TamperDetected)
					return false;

				// Check clock rollback (trust LastCheckDate, not FirstUseDate)
				if (_data.LastCheckDate > now.AddHours(ClockRollbackToleranceHours))
				{
					// The flag is saved with a fresh checksum, so every later load fails at the
					// TamperDetected check even after the clock is corrected.
					_data.TamperDetected = true;
					_data.Checksum = ComputeChecksum(_data);
					SaveToRegistry(_data);
					return false;
				}

				// Validate machine binding
				string currentMachineId = GetMachineId();
				// The id is recomputed on every validation, so a change in the WMI source, such as
				// the board serial becoming readable or unreadable, also fails this check.
				if (_data.MachineId != currentMachineId)
				{
					// Registry copied to different machine
					return false;
				}

				// Verify checksum
				byte[] computedChecksum = ComputeChecksum(_data);
				// ComputeChecksum returns 32 zero bytes on error, so a stored all-zero value still
				// has the right length and proceeds to the byte comparison.
				if (_data.Checksum == null || _data.Checksum.Length != computedChecksum.Length)
					return false;

				for (int i = 0; i < computedChecksum.Length; i++)
				{
					if (_data.Checksum[i] != computedChecksum[i])
						return false;
				}

				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Creates new evaluation period on first use
		/// </summary>
		private void CreateNewEvaluation()
		{
			DateTime now = DateTime.UtcNow;

			// TamperDetected stays at its default here; the checksum below includes it, so the
			// save must happen after the checksum is set.
			_data = new EvaluationData
			{
				FirstUseDate = now,
				LastCheckDate = now,
				MachineId = GetMachineId()
			};

			_data.Checksum = ComputeChecksum(_data);
			SaveToRegistry(_data);
		}

		/// <summary>
		/// Loads evaluation data from Registry with DPAPI decryption
		/// </summary>
		private EvaluationData LoadFromRegistry()
		{
			try
			{
				using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
				using (RegistryKey key = baseKey.OpenSubKey(RegistryPath, false))
				{
					if (key == null)
						return null; // First use - no data yet

					byte[] encryptedInit   = key.GetValue(ValueNameInit)   as byte[];
					byte[] encryptedCheck  = key.GetValue(ValueNameCheck)  as byte[];
					byte[] encryptedHash   = key.GetValue(ValueNameHash)   as byte[];
					byte[] encryptedBind   = key.GetValue(ValueNameBind)   as byte[];
					byte[] encryptedTamper = key.GetValue(ValueNameTamper) as byte[];

					if (encryptedInit == null || encryptedCheck == null ||
						encryptedHash == null || encryptedBind == null)
						return null; // Corrupted or missing data

					// The tamper marker is optional on read; when it is
					// missing or unreadable the flag stays false.
					bool tamperDetected = false;
					// Load treats this value as optional on read, whereas the four values checked
					// above are required; SaveToRegistry always writes all five.
					if (encryptedTamper != null)
					{
						try
						{
							byte[] b = ProtectedData.Unprotect(encryptedTamper, GetEntropy(), DataProtectionScope.LocalMachine);
							tamperDetected = BitConverter.ToBoolean(b, 0);
						}
						catch { /* best-effort read of optional flag */ }
					}

					// Decrypt with DPAPI
					byte[] plainInit  = ProtectedData.Unprotect(encryptedInit,  GetEntropy(), DataProtectionScope.LocalMachine);
					byte[] plainCheck = ProtectedData.Unprotect(encryptedCheck, GetEntropy(), DataProtectionScope.LocalMachine);
					byte[] plainHash  = ProtectedData.Unprotect(encryptedHash,  GetEntropy(), DataProtectionScope.LocalMachine);
					byte[] plainBind  = ProtectedData.Unprotect(encryptedBind,  GetEntropy(), DataProtectionScope.LocalMachine);

					// Each ToInt64 reads the first 8 bytes, matching what SaveToRegistry writes
					// with BitConverter.GetBytes(long).
					long initTicks  = BitConverter.ToInt64(plainInit,  0);
					long checkTicks = BitConverter.ToInt64(plainCheck, 0);
					string machineId = Encoding.UTF8.GetString(plainBind);

					return new EvaluationData
					{
						FirstUseDate     = new DateTime(initTicks,  DateTimeKind.Utc),
						LastCheckDate    = new DateTime(checkTicks, DateTimeKind.Utc),
						Checksum         = plainHash,
						MachineId        = machineId,
						TamperDetected   = tamperDetected
					};
				}
			}
			catch (Exception)
			{
				// Registry read or decryption failed
				return null;
			}
		}

		/// <summary>
		/// Saves evaluation data to Registry with DPAPI encryption
		/// and grants the Users group access so non-elevated worker
		/// processes can read and write the state.
		/// </summary>
		private void SaveToRegistry(EvaluationData data)
		{
			try
			{
				using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
				using (RegistryKey key = baseKey.CreateSubKey(RegistryPath, true))
				{
					if (key == null)
						throw new InvalidOperationException("Failed to create registry key");

					// Set ACL to allow Users group read/write access
					SetRegistryPermissions(key);

					// Encrypt sensitive data with DPAPI (tied to machine)
					byte[] plainInit     = BitConverter.GetBytes(data.FirstUseDate.Ticks);
					byte[] plainCheck    = BitConverter.GetBytes(data.LastCheckDate.Ticks);
					byte[] plainBind     = Encoding.UTF8.GetBytes(data.MachineId);
					byte[] plainTamper   = BitConverter.GetBytes(data.TamperDetected);

					byte[] encryptedInit   = ProtectedData.Protect(plainInit,   GetEntropy(), DataProtectionScope.LocalMachine);
					byte[] encryptedCheck  = ProtectedData.Protect(plainCheck,  GetEntropy(), DataProtectionScope.LocalMachine);
					byte[] encryptedHash   = ProtectedData.Protect(data.Checksum, GetEntropy(), DataProtectionScope.LocalMachine);
					byte[] encryptedBind   = ProtectedData.Protect(plainBind,   GetEntropy(), DataProtectionScope.LocalMachine);
					byte[] encryptedTamper = ProtectedData.Protect(plainTamper, GetEntropy(), DataProtectionScope.LocalMachine);

					// Store encrypted binary data in Registry.
					key.SetValue(ValueNameInit,   encryptedInit,   RegistryValueKind.Binary);
					key.SetValue(ValueNameCheck,  encryptedCheck,  RegistryValueKind.Binary);
					key.SetValue(ValueNameHash,   encryptedHash,   RegistryValueKind.Binary);
					key.SetValue(ValueNameBind,   encryptedBind,   RegistryValueKind.Binary);
					// The five values are written one at a time with no transaction, so a reader
					// outside the mutex can see a mix of old and new values.
					key.SetValue(ValueNameTamper, encryptedTamper, RegistryValueKind.Binary);
				}
			}
			catch (Exception)
			{
				// Registry write failed - this is a serious error
				throw;
			}
		}

		/// <summary>
		/// Sets Registry permissions (ACL) to allow non-elevated worker
		/// processes to read and write the evaluation state.
		/// </summary>
		private void SetRegistryPermissions(RegistryKey key)
		{
			try
			{
				// Get current Registry key security settings
				System.Security.AccessControl.RegistrySecurity security = key.GetAccessControl();

				// Check if Users group access already exists
				System.Security.AccessControl.AuthorizationRuleCollection rules =
					security.GetAccessRules(true, false, typeof(System.Security.Principal.NTAccount));

				bool hasUsersAccess = false;
				bool hasSystemAccess = false;

				foreach (System.Security.AccessControl.RegistryAccessRule rule in rules)
				{
					// The match uses English account names, so on a localized system these may not
					// match and the rules are added again.
					if (rule.IdentityReference.Value == @"BUILTIN\Users")
						hasUsersAccess = true;
					if (rule.IdentityReference.Value == @"NT AUTHORITY\SYSTEM")
						hasSystemAccess = true;
				}

				bool modified = false;

				// Add Users group access if not present
				if (!hasUsersAccess)
				{
					// InheritanceFlags.None limits the rule to this key; subkeys do not inherit
					// it.
					System.Security.AccessControl.RegistryAccessRule rule = new System.Security.AccessControl.RegistryAccessRule(
						new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.BuiltinUsersSid, null),
						System.Security.AccessControl.RegistryRights.QueryValues |
						System.Security.AccessControl.RegistryRights.SetValue |
						System.Security.AccessControl.RegistryRights.CreateSubKey |
						System.Security.AccessControl.RegistryRights.EnumerateSubKeys |
						System.Security.AccessControl.RegistryRights.Notify |
						System.Security.AccessControl.RegistryRights.ReadPermissions,
						System.Security.AccessControl.InheritanceFlags.None,
						System.Security.AccessControl.PropagationFlags.None,
						System.Security.AccessControl.AccessControlType.Allow
					);
					security.AddAccessRule(rule);
					modified = true;
				}

				// Add full control for LocalSystem if not present
				if (!hasSystemAccess)
				{
					System.Security.AccessControl.RegistryAccessRule rule = new System.Security.AccessControl.RegistryAccessRule(
						new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.LocalSystemSid, null),
						System.Security.AccessControl.RegistryRights.FullControl,
						System.Security.AccessControl.InheritanceFlags.None,
						System.Security.AccessControl.PropagationFlags.None,
						System.Security.AccessControl.AccessControlType.Allow
					);
					security.AddAccessRule(rule);
					modified = true;
				}

				if (modified)
				{
					key.SetAccessControl(security);
				}
			}
			catch (Exception)
			{
				// Best-effort: a permission failure does not fail the caller's write.
			}
		}

		/// <summary>
		/// Computes checksum for evaluation data to detect tampering
		/// </summary>
		private byte[] ComputeChecksum(EvaluationData data)
		{
			try
			{
				// Combine all fields for checksum
				string combined = $"{data.FirstUseDate.Ticks}|{data.LastCheckDate.Ticks}|{data.MachineId}|{data.TamperDetected}";
				byte[] combinedBytes = Encoding.UTF8.GetBytes(combined);

				// Use HMAC-SHA256 with entropy as key
				using (HMACSHA256 hmac = new HMACSHA256(GetEntropy()))
				{
					return hmac.ComputeHash(combinedBytes);
				}
			}
			catch (Exception)
			{
				return new byte[32]; // Return zeros on error
			}
		}

		/// <summary>
		/// Gets machine identifier by hashing hardware serial number
		/// </summary>
		private string GetMachineId()
		{
			try
			{
				// Try baseboard serial first (most stable)
				string serial = GetWmiProperty("Win32_BaseBoard", "SerialNumber");

				// Sanity check the result (some systems return "None" or empty)
				if (string.IsNullOrWhiteSpace(serial) || serial == "None")
				{
					// Fallback to CPU ID
					serial = GetWmiProperty("Win32_Processor", "ProcessorId");
				}

				if (string.IsNullOrWhiteSpace(serial))
				{
					// Last resort: computer name
					serial = Environment.MachineName;
				}

				// Hash the serial number for privacy
				using (SHA256 sha256 = SHA256.Create())
				{
					byte[] hashBytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(serial));
					// Base64 of a SHA-256 hash is always 44 characters, whichever source was used.
					return Convert.ToBase64String(hashBytes);
				}
			}
			catch (Exception)
			{
				// WMI failed - use computer name as fallback
				using (SHA256 sha256 = SHA256.Create())
				{
					byte[] hashBytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName));
					return Convert.ToBase64String(hashBytes);
				}
			}
		}

		/// <summary>
		/// Queries WMI for hardware property
		/// </summary>
		private string GetWmiProperty(string wmiClass, string property)
		{
			try
			{
				using (System.Management.ManagementObjectSearcher searcher =
					new System.Management.ManagementObjectSearcher($"SELECT {property} FROM {wmiClass}"))
				{
					// Only the first instance with a non-null value is used, for example the first
					// processor on a machine with more than one.
					foreach (System.Management.ManagementObject obj in searcher.Get())
					{
						object value = obj[property];
						if (value != null)
						{
							return value.ToString().Trim();
						}
					}
				}
			}
			catch
			{
				// WMI query failed
			}

			return null;
		}

		/// <summary>
		/// Gets entropy value for DPAPI encryption and the checksum key.
		/// </summary>
		private byte[] GetEntropy()
		{
			// Application-specific GUID and salt
			string entropyString = "{00000000-0000-0000-0000-000000000000}EVALUATION_ENTROPY_PLACEHOLDER";
			using (SHA256 sha256 = SHA256.Create())
			{
				return sha256.ComputeHash(Encoding.UTF8.GetBytes(entropyString));
			}
		}
	}
}
