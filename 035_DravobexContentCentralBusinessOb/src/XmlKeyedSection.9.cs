/*
 * Holds three groups of settings nested in XmlKeyedSection, each stored as one XML document in a
 * row keyed by its section name. MailSettings exposes mail and OAuth values and encrypts secrets
 * through RijndaelEnhancedFips. It saves refreshed OAuth token ciphertext with an optimistic
 * check: it hashes the stored token ciphertext into a generation string and rejects the save when
 * that differs from the expected generation. It then writes with an UPDATE that matches only the
 * exact XML it read, and retries if another writer got in first. SearchSettings and SystemFolders
 * load their row when constructed, creating and saving a default row when none exists, and rebuild
 * the whole XML on SaveSettings. SearchSettings also has a read-only snapshot form that refuses to
 * save.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using System.Xml;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
  /// <summary>
  /// Stores XmlKeyedSection
  /// </summary>
public partial class XmlKeyedSection : esXmlKeyedSection
{
    #region Mail Settings

    public partial class MailSettings
    {
        /// <summary>
        /// Persists the current oauth2AccessTokenEncrypted and oauth2RefreshTokenEncrypted only
        /// while the stored row still holds the tokens the refresh started from.
        /// expectedOAuthTokenGeneration is the OAuthTokenGeneration read before the tokens were
        /// replaced. A mismatch against the stored tokens throws, so a slower refresh cannot
        /// overwrite a newer one. Other elements of the stored XML are kept as the row has them,
        /// not replaced by this instance's values.
        /// </summary>
        internal void SaveOAuthTokens(string expectedOAuthTokenGeneration)
        {
            // An empty expectation decodes to zero bytes and could never equal a 32-byte
            // generation, so it would otherwise be reported as a stale refresh; it is rejected
            // here with a clearer message.
            if (string.IsNullOrEmpty(expectedOAuthTokenGeneration))
            {
                throw new ArgumentException("The prior OAuth token generation is required.", "expectedOAuthTokenGeneration");
            }

            // Runs up to five read-merge-write rounds. Each round reloads the row, so the merge is
            // always based on the latest stored XML. A round repeats only when the conditional
            // UPDATE matched no row because the XML changed after it was read.
            for (int attempt = 0; attempt < 5; attempt++)
            {
                XmlKeyedSection latest = new XmlKeyedSection();
                // A missing row is an error rather than a reason to create one, because the
                // generation check needs stored tokens to compare against.
                if (!latest.LoadByPrimaryKey(sXmlSectionMailSettings))
                {
                    throw new InvalidOperationException("Mail settings no longer exist.");
                }
                // This exact text is what the conditional UPDATE must still find in the row, so it
                // is kept unchanged next to the merged result.
                string latestXml = latest.XmlKeyValuePairs;
                string mergedXml;
                // Fails only when the stored tokens hash to a different generation, meaning
                // another save already replaced them; retrying could not help, so it throws at
                // once.
                if (!TryMergeOAuthTokenCiphertext(
                    latestXml,
                    expectedOAuthTokenGeneration,
                    oauth2AccessTokenEncrypted,
                    oauth2RefreshTokenEncrypted,
                    out mergedXml))
                {
                    throw new InvalidOperationException("A newer OAuth token refresh already completed; this stale refresh was not saved.");
                }
                // Identical text means the row already holds these tokens, so no UPDATE is issued;
                // the loaded-token fields are still set so they match what is stored.
                if (string.Equals(latestXml, mergedXml, StringComparison.Ordinal))
                {
                    loadedOAuth2AccessTokenEncrypted = oauth2AccessTokenEncrypted;
                    loadedOAuth2RefreshTokenEncrypted = oauth2RefreshTokenEncrypted;
                    return;
                }
                // On success the in-memory section text is set to exactly what was written, so it
                // matches the row; on false the loop reloads and tries again.
                if (TryCompareAndSwap(latestXml, mergedXml))
                {
                    loadedOAuth2AccessTokenEncrypted = oauth2AccessTokenEncrypted;
                    loadedOAuth2RefreshTokenEncrypted = oauth2RefreshTokenEncrypted;
                    xks.XmlKeyValuePairs = mergedXml;
                    return;
                }
            }

            // Reached only after five rounds in which the row changed between the read and the
            // conditional UPDATE.
            throw new InvalidOperationException("Mail settings changed repeatedly while OAuth tokens were refreshed. Try sending again.");
        }

        /// <summary>
        /// Writes mergedXml only if the row's XML is still exactly originalXml, and returns whether
        /// the write happened. Converting both sides to varbinary compares raw bytes, so texts that
        /// a collation would treat as equal, for example ones differing only in letter case, do not
        /// count as unchanged. Zero rows means another writer changed the row first.
        /// </summary>
        private static bool TryCompareAndSwap(string originalXml, string mergedXml)
        {
            MySqlParameterCollection parameters = new MySqlParameterCollection();
            parameters.Add("@id", SqlDbType.NVarChar, 50).Value = sXmlSectionMailSettings;
            parameters.Add("@mergedXml", SqlDbType.NVarChar, -1).Value = mergedXml;
            parameters.Add("@originalXml", SqlDbType.NVarChar, -1).Value = originalXml;
            int rows = SQLHelper.ExecuteNonQuery(
                DB.EsDefaultConnectionString,
                @"UPDATE [dbo].[XmlKeyedSection]
SET [XmlKeyValuePairs] = @mergedXml
WHERE [Id] = @id
  AND CONVERT(varbinary(max), [XmlKeyValuePairs]) = CONVERT(varbinary(max), @originalXml)",
                parameters);
            // A single Id should match at most one row, so a larger count is thrown as an error
            // instead of being treated as success.
            if (rows > 1)
            {
                throw new InvalidOperationException("The mail settings update affected an unexpected number of rows.");
            }
            return rows == 1;
        }

        /// <summary>
        /// Reads the token ciphertext from latestXml and hashes it the same way as
        /// OAuthTokenGeneration, then compares that with the expected generation. Only on a match
        /// does it return latestXml with the two token elements replaced. On a mismatch mergedXml
        /// is null and the result is false. Malformed XML or a wrong root name throws from the
        /// reader instead.
        /// </summary>
        internal static bool TryMergeOAuthTokenCiphertext(
            string latestXml,
            string expectedOAuthTokenGeneration,
            string accessTokenEncrypted,
            string refreshTokenEncrypted,
            out string mergedXml)
        {
            string latestAccessTokenEncrypted, latestRefreshTokenEncrypted;
            ReadOAuthTokenCiphertext(latestXml, out latestAccessTokenEncrypted, out latestRefreshTokenEncrypted);
            if (!FixedTimeEquals(
                expectedOAuthTokenGeneration,
                ComputeOAuthTokenGeneration(latestAccessTokenEncrypted, latestRefreshTokenEncrypted)))
            {
                mergedXml = null;
                return false;
            }
            mergedXml = MergeOAuthTokenCiphertext(latestXml, accessTokenEncrypted, refreshTokenEncrypted);
            return true;
        }

        /// <summary>
        /// Gives the generation of the tokens stored in an XML text. A missing token element counts
        /// as an empty string, so XML without tokens gives the same generation as an instance whose
        /// token fields are null or empty.
        /// </summary>
        internal static string GetOAuthTokenGenerationFromXml(string xml)
        {
            string accessTokenEncrypted, refreshTokenEncrypted;
            ReadOAuthTokenCiphertext(xml, out accessTokenEncrypted, out refreshTokenEncrypted);
            return ComputeOAuthTokenGeneration(accessTokenEncrypted, refreshTokenEncrypted);
        }

        /// <summary>
        /// Replaces or adds the two token elements and leaves every other element of latestXml in
        /// place. This document does not preserve whitespace, so the returned text can differ from
        /// latestXml in whitespace between elements even when the token values are unchanged.
        /// </summary>
        internal static string MergeOAuthTokenCiphertext(
            string latestXml,
            string accessTokenEncrypted,
            string refreshTokenEncrypted)
        {
            // Clearing XmlResolver stops loading from resolving external entities or DTD
            // references.
            XmlDocument xmlDoc = new XmlDocument
            {
                XmlResolver = null
            };
            xmlDoc.LoadXml(latestXml);
            // The root must carry the mail-settings section name; any other root means the text is
            // not mail settings, and token elements would be added to the wrong document.
            if (xmlDoc.DocumentElement == null
                || !string.Equals(xmlDoc.DocumentElement.Name, sXmlSectionMailSettings, StringComparison.Ordinal))
            {
                throw new InvalidOperationException("The saved mail settings XML is invalid.");
            }

            SetXmlValue(xmlDoc, sXmlKeyOAuth2AccessToken, accessTokenEncrypted);
            SetXmlValue(xmlDoc, sXmlKeyOAuth2RefreshToken, refreshTokenEncrypted);
            return xmlDoc.OuterXml;
        }

        /// <summary>
        /// Overlays desiredXml onto latestXml for the listed keys only. Each key present in desired
        /// replaces or adds that element's text in latest, and a key absent from desired keeps
        /// latest's value. Elements outside the list stay as latest has them. For example, if
        /// desired holds only SmtpHost and Port, just those two change. Both inputs must be valid
        /// mail-settings XML, or LoadMailSettingsXml throws.
        /// </summary>
        internal static string MergeKnownSettings(string latestXml, string desiredXml)
        {
            XmlDocument latest = LoadMailSettingsXml(latestXml);
            XmlDocument desired = LoadMailSettingsXml(desiredXml);
            foreach (string key in KnownSettingKeys)
            {
                XmlElement node = desired.DocumentElement[key];
                if (node != null)
                {
                    SetXmlValue(latest, key, node.InnerText);
                }
            }
            return latest.OuterXml;
        }

        /// <summary>
        /// The element names MergeKnownSettings copies; an element not named here is never taken
        /// from the desired XML.
        /// </summary>
        private static readonly string[] KnownSettingKeys = new[]
        {
            "FromName", "FromAddress", "AlwaysUseServerDefinedFromAddress",
            "SmtpHost", "Username", "Password", "Port", "UseSSL", "UseTLS",
            "EmailServerType", "OAuth2Provider", "OAuth2DirectoryId",
            "OAuth2ApplicationId", "OAuth2ClientSecret", "OAuth2AccessToken",
            "OAuth2RefreshToken"
        };

        /// <summary>
        /// Keeps whitespace so merged output retains the stored formatting apart from replaced
        /// values; the resolver is cleared and the root name checked as in the other loaders.
        /// </summary>
        private static XmlDocument LoadMailSettingsXml(string xml)
        {
            XmlDocument document = new XmlDocument
            {
                PreserveWhitespace = true,
                XmlResolver = null
            };
            document.LoadXml(xml);
            if (document.DocumentElement == null
                || !string.Equals(document.DocumentElement.Name, sXmlSectionMailSettings, StringComparison.Ordinal))
            {
                throw new InvalidOperationException("The saved mail settings XML is invalid.");
            }
            return document;
        }

        private static void ReadOAuthTokenCiphertext(
            string xml,
            out string accessToken,
            out string refreshToken)
        {
            XmlDocument xmlDoc = new XmlDocument
            {
                XmlResolver = null
            };
            xmlDoc.LoadXml(xml);
            if (xmlDoc.DocumentElement == null
                || !string.Equals(xmlDoc.DocumentElement.Name, sXmlSectionMailSettings, StringComparison.Ordinal))
            {
                throw new InvalidOperationException("The saved mail settings XML is invalid.");
            }
            // The indexer returns the first child element with that name, or null when there is
            // none.
            XmlElement accessNode = xmlDoc.DocumentElement[sXmlKeyOAuth2AccessToken];
            XmlElement refreshNode = xmlDoc.DocumentElement[sXmlKeyOAuth2RefreshToken];
            // Missing token elements come back as empty strings, never null, which keeps the
            // generation hash consistent with null in-memory fields.
            accessToken = accessNode == null ? string.Empty : accessNode.InnerText;
            refreshToken = refreshNode == null ? string.Empty : refreshNode.InnerText;
        }

        /// <summary>
        /// Each value is prefixed with its length, so the split between the two tokens is part of
        /// the hashed text. Access "ab" with refresh "c" gives "2:ab1:c", while "a" with "bc" gives
        /// "1:a2:bc", so moving characters between tokens changes the generation. Null counts as
        /// empty. The result is the base64 form of the 32-byte SHA-256 digest, a 44-character
        /// string.
        /// </summary>
        private static string ComputeOAuthTokenGeneration(string accessToken, string refreshToken)
        {
            string material = (accessToken ?? string.Empty).Length + ":" + (accessToken ?? string.Empty)
                + (refreshToken ?? string.Empty).Length + ":" + (refreshToken ?? string.Empty);
            using (SHA256 sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(material)));
            }
        }

        /// <summary>
        /// Decodes both base64 strings and compares the bytes. Null input, non-base64 input or
        /// differing lengths return false.
        /// </summary>
        private static bool FixedTimeEquals(string left, string right)
        {
            if (left == null || right == null)
            {
                return false;
            }
            byte[] a, b;
            try
            {
                a = Convert.FromBase64String(left);
                b = Convert.FromBase64String(right);
            }
            catch (FormatException)
            {
                return false;
            }
            if (a.Length != b.Length)
            {
                return false;
            }
            int difference = 0;
            // Every byte pair's XOR is ORed into one value instead of stopping at the first
            // difference, so each equal-length comparison reads all bytes.
            for (int i = 0; i < a.Length; i++)
            {
                difference |= a[i] ^ b[i];
            }
            return difference == 0;
        }

        /// <summary>
        /// Accepts only text that names a member of T, ignoring case. Enum.TryParse also accepts
        /// numeric text and comma lists; IsDefined drops values that are not members, and the final
        /// name check drops numbers that happen to be defined. For example "1" fails even if a
        /// member has value 1, while "smtp" passes for a member named SMTP. On false, parsed may
        /// still hold a value and must be ignored.
        /// </summary>
        private static bool TryParseNamedEnum<T>(string value, out T parsed) where T : struct
        {
            if (!Enum.TryParse(value, true, out parsed) || !Enum.IsDefined(typeof(T), parsed))
            {
                return false;
            }
            return Enum.GetNames(typeof(T)).Any(name => string.Equals(
                name,
                value,
                StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Sets the text of the root's first child element with that name, appending a new element
        /// at the end when none exists; a null value is written as an empty element.
        /// </summary>
        private static void SetXmlValue(XmlDocument xmlDoc, string elementName, string value)
        {
            XmlElement node = xmlDoc.DocumentElement[elementName];
            if (node == null)
            {
                node = xmlDoc.CreateElement(elementName);
                xmlDoc.DocumentElement.AppendChild(node);
            }
            node.InnerText = value ?? string.Empty;
        }

        public string FromName { get { return fromName; } set { fromName = value; } }
        public string FromAddress { get { return fromAddress; } set { fromAddress = value; } }
        public bool AlwaysUseServerDefinedFromAddress { get { return alwaysUseServerDefinedFromAddress; } set { alwaysUseServerDefinedFromAddress = value; } }

        public string SmtpHost { get { return smtpHost; } set { smtpHost = value; } }
        public int Port { get { return port; } set { port = value; } }
        public bool UseSSL { get; set; }
        public bool UseTLS { get; set; }
        /// <summary>The SMTP encryption the administrator selects, derived from the effective
        /// port together with the preserved legacy flags (<see cref="SmtpConnectionSecurityMap"/>).</summary>
        public SmtpConnectionSecurity ConnectionSecurity
        {
            get
            {
                // Recomputed from the flags and the effective port on every read, so changing
                // SmtpHost or Port can change the result without touching the flags.
                int effective = SmtpConnectionSecurityMap.EffectivePort(SmtpHost, Port);
                return SmtpConnectionSecurityMap.FromFlags(UseSSL, UseTLS, effective);
            }
            set
            {
                bool useSsl, useTls;
                // Only the two flags are written; Port is left alone, so the value read back
                // afterwards still depends on the current port.
                SmtpConnectionSecurityMap.ToFlags(value, out useSsl, out useTls);
                UseSSL = useSsl;
                UseTLS = useTls;
            }
        }
        public string Username { get { return username; } set { username = value; } }

        public string PassWordEncrypted { get { return passWordEncrypted; } set { passWordEncrypted = value; } }
        public string PassWordClearText
        {
            // Decrypts on every read and encrypts on every write with passPhrase and initVector;
            // only the ciphertext is kept, in passWordEncrypted.
            get { return NetExt.Security.Cryptography.RijndaelEnhancedFips.QuickDecrypt(PassWordEncrypted, passPhrase, initVector); }
            set { PassWordEncrypted = NetExt.Security.Cryptography.RijndaelEnhancedFips.QuickEncrypt(value, passPhrase, initVector); }
        }
        public string EmailServerType
        {
            get { return emailServerType; }
            set { emailServerType = value; }
        }

        public OutgoingEmailServerType EmailServerTypeEnum
        {
             get{ 
                 // Enum.Parse here is case-sensitive and throws for null, empty or unknown text,
                 // unlike TryParseNamedEnum.
                 OutgoingEmailServerType type = (OutgoingEmailServerType)(Enum.Parse(typeof(OutgoingEmailServerType), emailServerType));
                 return type;
             }
        }

        public string OAuth2Provider
        {
            get { return oauth2Provider; }
            set { oauth2Provider = value; }
        }

        public OAuth2ProviderType OAuth2ProviderEnum
        {
            get
            {
                // Same strict parse as EmailServerTypeEnum; a null or unrecognized provider text
                // throws.
                OAuth2ProviderType type = (OAuth2ProviderType)(Enum.Parse(typeof(OAuth2ProviderType), oauth2Provider));
                return type;
            }
        }

        public string OAuth2DirectoryId
        {
            get { return oauth2DirectoryId; }
            set { oauth2DirectoryId = value; }
        }

        public string OAuth2ApplicationId
        {
            get { return oauth2ApplicationId; }
            set { oauth2ApplicationId = value; }
        }

        public string OAuth2ClientSecret
        {
            // The secret exists in memory only as ciphertext; each read decrypts it again.
            get { return NetExt.Security.Cryptography.RijndaelEnhancedFips.QuickDecrypt(oauth2ClientSecretEncrypted, passPhrase, initVector); }
            set { oauth2ClientSecretEncrypted = NetExt.Security.Cryptography.RijndaelEnhancedFips.QuickEncrypt(value, passPhrase, initVector); }
        }

        public string OAuth2AccessToken
        {
            get { return NetExt.Security.Cryptography.RijndaelEnhancedFips.QuickDecrypt(oauth2AccessTokenEncrypted, passPhrase, initVector); }
            // Assigning a token changes oauth2AccessTokenEncrypted and therefore
            // OAuthTokenGeneration, so the generation passed to SaveOAuthTokens must be read
            // before this setter runs.
            set { oauth2AccessTokenEncrypted = NetExt.Security.Cryptography.RijndaelEnhancedFips.QuickEncrypt(value, passPhrase, initVector); }
        }

        public string OAuth2RefreshToken
        {
            get { return NetExt.Security.Cryptography.RijndaelEnhancedFips.QuickDecrypt(oauth2RefreshTokenEncrypted, passPhrase, initVector); }
            set { oauth2RefreshTokenEncrypted = NetExt.Security.Cryptography.RijndaelEnhancedFips.QuickEncrypt(value, passPhrase, initVector); }
        }

        public string OAuthTokenGeneration
        {
            // Hashes the in-memory ciphertext in the same way as the stored XML is hashed, so it
            // equals GetOAuthTokenGenerationFromXml for XML holding the same ciphertext.
            get { return ComputeOAuthTokenGeneration(oauth2AccessTokenEncrypted, oauth2RefreshTokenEncrypted); }
        }

        public bool EmailServerIsDefined
        {
            get
            {
                // SMTP needs only a host. Any other server type parses OAuth2Provider, which
                // throws if it is unset. Azure then needs directory, application id and client
                // secret, and every other provider needs directory and secret. Reading
                // OAuth2ClientSecret decrypts it on each check.
                if (EmailServerTypeEnum == OutgoingEmailServerType.SMTP)
                {
                    return !string.IsNullOrEmpty(SmtpHost);
                }
                else if (OAuth2ProviderEnum == OAuth2ProviderType.Azure)
                {
                    return (!string.IsNullOrEmpty(OAuth2DirectoryId) &&
                        !string.IsNullOrEmpty(OAuth2ApplicationId) &&
                        !string.IsNullOrEmpty(OAuth2ClientSecret));
                }
                else
                {
                    return (!string.IsNullOrEmpty(OAuth2DirectoryId) &&
                        !string.IsNullOrEmpty(OAuth2ClientSecret));
                }
            }
        }
    }
    #endregion Mail Settings

    #region Search Settings

    /// <summary>
    /// The public constructor binds to the database row and can save. LoadReadOnly builds a
    /// snapshot from XML text that keeps defaults for anything absent and throws on SaveSettings.
    /// </summary>
    public class SearchSettings
    {
        private const string sXmlKeyAllowStemming = "AllowStemming";
        private const string sXmlKeyAppendWildcardToChoiceLists = "AppendWildcardToChoiceLists";
        private const string sXmlKeyCatalogDropDownSize = "CatalogDropDownSize";
        private const string sXmlKeyAlwaysUseDtSearch = "AlwaysUseDtSearch";
        private const string sXmlKeyUseExactMatchWithFieldOnlySearch = "UseExactMatchWithFieldOnlySearch";
        private const string sXmlKeyUseWholeWordMatchWithFieldOnlySearch = "UseWholeWordMatchWithFieldOnlySearch";
        private const string sXmlKeyIgnoreBooleanKeywordsWithFieldOnlySearch = "IgnoreBooleanKeywordsWithFieldOnlySearch";
        private const string sXmlKeyTargetSpecificNumberOfFullTextSearchResults = "TargetSpecificNumberOfFullTextSearchResults";
        private const string sXmlKeyFullTextSearchResultsToTarget = "FullTextSearchResultsToTarget";
        private const string sXmlKeySemanticSearchEnabled = "SemanticSearchEnabled";
        private const string sXmlKeySemanticSearchTier = "SemanticSearchTier";
        private const string sXmlKeySemanticSearchCandidateCount = "SemanticSearchCandidateCount";
        private const string sXmlKeySynonymCharacter = "SynonymCharacter";
        private XmlKeyedSection xks;
        /// <summary>
        /// Set only by the snapshot constructor; such an instance has no xks, so SaveSettings must
        /// refuse before touching it.
        /// </summary>
        private readonly bool readOnly;
        

        /// <summary>
        /// These defaults apply when the stored XML lacks an element, and they are what a newly
        /// created row is saved with.
        /// </summary>
        private bool allowStemming = true;
        private bool appendWildcardToChoiceLists = false;
        private int catalogDropDownSize = 5;
        private string synonymCharacter = "&";
        private bool alwaysUseDtSearch = false;
        private bool useExactMatchWithFieldOnlySearch = false;
        private bool useWholeWordMatchWithFieldOnlySearch = false;
        private bool ignoreBooleanKeywordsWithFieldOnlySearch = false;
        private bool targetSpecificNumberOfFullTextSearchResults = false;
        private int fullTextSearchResultsToTarget = 100;
        private bool semanticSearchEnabled = false;
        private string semanticSearchTier = "Fast";
        private int semanticSearchCandidateCount = 300;

        /// <summary>
        /// Reads the section XML through LoadXmlReadOnly with the given timeout and cancellation
        /// token; a null result leaves the snapshot with default values only.
        /// </summary>
        public static XmlKeyedSection.SearchSettings LoadReadOnly(int timeoutSeconds, System.Threading.CancellationToken cancellationToken)
        {
            return new XmlKeyedSection.SearchSettings(XmlKeyedSection.LoadXmlReadOnly(sXmlSectionSearchSettings, timeoutSeconds, cancellationToken));
        }

        private SearchSettings(string xml)
        {
            readOnly = true;
            if (xml != null)
            {
                ReadSettings(xml);
            }
        }

        public SearchSettings()
        {
            xks = new XmlKeyedSection();
            Init();
        }

        /// <summary>
        /// When no row exists, AddNew followed by SaveSettings stores the field defaults, because
        /// ReadSettings has not run yet. The row's XML is then read back, so a new row and an
        /// existing one follow the same path.
        /// </summary>
        private void Init()
        {
            xks = new XmlKeyedSection();
            if (!xks.LoadByPrimaryKey(sXmlSectionSearchSettings))
            {
                xks.AddNew();
                SaveSettings();
            }

            ReadSettings(xks.XmlKeyValuePairs);
        }

        private void ReadSettings(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            // AllowStemming is read without a null check, so the XML must contain it; every later
            // element is optional and keeps its default when absent. Boolean.Parse ignores case,
            // so the True and False that GetXml writes read back.
            AllowStemming = Boolean.Parse(doc.DocumentElement[sXmlKeyAllowStemming].InnerText);
            XmlElement node = doc.DocumentElement[sXmlKeyAppendWildcardToChoiceLists];
            if (node != null)
            {
                AppendWildcardToChoiceLists = Boolean.Parse(node.InnerText);
            }
            node = doc.DocumentElement[sXmlKeyCatalogDropDownSize];
            if (node != null)
            {
                // Int32.Parse throws on non-numeric text, unlike the candidate count below, which
                // is skipped when it does not parse.
                CatalogDropDownSize = Int32.Parse(node.InnerText);
            }

            node = doc.DocumentElement[sXmlKeyAlwaysUseDtSearch];
            if (node != null)
            {
                AlwaysUseDtSearch = Boolean.Parse(node.InnerText);
            }

            node = doc.DocumentElement[sXmlKeyUseExactMatchWithFieldOnlySearch];
            if (node != null)
            {
                UseExactMatchWithFieldOnlySearch = Boolean.Parse(node.InnerText);
            }

            node = doc.DocumentElement[sXmlKeyUseWholeWordMatchWithFieldOnlySearch];
            if (node != null)
            {
                UseWholeWordMatchWithFieldOnlySearch = Boolean.Parse(node.InnerText);
            }

            node = doc.DocumentElement[sXmlKeyIgnoreBooleanKeywordsWithFieldOnlySearch];
            if (node != null)
            {
                IgnoreBooleanKeywordsWithFieldOnlySearch = Boolean.Parse(node.InnerText);
            }

            node = doc.DocumentElement[sXmlKeySynonymCharacter];
            if (node != null)
            {
                SynonymCharacter = node.InnerText;
            }

            node = doc.DocumentElement[sXmlKeyTargetSpecificNumberOfFullTextSearchResults];
            if (node != null)
            {
                TargetSpecificNumberOfFullTextSearchResults = Boolean.Parse(node.InnerText);
            }
            node = doc.DocumentElement[sXmlKeyFullTextSearchResultsToTarget];
            if (node != null)
            {
                FullTextSearchResultsToTarget = Int32.Parse(node.InnerText);
            }

            node = doc.DocumentElement[sXmlKeySemanticSearchEnabled];
            if (node != null)
            {
                SemanticSearchEnabled = Boolean.Parse(node.InnerText);
            }
            node = doc.DocumentElement[sXmlKeySemanticSearchTier];
            // An unknown tier is ignored and the current value kept, whereas the
            // SemanticSearchTier setter throws on it; the comparison is case-sensitive.
            if (node != null
                && (node.InnerText == "Fast" || node.InnerText == "HigherAccuracy"))
            {
                SemanticSearchTier = node.InnerText;
            }
            node = doc.DocumentElement[sXmlKeySemanticSearchCandidateCount];
            int legacySetting;
            // A parsable count is clamped to 50..1000: 20 becomes 50, 5000 becomes 1000, 300 stays
            // 300. Unparsable text leaves the current value.
            if (node != null && int.TryParse(node.InnerText, out legacySetting))
            {
                SemanticSearchCandidateCount = Math.Max(50, Math.Min(1000, legacySetting));
            }
        }

        /// <summary>
        /// Rebuilds the whole section from the current properties and writes every element each
        /// time, so a save also adds elements that an older row lacked.
        /// </summary>
        private string GetXml()
        {
            XmlDocument doc = new XmlDocument();
            XmlNode parent = doc.CreateNode(XmlNodeType.Element, sXmlSectionSearchSettings, "");
            doc.AppendChild(parent);
            XmlNode node = doc.CreateNode(XmlNodeType.Element, sXmlKeyAllowStemming, "");
            node.InnerText = AllowStemming.ToString();
            doc.DocumentElement.AppendChild(node);
            node = doc.CreateNode(XmlNodeType.Element, sXmlKeyAppendWildcardToChoiceLists, "");
            node.InnerText = AppendWildcardToChoiceLists.ToString();
            doc.DocumentElement.AppendChild(node);
            node = doc.CreateNode(XmlNodeType.Element, sXmlKeyCatalogDropDownSize, "");
            node.InnerText = CatalogDropDownSize.ToString();
            doc.DocumentElement.AppendChild(node);
            node = doc.CreateNode(XmlNodeType.Element, sXmlKeySynonymCharacter, "");
            // SynonymCharacter must be non-null here, because ToString is called on it.
            node.InnerText = SynonymCharacter.ToString();
            doc.DocumentElement.AppendChild(node);

            node = doc.CreateNode(XmlNodeType.Element, sXmlKeyAlwaysUseDtSearch, "");
            node.InnerText = AlwaysUseDtSearch.ToString();
            doc.DocumentElement.AppendChild(node);

            node = doc.CreateNode(XmlNodeType.Element, sXmlKeyUseExactMatchWithFieldOnlySearch, "");
            node.InnerText = UseExactMatchWithFieldOnlySearch.ToString();
            doc.DocumentElement.AppendChild(node);

            node = doc.CreateNode(XmlNodeType.Element, sXmlKeyUseWholeWordMatchWithFieldOnlySearch, "");
            node.InnerText = UseWholeWordMatchWithFieldOnlySearch.ToString();
            doc.DocumentElement.AppendChild(node);

            node = doc.CreateNode(XmlNodeType.Element, sXmlKeyIgnoreBooleanKeywordsWithFieldOnlySearch, "");
            node.InnerText = IgnoreBooleanKeywordsWithFieldOnlySearch.ToString();
            doc.DocumentElement.AppendChild(node);

            node = doc.CreateNode(XmlNodeType.Element, sXmlKeyTargetSpecificNumberOfFullTextSearchResults, "");
            node.InnerText = TargetSpecificNumberOfFullTextSearchResults.ToString();
            doc.DocumentElement.AppendChild(node);
            node = doc.CreateNode(XmlNodeType.Element, sXmlKeyFullTextSearchResultsToTarget, "");
            node.InnerText = FullTextSearchResultsToTarget.ToString();
            doc.DocumentElement.AppendChild(node);

            node = doc.CreateNode(XmlNodeType.Element, sXmlKeySemanticSearchEnabled, "");
            node.InnerText = SemanticSearchEnabled.ToString();
            doc.DocumentElement.AppendChild(node);
            node = doc.CreateNode(XmlNodeType.Element, sXmlKeySemanticSearchTier, "");
            node.InnerText = SemanticSearchTier;
            doc.DocumentElement.AppendChild(node);
            node = doc.CreateNode(XmlNodeType.Element, sXmlKeySemanticSearchCandidateCount, "");
            node.InnerText = SemanticSearchCandidateCount.ToString();
            doc.DocumentElement.AppendChild(node);

            return doc.OuterXml;
        }

        /// <summary>
        /// Overwrites the row with the full XML from GetXml; for the snapshot form it throws before
        /// any write.
        /// </summary>
        public void SaveSettings()
        {
            if (readOnly)
            {
                throw new InvalidOperationException("Cannot save a read-only settings snapshot.");
            }
            xks.Id = sXmlSectionSearchSettings;
            xks.XmlKeyValuePairs = GetXml();
            xks.Save();
        }


        public bool AllowStemming
        {
            get { return allowStemming; }
            set { allowStemming = value; }
        }

        /// <summary>
        /// Determines whether a wildcard is appended to field choice values immediately before execution of a query.
        /// </summary>
        public bool AppendWildcardToChoiceLists
        {
            get { return appendWildcardToChoiceLists; }
            set { appendWildcardToChoiceLists = value; }
        }

        public int CatalogDropDownSize
        {
            get { return catalogDropDownSize; }
            set { catalogDropDownSize = value; }
        }

        /// <summary>
        /// The character to use in search syntax to indicate a synonym.  By default, the built-in ampersand (&) symbol is user.
        /// </summary>
        public string SynonymCharacter
        {
            get { return synonymCharacter; }
            set { synonymCharacter = value; }
        }

        /// <summary>
        /// Determines if the system should always use DT Search.
        /// </summary>
        public bool AlwaysUseDtSearch
        {
            get { return alwaysUseDtSearch; }
            set { alwaysUseDtSearch = value; }
        }

        public bool UseExactMatchWithFieldOnlySearch
        {
            get { return useExactMatchWithFieldOnlySearch; }
            set { useExactMatchWithFieldOnlySearch = value; }
        }

        public bool UseWholeWordMatchWithFieldOnlySearch
        {
            get { return useWholeWordMatchWithFieldOnlySearch; }
            set { useWholeWordMatchWithFieldOnlySearch = value; }
        }

        public bool IgnoreBooleanKeywordsWithFieldOnlySearch
        {
            get { return ignoreBooleanKeywordsWithFieldOnlySearch; }
            set { ignoreBooleanKeywordsWithFieldOnlySearch = value; }
        }

        public bool TargetSpecificNumberOfFullTextSearchResults
        {
            get { return targetSpecificNumberOfFullTextSearchResults; }
            set { targetSpecificNumberOfFullTextSearchResults = value; }
        }

        public int FullTextSearchResultsToTarget
        {
            get { return fullTextSearchResultsToTarget; }
            set { fullTextSearchResultsToTarget = value; }
        }

        public bool SemanticSearchEnabled
        {
            get { return semanticSearchEnabled; }
            set { semanticSearchEnabled = value; }
        }

        public string SemanticSearchTier
        {
            get { return semanticSearchTier; }
            set
            {
                // Only the exact, case-sensitive values Fast and HigherAccuracy are allowed.
                if (value != "Fast" && value != "HigherAccuracy")
                {
                    throw new ArgumentOutOfRangeException("value", "Search tier is invalid.");
                }
                semanticSearchTier = value;
            }
        }
        public int SemanticSearchCandidateCount
        {
            get { return semanticSearchCandidateCount; }
            // Out-of-range values are clamped instead of rejected: setting 10 stores 50 and 2000
            // stores 1000.
            set { semanticSearchCandidateCount = Math.Max(50, Math.Min(1000, value)); }
        }
    }

    #endregion

    #region System Folders

    public partial class SystemFolders
    {
        /// <summary>
        /// Element names under the system-folders root; Init matches child element names against
        /// these exactly.
        /// </summary>
        private const string sXmlKeyPostScanQueue = "PostScanQueue";
        private const string sXmlKeyUnprocessable = "Unprocessable";
        private const string sXmlKeyDeletedContent = "DeletedContent";
        private const string sXmlKeyIndexes = "Indexes";
        private const string sXmlKeyIncoming = "Incoming";
        private const string sXmlKeyDocuments = "Documents";
        private const string sXmlKeyReports = "Reports";
        private const string sXmlKeyThumbnails = "Thumbnails";
        private const string sXmlKeyCaptureFormTemplates = "CaptureFormTemplates";
        private const string sXmlKeyWorkflowExport = "WorkflowExport";
        private const string sXmlKeyDocumentSecondary = "DocumentSecondary";
        private const string sXmlKeyContentViewerCache = "ContentViewerCache";
        private XmlKeyedSection xks;

        /// <summary>
        /// An empty string means not configured; the PostScanQueue and Unprocessable getters treat
        /// it as the signal to store a default path.
        /// </summary>
        private string postScanQueue = "";
        private string unprocessable = "";
        private string deletedContent = "";
        private string indexes = "";
        private string incoming = "";
        private string documents = "";
        private string reports = "";
        private string thumbnails = "";
        private string captureFormTemplates = "";
        private string workflowExport = "";
        private string documentSecondary = "";
        private string contentViewerCache = "";

        public SystemFolders()
        {
            xks = new XmlKeyedSection();
            Init();
        }

        /// <summary>
        /// Loads the row, creating it with all-empty elements when missing, then copies each known
        /// child element into its property. Unknown elements are skipped, and if a name repeats,
        /// the last one wins.
        /// </summary>
        private void Init()
        {
            xks = new XmlKeyedSection();
            if (!xks.LoadByPrimaryKey(sXmlSectionSystemFolders))
            {
                xks.AddNew();
                SaveSettings();
            }

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xks.XmlKeyValuePairs);
            System.Collections.IEnumerator ie = doc.DocumentElement.ChildNodes.GetEnumerator();
            while (ie.MoveNext())
            {
                // Non-element children such as comments have names like #comment, so they match no
                // case and fall through.
                XmlNode node = ie.Current as XmlNode;
                switch (node.Name)
                {
                    case sXmlKeyPostScanQueue:
                        PostScanQueue = node.InnerText;
                        break;
                    case sXmlKeyUnprocessable:
                        Unprocessable = node.InnerText;
                        break;
                    case sXmlKeyDeletedContent:
                        DeletedContent = node.InnerText;
                        break;
                    case sXmlKeyIndexes:
                        Indexes = node.InnerText;
                        break;
                    case sXmlKeyIncoming:
                        Incoming = node.InnerText;
                        break;
                    case sXmlKeyDocuments:
                        Documents = node.InnerText;
                        break;
                    case sXmlKeyReports:
                        Reports = node.InnerText;
                        break;
                    case sXmlKeyThumbnails:
                        Thumbnails = node.InnerText;
                        break;
                    case sXmlKeyCaptureFormTemplates:
                        CaptureFormTemplates = node.InnerText;
                        break;
                    case sXmlKeyWorkflowExport:
                        WorkflowExport = node.InnerText;
                        break;
                    case sXmlKeyDocumentSecondary:
                        DocumentSecondary = node.InnerText;
                        break;
                    case sXmlKeyContentViewerCache:
                        ContentViewerCache = node.InnerText;
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the fields directly rather than through the getters, so an unset folder is saved
        /// as empty and saving never triggers the default-path logic.
        /// </summary>
        private string GetXml()
        {
            XmlDocument doc = new XmlDocument();
            XmlNode parent = doc.CreateNode(XmlNodeType.Element, sXmlSectionSystemFolders, "");
            doc.AppendChild(parent);

            XmlNode node = doc.CreateNode(XmlNodeType.Element, sXmlKeyPostScanQueue, "");
            node.InnerText = postScanQueue;
            doc.DocumentElement.AppendChild(node);

            node = doc.CreateNode(XmlNodeType.Element, sXmlKeyUnprocessable, "");
            node.InnerText = unprocessable;
            doc.DocumentElement.AppendChild(node);

            node = doc.CreateNode(XmlNodeType.Element, sXmlKeyDeletedContent, "");
            node.InnerText = deletedContent;
            doc.DocumentElement.AppendChild(node);

            node = doc.CreateNode(XmlNodeType.Element, sXmlKeyIndexes, "");
            node.InnerText = indexes;
            doc.DocumentElement.AppendChild(node);

            node = doc.CreateNode(XmlNodeType.Element, sXmlKeyIncoming, "");
            node.InnerText = incoming;
            doc.DocumentElement.AppendChild(node);

            node = doc.CreateNode(XmlNodeType.Element, sXmlKeyDocuments, "");
            node.InnerText = documents;
            doc.DocumentElement.AppendChild(node);

            node = doc.CreateNode(XmlNodeType.Element, sXmlKeyReports, "");
            node.InnerText = reports;
            doc.DocumentElement.AppendChild(node);

            node = doc.CreateNode(XmlNodeType.Element, sXmlKeyThumbnails, "");
            node.InnerText = thumbnails;
            doc.DocumentElement.AppendChild(node);

            node = doc.CreateNode(XmlNodeType.Element, sXmlKeyCaptureFormTemplates, "");
            node.InnerText = captureFormTemplates;
            doc.DocumentElement.AppendChild(node);

            node = doc.CreateNode(XmlNodeType.Element, sXmlKeyWorkflowExport, "");
            node.InnerText = workflowExport;
            doc.DocumentElement.AppendChild(node);

            node = doc.CreateNode(XmlNodeType.Element, sXmlKeyDocumentSecondary, "");
            node.InnerText = documentSecondary;
            doc.DocumentElement.AppendChild(node);

            node = doc.CreateNode(XmlNodeType.Element, sXmlKeyContentViewerCache, "");
            node.InnerText = contentViewerCache;
            doc.DocumentElement.AppendChild(node);

            return doc.OuterXml;
        }


        /// <summary>
        /// Unlike SearchSettings there is no read-only guard; every save overwrites the row with
        /// all elements.
        /// </summary>
        public void SaveSettings()
        {
            xks.Id = sXmlSectionSystemFolders;
            xks.XmlKeyValuePairs = GetXml();
            xks.Save();
        }

        public string PostScanQueue
        {
            get
            {
                // An empty value is replaced with CommonAppPath combined with System\CodingQueue.
                // The default is saved through a fresh SystemFolders that loads the stored row, so
                // only this value changes in the database and unsaved edits on this instance are
                // not written. The path is then cached here.
                if (postScanQueue.Length < 1)
                {
                    SystemFolders sf = new SystemFolders();
                    string PostScanQueue = System.IO.Path.Combine(TheSystem.CommonAppPath, @"System\CodingQueue");
                    sf.PostScanQueue = PostScanQueue;
                    sf.SaveSettings();
                    postScanQueue = PostScanQueue;
                }
                return postScanQueue;
            }
            set { postScanQueue = value; }
        }

        public string Unprocessable
        {
            get
            {
                // Same defaulting as PostScanQueue, using System\Unprocessed under CommonAppPath
                // and saving it through a freshly loaded instance.
                if (unprocessable.Length < 1)
                {
                    SystemFolders sf = new SystemFolders();
                    string strUnprocessable = System.IO.Path.Combine(TheSystem.CommonAppPath, @"System\Unprocessed");
                    sf.Unprocessable = strUnprocessable;
                    sf.SaveSettings();
                    unprocessable = strUnprocessable;
                }
                return unprocessable;
            }
            set { unprocessable = value; }
        }
    }

    #endregion
}
}
