/*
 * Defines three fixed connection profiles: capturepoint, paige and custom. Each fixes a contract
 * id, a key scheme, a client-value owner, display and service-user naming, a preview file name and
 * the scopes it may be granted. Get resolves a requested id to one of three shared immutable
 * instances and falls back to capturepoint. IsClientValueOwner recognizes the owner values those
 * profiles use. The key scheme ties a profile to the prefix that IntegrationKey puts on generated
 * credentials.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    /// <summary>Provider-independent presentation and ownership profile.</summary>
    public sealed class IntegrationClientProfile
    {
        /// <summary>
        /// An ordinal set built once from the constructor's list, in which duplicate names
        /// collapse.
        /// </summary>
        readonly HashSet<string> _allowedScopes;
        public string Id { get; private set; }
        public string ContractId { get; private set; }
        public string KeyScheme { get; private set; }
        public string ClientValueOwner { get; private set; }
        public string DisplayName { get; private set; }
        public string ServiceUserNamePrefix { get; private set; }
        public string ServiceUserFirstName { get; private set; }
        public bool UsesCapturePreset
        {
            // True for the capturepoint and paige profiles, false for custom.
            get { return Id == IntegrationClientProfiles.CapturePointId ||
                    Id == IntegrationClientProfiles.PaigeId; }
        }
        public string PreviewFilename { get; private set; }

        internal IntegrationClientProfile(string id, string contractId, string keyScheme,
            string clientValueOwner, string displayName, string serviceUserNamePrefix,
            string serviceUserFirstName, string previewFilename, IEnumerable<string> allowedScopes)
        {
            Id = id;
            ContractId = contractId;
            KeyScheme = keyScheme;
            ClientValueOwner = clientValueOwner;
            DisplayName = displayName;
            ServiceUserNamePrefix = serviceUserNamePrefix;
            ServiceUserFirstName = serviceUserFirstName;
            PreviewFilename = previewFilename;
            // Ordinal comparison makes scope matching case-sensitive; a null list throws from the
            // HashSet constructor.
            _allowedScopes = new HashSet<string>(allowedScopes, StringComparer.Ordinal);
        }

        public bool AllowsScope(string scope)
        {
            // Any scope outside the profile's list is refused, including a name that differs only
            // in case.
            return scope != null && _allowedScopes.Contains(scope);
        }
    }

    public static class IntegrationClientProfiles
    {
        public const string CapturePointId = "capturepoint";
        public const string PaigeId = "paige";
        public const string CustomId = "custom";
        public const string CapturePointContractId = "capturepoint.contentcentral.v1";
        public const string GeneralContractId = "contentcentral.integrations.v1";
        /// <summary>
        /// Static initializers run in textual order, so these arrays must stay above the profiles
        /// and CustomScopes must stay below CapturePointScopes; moving them would hand null to the
        /// constructor.
        /// </summary>
        static readonly string[] CapturePointScopes = new[]
        {
            IntegrationScopes.ConnectionRead, IntegrationScopes.CatalogsRead,
            IntegrationScopes.DocumentsCreate, IntegrationScopes.CatalogsProvision,
            IntegrationScopes.CatalogsSchemaWrite, IntegrationScopes.CatalogsFilingWrite
        };
        /// <summary>
        /// Custom gets the six CapturePoint scopes plus search, download and update, nine in all,
        /// which is every scope IntegrationScopes allows.
        /// </summary>
        static readonly string[] CustomScopes = CapturePointScopes.Concat(new[]
        {
            IntegrationScopes.DocumentsSearch, IntegrationScopes.DocumentsDownload,
            IntegrationScopes.DocumentsUpdate
        }).ToArray();

        static readonly IntegrationClientProfile CapturePointProfile =
            new IntegrationClientProfile(CapturePointId, CapturePointContractId,
                IntegrationKey.CapturePointScheme, CapturePointId, "CapturePoint connection",
                "cp_", "CapturePoint", "CapturePoint.pdf", CapturePointScopes);
        /// <summary>
        /// Paige shares CapturePoint's scopes but uses the general contract, the API-connection key
        /// scheme and the owner value "client".
        /// </summary>
        static readonly IntegrationClientProfile PaigeProfile =
            new IntegrationClientProfile(PaigeId, GeneralContractId,
                IntegrationKey.ApiConnectionScheme, "client", "Paige connection",
                "paige_", "Paige", "Paige.pdf", CapturePointScopes);
        static readonly IntegrationClientProfile CustomProfile =
            new IntegrationClientProfile(CustomId, GeneralContractId,
                IntegrationKey.ApiConnectionScheme, "client", "API connection", "api_",
                "API Connection", "API-Connection.pdf", CustomScopes);

        public static IntegrationClientProfile CapturePoint
        {
            get { return CapturePointProfile; }
        }

        public static IntegrationClientProfile Custom
        {
            get { return CustomProfile; }
        }

        public static IntegrationClientProfile Get(string profileId)
        {
            // Null, empty or whitespace ids fall back to capturepoint; other ids are trimmed and
            // matched case-sensitively, so " paige " resolves but "Paige" throws.
            var normalized = string.IsNullOrWhiteSpace(profileId) ? CapturePointId :
                profileId.Trim();
            if (string.Equals(normalized, CapturePointId, StringComparison.Ordinal))
            {
                return CapturePointProfile;
            }
            if (string.Equals(normalized, PaigeId, StringComparison.Ordinal))
            {
                return PaigeProfile;
            }
            if (string.Equals(normalized, CustomId, StringComparison.Ordinal))
            {
                return CustomProfile;
            }
            throw new ArgumentException("The API connection profile is not supported.",
                "profileId");
        }

        public static bool IsClientValueOwner(string value)
        {
            // Accepts "capturepoint" and "client"; paige and custom both use "client", so this
            // covers the owner value of each profile.
            return string.Equals(value, CapturePointProfile.ClientValueOwner, StringComparison.Ordinal) ||
                string.Equals(value, CustomProfile.ClientValueOwner, StringComparison.Ordinal);
        }
    }
}
