/*
 * Keeps two groups of application settings, login/logout with its password policy and document
 * viewer options, as XML text in a keyed XmlKeyedSection row and exposes them as typed properties.
 * Each settings class loads its row by a fixed section key when constructed, and creates and saves
 * a default row first if none exists. It then reads child elements of the root into fields.
 * SaveSettings rebuilds the whole XML from the properties and saves it under the same key, and
 * because values are found by element name, the order of child elements does not matter on load.
 * LoginLogoutSettings also checks passwords, against either a default pattern or a configured
 * policy of minimum length and per-category character counts, and builds the matching text shown
 * to users.
 */
using System;
using System.Xml;

using System.IO;
using System.Collections.Generic;
using System.ServiceModel.Security;
using System.Xml.Serialization;
using Dravobex.ContentCentral.BusinessObjects.Properties;
using System.Text.RegularExpressions;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public partial class XmlKeyedSection : esXmlKeyedSection
    {
        /// <summary>
        /// Typed view of the login/logout section: fields hold the parsed values, ApplyXml fills
        /// them from XML and GetXml writes them back, so every new setting needs a key constant, a
        /// field, a property, a read branch in ApplyXml and a write step in GetXml.
        /// </summary>
        public class LoginLogoutSettings
        {
            /// <summary>
            /// Element names under the section root; ApplyXml and GetXml must use the same constant
            /// for a setting, or a saved value is silently not read back.
            /// </summary>
            private const string sXmlKeyAllowRememberUserNameAndPassword = "AllowRememberUserNameAndPassword";
            private const string sXmlKeyRememberUserName = "RememberUserName";
            private const string sXmlKeyLogoutTimerDelayInMinutes = "LogoutTimerDelayInMinutes";
            private const string sXmlKeyLogoutSameUserOnLicenseException = "LogoutSameUserOnLicenseException";
            private const string sXmlKeyExplainLicenseLogoutsToUsers = "ExplainLicenseLogoutsToUsers";
            private const string sXmlKeyAllowForgottenPasswordHandler = "AllowForgottenPasswordHandler";
            private const string sXmlKeyUseQuestionAnswerChallenge = "UseQuestionAnswerChallenge";
            private const string sXmlKeyLockUserAccountsAfterFailedAttempts = "LockUserAccountsAfterFailedAttempts";
            private const string sXmlKeyLockUserAccountsAfterFailedAttemptsCount = "LockUserAccountsAfterFailedAttemptsCount";
            private const string sXmlKeySafeReferrerDomains = "SafeReferrerDomains";
            private const string sXmlKeyLoginPageStaticLink1Url = "LoginPageStaticLink1Url";
            private const string sXmlKeyLoginPageStaticLink1InnerHtml = "LoginPageStaticLink1InnerHtml";
            private const string sXmlKeyMfaRequired = "MfaRequired";
            private const string sXmlKeySsoPrimary = "SsoPrimary";
            private const string sXmlKeyRemoveCustomMetadataFromPdfDownloads = "RemoveCustomMetadataFromPdfDownloads";
            private const string sXmlKeyRemoveStandardPropertiesFromPdfDownloads = "RemoveStandardPropertiesFromPdfDownloads";
            private const string sXmlKeyPasswordPolicyEnabled = "PasswordPolicyEnabled";
            private const string sXmlKeyPasswordPolicyMinimumLength = "PasswordPolicyMinimumLength";
            private const string sXmlKeyPasswordPolicyEnforceComplexity = "PasswordPolicyEnforceComplexity";
            private const string sXmlKeyPasswordPolicyComplexityNumberCount = "PasswordPolicyComplexityNumberCount";
            private const string sXmlKeyPasswordPolicyComplexityUpperCaseCount = "PasswordPolicyComplexityUpperCaseCount";
            private const string sXmlKeyPasswordPolicyComplexityLowerCaseCount = "PasswordPolicyComplexityLowerCaseCount";
            private const string sXmlKeyPasswordPolicyComplexitySpecialCharCount = "PasswordPolicyComplexitySpecialCharCount";
            private const string sXmlKeyPasswordPolicyExpirationDays = "PasswordPolicyExpirationDays";

            /// <summary>
            /// Backing row for this section; only the parameterless constructor sets it (through
            /// Init), so SaveSettings is meant for instances built that way and not for the string
            /// constructor.
            /// </summary>
            private XmlKeyedSection xks;

            private bool allowRemeberUserNameAndPassword;
            private bool rememberUserName;
            private int logoutTimerDelayInMinutes;
            private bool logoutSameUserOnLicenseException;
            /// <summary>
            /// Starts true and stays true when the stored XML has no such element; the count of 3
            /// below behaves the same way, since ApplyXml only assigns optional keys that are
            /// present.
            /// </summary>
            private bool explainLicenseLogoutsToUsers = true;
            private bool allowForgottenPasswordHandler;
            private bool useQuestionAnswerChallenge;
            private bool lockUserAccountsAfterFailedAttempts;
            private int lockUserAccountsAfterFailedAttemptsCount = 3;
            /// <summary>
            /// Never null: it starts empty and the property setter turns null into an empty array.
            /// </summary>
            private string[] safeReferrerDomains = new string[0];
            private string loginPageStaticLink1Url;
            private string loginPageStaticLink1InnerHtml;
            private bool mfaRequired;
            private bool ssoPrimary;
            private bool removeCustomMetadataFromPdfDownloads;
            private bool removeStandardPropertiesFromPdfDownloads;
            private bool passwordPolicyEnabled;
            /// <summary>
            /// Nullable integers mean the value is not configured; null survives a save and reload,
            /// either as an empty element or as an absent one.
            /// </summary>
            private int? passwordPolicyMinimumLength;
            private bool passwordPolicyEnforceComplexity;
            private int? passwordPolicyComplexityNumberCount;
            private int? passwordPolicyComplexityUpperCaseCount;
            private int? passwordPolicyComplexityLowerCaseCount;
            private int? passwordPolicyComplexitySpecialCharCount;
            private int? passwordPolicyExpirationDays;

            /// <summary>
            /// Goes to the store on every construction, so each new instance reflects the currently
            /// saved section.
            /// </summary>
            public LoginLogoutSettings()
            {
                this.Init();
            }

            private void Init()
            {
                this.xks = new XmlKeyedSection();
                // A false result means no row exists for this section yet, so a default row is
                // created and saved before anything is parsed.
                if (!this.xks.LoadByPrimaryKey(sXmlSectionLoginLogoutSettings))
                {
                    this.xks.AddNew();
                    // Only these three are set explicitly; every other setting is saved from its
                    // field default, e.g. ExplainLicenseLogoutsToUsers true and
                    // LockUserAccountsAfterFailedAttemptsCount 3.
                    this.AllowRemeberUserNameAndPassword = true;
                    this.RememberUserName = true;
                    this.LogoutTimerDelayInMinutes = 0;
                    // Must run before ApplyXml: the two remember-user elements are read without a
                    // null check, and saving guarantees they exist in the stored text.
                    this.SaveSettings();
                }
                // Both paths end here, so a freshly created row is parsed from the XML just
                // written, exactly like an existing one.
                this.ApplyXml(this.xks.XmlKeyValuePairs);
            }

            /// <summary>
            /// Creates an instance only initialized with the given xmlKeyValuePairs. For better performance.
            /// </summary>
            /// <param name="xmlKeyValuePairs"></param>
            internal LoginLogoutSettings(string xmlKeyValuePairs)
            {
                // The supplied text must contain the two remember-user elements, or ApplyXml
                // throws; xks stays null here.
                this.ApplyXml(xmlKeyValuePairs);
            }

            /// <summary>
            /// Copies values from section XML into the properties. The root element's name is not
            /// checked, and children are found by name, with the first match winning. Required keys
            /// throw when absent, while optional keys keep the current field value. bool.Parse
            /// ignores case, so it accepts the True/False that GetXml writes.
            /// </summary>
            private void ApplyXml(string xmlKeyValuePairs)
            {
                XmlDocument xd = new XmlDocument();
                // LoadXml throws XmlException for malformed or empty text, so a damaged stored
                // section makes construction fail.
                xd.LoadXml(xmlKeyValuePairs);
                // These two have no null check: if either element is missing the indexer returns
                // null and reading InnerText throws NullReferenceException; text that is not a
                // boolean throws FormatException.
                this.AllowRemeberUserNameAndPassword = Boolean.Parse(xd.DocumentElement[sXmlKeyAllowRememberUserNameAndPassword].InnerText);
                this.RememberUserName = Boolean.Parse(xd.DocumentElement[sXmlKeyRememberUserName].InnerText);
                XmlElement xe = xd.DocumentElement[sXmlKeyLogoutTimerDelayInMinutes];
                if (xe != null)
                {
                    // int.Parse throws on empty or non-numeric text, unlike the nullable password
                    // settings further down, which fall back to null.
                    this.LogoutTimerDelayInMinutes = int.Parse(xe.InnerText);
                }

                xe = xd.DocumentElement[sXmlKeyLogoutSameUserOnLicenseException];
                if (xe != null)
                {
                    this.LogoutSameUserOnLicenseException = Boolean.Parse(xe.InnerText);
                }

                xe = xd.DocumentElement[sXmlKeyExplainLicenseLogoutsToUsers];
                if (xe != null)
                {
                    this.ExplainLicenseLogoutsToUsers = Boolean.Parse(xe.InnerText);
                }

                xe = xd.DocumentElement[sXmlKeyAllowForgottenPasswordHandler];
                if (xe != null)
                {
                    this.AllowForgottenPasswordHandler = Boolean.Parse(xe.InnerText);
                }

                xe = xd.DocumentElement[sXmlKeyUseQuestionAnswerChallenge];
                if (xe != null)
                {
                    this.UseQuestionAnswerChallenge = Boolean.Parse(xe.InnerText);
                }

                xe = xd.DocumentElement[sXmlKeyLockUserAccountsAfterFailedAttempts];
                if (xe != null)
                {
                    this.LockUserAccountsAfterFailedAttempts = Boolean.Parse(xe.InnerText);
                }

                xe = xd.DocumentElement[sXmlKeyLockUserAccountsAfterFailedAttemptsCount];
                if (xe != null)
                {
                    // Any integer is accepted here, including 0 or negative values; no range is
                    // enforced on load.
                    this.LockUserAccountsAfterFailedAttemptsCount = int.Parse(xe.InnerText);
                }

                xe = xd.DocumentElement[sXmlKeySafeReferrerDomains];
                if (xe != null)
                {
                    // OuterXml keeps the element's own tag, so the serializer receives the
                    // SafeReferrerDomains element itself as the array root.
                    string xml = xe.OuterXml;
                    if (xml.Length == 0)
                    {
                        this.SafeReferrerDomains = new string[0];
                    }
                    else
                    {
                        // The string[] serializer is requested with the key as its root name,
                        // matching the element that GetXml writes through SerializePlainXml under
                        // the same name.
                        XmlSerializer xs = Xml.GetOrCreateXmlSerializerWithRootOverrideFromCache<string[]>(sXmlKeySafeReferrerDomains);
                        using (StringReader sr = new StringReader(xml))
                        {
                            this.SafeReferrerDomains = (string[])xs.Deserialize(sr);
                        }
                    }
                }

                xe = xd.DocumentElement[sXmlKeyLoginPageStaticLink1Url];
                if (xe != null)
                {
                    this.LoginPageStaticLink1Url = xe.InnerText;
                }

                xe = xd.DocumentElement[sXmlKeyLoginPageStaticLink1InnerHtml];
                if (xe != null)
                {
                    this.LoginPageStaticLink1InnerHtml = xe.InnerText;
                }

                xe = xd.DocumentElement[sXmlKeyPasswordPolicyEnabled];
                if (xe != null)
                {
                    // bool.Parse throws on empty or invalid text, so an empty
                    // PasswordPolicyEnabled element makes the whole load fail.
                    this.PasswordPolicyEnabled = bool.Parse(xe.InnerText);
                }

                xe = xd.DocumentElement[sXmlKeyPasswordPolicyMinimumLength];
                if (xe != null)
                {
                    int i;
                    // TryParse turns empty or bad text into null rather than failing: GetXml
                    // writes an empty element when the value is null, e.g.
                    // <PasswordPolicyMinimumLength />, whose InnerText is empty, so null survives
                    // a round trip.
                    this.PasswordPolicyMinimumLength = int.TryParse(xe.InnerText, out i) ? new int?(i) : null;
                }

                xe = xd.DocumentElement[sXmlKeyPasswordPolicyEnforceComplexity];
                if (xe != null)
                {
                    this.PasswordPolicyEnforceComplexity = bool.Parse(xe.InnerText);
                }

                xe = xd.DocumentElement[sXmlKeyPasswordPolicyComplexityNumberCount];
                if (xe != null)
                {
                    int i;
                    // Same null fallback as above; these counts are written only when set, so when
                    // their element is absent the field keeps its current value, which is null for
                    // a new instance.
                    this.PasswordPolicyComplexityNumberCount = int.TryParse(xe.InnerText, out i) ? new int?(i) : null;
                }

                xe = xd.DocumentElement[sXmlKeyPasswordPolicyComplexityUpperCaseCount];
                if (xe != null)
                {
                    int i;
                    this.PasswordPolicyComplexityUpperCaseCount = int.TryParse(xe.InnerText, out i) ? new int?(i) : null;
                }

                xe = xd.DocumentElement[sXmlKeyPasswordPolicyComplexityLowerCaseCount];
                if (xe != null)
                {
                    int i;
                    this.PasswordPolicyComplexityLowerCaseCount = int.TryParse(xe.InnerText, out i) ? new int?(i) : null;
                }

                xe = xd.DocumentElement[sXmlKeyPasswordPolicyComplexitySpecialCharCount];
                if (xe != null)
                {
                    int i;
                    this.PasswordPolicyComplexitySpecialCharCount = int.TryParse(xe.InnerText, out i) ? new int?(i) : null;
                }

                xe = xd.DocumentElement[sXmlKeyPasswordPolicyExpirationDays];
                if (xe != null)
                {
                    int i;
                    this.PasswordPolicyExpirationDays = int.TryParse(xe.InnerText, out i) ? new int?(i) : null;
                }

                xe = xd.DocumentElement[sXmlKeyMfaRequired];
                if (xe != null)
                {
                    this.MfaRequired = bool.Parse(xe.InnerText);
                }

                xe = xd.DocumentElement[sXmlKeySsoPrimary];
                // Unlike the other flags this never throws: bool.TryParse gives false for null
                // (missing element) and for invalid text, so both cases leave SsoPrimary false.
                this.SsoPrimary = bool.TryParse(xe?.InnerText, out bool ssoPrimary) && ssoPrimary;

                xe = xd.DocumentElement[sXmlKeyRemoveCustomMetadataFromPdfDownloads];
                if (xe != null)
                {
                    this.RemoveCustomMetadataFromPdfDownloads = bool.Parse(xe.InnerText);
                }

                xe = xd.DocumentElement[sXmlKeyRemoveStandardPropertiesFromPdfDownloads];
                if (xe != null)
                {
                    this.RemoveStandardPropertiesFromPdfDownloads = bool.Parse(xe.InnerText);
                }
            }

            /// <summary>
            /// Builds the complete section XML from the current properties: a root named by the
            /// section key with one child per setting. Unset complexity counts and expiration days
            /// are left out, the minimum length is always written, and bools are written as True or
            /// False.
            /// </summary>
            internal string GetXml()
            {
                XmlDocument xd = new XmlDocument();

                //Create and append root element
                XmlNode xn = xd.CreateNode(XmlNodeType.Element, sXmlSectionLoginLogoutSettings, "");
                xd.AppendChild(xn);

                xn = xd.CreateNode(XmlNodeType.Element, sXmlKeyAllowRememberUserNameAndPassword, "");
                xn.InnerText = this.AllowRemeberUserNameAndPassword.ToString();
                xd.DocumentElement.AppendChild(xn);

                xn = xd.CreateNode(XmlNodeType.Element, sXmlKeyRememberUserName, "");
                xn.InnerText = this.RememberUserName.ToString();
                xd.DocumentElement.AppendChild(xn);

                xn = xd.CreateNode(XmlNodeType.Element, sXmlKeyLogoutTimerDelayInMinutes, "");
                xn.InnerText = this.LogoutTimerDelayInMinutes.ToString();
                xd.DocumentElement.AppendChild(xn);

                xn = xd.CreateNode(XmlNodeType.Element, sXmlKeyLogoutSameUserOnLicenseException, "");
                xn.InnerText = this.LogoutSameUserOnLicenseException.ToString();
                xd.DocumentElement.AppendChild(xn);

                xn = xd.CreateNode(XmlNodeType.Element, sXmlKeyExplainLicenseLogoutsToUsers, "");
                xn.InnerText = this.ExplainLicenseLogoutsToUsers.ToString();
                xd.DocumentElement.AppendChild(xn);

                xn = xd.CreateNode(XmlNodeType.Element, sXmlKeyAllowForgottenPasswordHandler, "");
                xn.InnerText = this.AllowForgottenPasswordHandler.ToString();
                xd.DocumentElement.AppendChild(xn);

                xn = xd.CreateNode(XmlNodeType.Element, sXmlKeyUseQuestionAnswerChallenge, "");
                xn.InnerText = this.UseQuestionAnswerChallenge.ToString();
                xd.DocumentElement.AppendChild(xn);

                xn = xd.CreateNode(XmlNodeType.Element, sXmlKeyLockUserAccountsAfterFailedAttempts, "");
                xn.InnerText = this.LockUserAccountsAfterFailedAttempts.ToString();
                xd.DocumentElement.AppendChild(xn);

                xn = xd.CreateNode(XmlNodeType.Element, sXmlKeyLockUserAccountsAfterFailedAttemptsCount, "");
                xn.InnerText = this.LockUserAccountsAfterFailedAttemptsCount.ToString();
                xd.DocumentElement.AppendChild(xn);

                XmlDocumentFragment xf = xd.CreateDocumentFragment();
                // The array is serialized to a standalone XML string and parsed into a fragment,
                // so its element lands directly under the root; the setter guarantees the array is
                // never null here.
                xf.InnerXml = Xml.SerializePlainXml(this.SafeReferrerDomains, sXmlKeySafeReferrerDomains);
                xd.DocumentElement.AppendChild(xf);

                xn = xd.CreateNode(XmlNodeType.Element, sXmlKeyLoginPageStaticLink1Url, "");
                // A null URL or link text is saved as an empty element, which ApplyXml reads back
                // as an empty string, not null.
                xn.InnerText = LoginPageStaticLink1Url;
                xd.DocumentElement.AppendChild(xn);

                xn = xd.CreateNode(XmlNodeType.Element, sXmlKeyLoginPageStaticLink1InnerHtml, "");
                xn.InnerText = LoginPageStaticLink1InnerHtml;
                xd.DocumentElement.AppendChild(xn);

                xn = xd.CreateNode(XmlNodeType.Element, sXmlKeyPasswordPolicyEnabled, "");
                xn.InnerText = PasswordPolicyEnabled.ToString();
                xd.DocumentElement.AppendChild(xn);

                xn = xd.CreateNode(XmlNodeType.Element, sXmlKeyPasswordPolicyMinimumLength, "");
                // Always written, even when null: ToString on a null int? gives an empty string,
                // which ApplyXml turns back into null.
                xn.InnerText = PasswordPolicyMinimumLength.ToString();
                xd.DocumentElement.AppendChild(xn);

                xn = xd.CreateNode(XmlNodeType.Element, sXmlKeyPasswordPolicyEnforceComplexity, "");
                xn.InnerText = PasswordPolicyEnforceComplexity.ToString();
                xd.DocumentElement.AppendChild(xn);

                // Counts are written only when set, so on load a missing element means the count
                // stays unset.
                if (PasswordPolicyComplexityNumberCount.HasValue)
                {
                    xn = xd.CreateNode(XmlNodeType.Element, sXmlKeyPasswordPolicyComplexityNumberCount, "");
                    xn.InnerText = PasswordPolicyComplexityNumberCount.ToString();
                    xd.DocumentElement.AppendChild(xn);
                }

                if (PasswordPolicyComplexityUpperCaseCount.HasValue)
                {
                    xn = xd.CreateNode(XmlNodeType.Element, sXmlKeyPasswordPolicyComplexityUpperCaseCount, "");
                    xn.InnerText = PasswordPolicyComplexityUpperCaseCount.ToString();
                    xd.DocumentElement.AppendChild(xn);
                }

                if (PasswordPolicyComplexityLowerCaseCount.HasValue)
                {
                    xn = xd.CreateNode(XmlNodeType.Element, sXmlKeyPasswordPolicyComplexityLowerCaseCount, "");
                    xn.InnerText = PasswordPolicyComplexityLowerCaseCount.ToString();
                    xd.DocumentElement.AppendChild(xn);
                }

                if (PasswordPolicyComplexitySpecialCharCount.HasValue)
                {
                    xn = xd.CreateNode(XmlNodeType.Element, sXmlKeyPasswordPolicyComplexitySpecialCharCount, "");
                    xn.InnerText = PasswordPolicyComplexitySpecialCharCount.ToString();
                    xd.DocumentElement.AppendChild(xn);
                }

                if (PasswordPolicyExpirationDays.HasValue)
                {
                    xn = xd.CreateNode(XmlNodeType.Element, sXmlKeyPasswordPolicyExpirationDays, "");
                    xn.InnerText = PasswordPolicyExpirationDays.ToString();
                    xd.DocumentElement.AppendChild(xn);
                }

                xn = xd.CreateNode(XmlNodeType.Element, sXmlKeyMfaRequired, "");
                xn.InnerText = MfaRequired.ToString();
                xd.DocumentElement.AppendChild(xn);

                xn = xd.CreateNode(XmlNodeType.Element, sXmlKeySsoPrimary, "");
                xn.InnerText = SsoPrimary.ToString();
                xd.DocumentElement.AppendChild(xn);

                xn = xd.CreateNode(XmlNodeType.Element, sXmlKeyRemoveCustomMetadataFromPdfDownloads, "");
                xn.InnerText = RemoveCustomMetadataFromPdfDownloads.ToString();
                xd.DocumentElement.AppendChild(xn);

                xn = xd.CreateNode(XmlNodeType.Element, sXmlKeyRemoveStandardPropertiesFromPdfDownloads, "");
                xn.InnerText = RemoveStandardPropertiesFromPdfDownloads.ToString();
                xd.DocumentElement.AppendChild(xn);

                return xd.OuterXml;
            }

            /// <summary>
            /// Overwrites the whole stored section with this instance's values, so changes saved
            /// elsewhere after this instance was loaded are replaced.
            /// </summary>
            public void SaveSettings()
            {
                // Id is set to the section key on every save, so a row created by AddNew is stored
                // under the key Init looks up.
                this.xks.Id = sXmlSectionLoginLogoutSettings;
                this.xks.XmlKeyValuePairs = this.GetXml();
                this.xks.Save();
            }

            /// <summary>
            /// Returns true if the specified password meets the password policy complexity requirements defined by XmlKeyedSection.LoginLogoutSettings
            /// </summary>
            /// <param name="password"></param>
            /// <param name="errorMessage">This is set to a message describing the failed rule(s).</param>
            /// <returns></returns>
            public static bool DoesPasswordMeetComplexityRequirements(string password, out string errorMessage)
            {
                // Loads fresh settings from the store; if no row exists yet, this also creates and
                // saves the default row.
                LoginLogoutSettings settings = new LoginLogoutSettings();
                // When the policy is off or not configured, only the fixed User.regxPassword
                // pattern applies and the configured counts are ignored.
                if (settings.UseDefaultPasswordPolicy)
                {
                    string defaultPasswordRegex = User.regxPassword;
                    // The regex is built on every call; a null password makes IsMatch throw
                    // ArgumentNullException, as Matches does further down.
                    Regex regex = new Regex(defaultPasswordRegex);
                    if (!regex.IsMatch(password))
                    {
                        errorMessage = Properties.Resources.Password_DefaultRequirements;
                        return false;
                    }
                    else
                    {
                        errorMessage = null;
                        return true;
                    }
                }
                // Each entry pairs a pattern with the least number of matches the password must
                // contain; every key is a new Regex instance, so the Adds below cannot collide.
                Dictionary<Regex, int> requirements = new Dictionary<Regex, int>();    //Using dictionary as an unique list of regex and required match count
                // The length comes from User.GetMinimumPasswordLength, not directly from
                // PasswordPolicyMinimumLength.
                int minLength = User.GetMinimumPasswordLength();
                // With a minimum of 8 the pattern is ^.{8,} and needs one match: 'abcdefgh'
                // passes, 'abcdefg' fails. '.' does not match '\n', so only characters before the
                // first line break count toward the length.
                requirements.Add(new Regex("^.{" + minLength.ToString() + ",}"), 1);   //Minimum length (regex "^.{length,}")
                if (settings.PasswordPolicyEnforceComplexity)
                {
                    if (settings.PasswordPolicyComplexityNumberCount.HasValue)
                    {
                        // Each class matches one character at a time, so Matches(...).Count is the
                        // number of such characters: with a count of 2, 'abc1' has 1 digit and
                        // fails while 'ab12' passes. A configured count of 0 always passes.
                        requirements.Add(new Regex("[0-9]"), settings.PasswordPolicyComplexityNumberCount.Value);
                    }

                    if (settings.PasswordPolicyComplexityUpperCaseCount.HasValue)
                    {
                        requirements.Add(new Regex("[A-Z]"), settings.PasswordPolicyComplexityUpperCaseCount.Value);
                    }

                    if (settings.PasswordPolicyComplexityLowerCaseCount.HasValue)
                    {
                        requirements.Add(new Regex("[a-z]"), settings.PasswordPolicyComplexityLowerCaseCount.Value);
                    }

                    if (settings.PasswordPolicyComplexitySpecialCharCount.HasValue)
                    {
                        // Anything outside ASCII letters and digits counts as special, including
                        // spaces and accented letters such as 'é'; likewise [A-Z] and [a-z] count
                        // only ASCII letters.
                        requirements.Add(new Regex("[^0-9A-Za-z]"), settings.PasswordPolicyComplexitySpecialCharCount.Value);
                    }
                }

                // Stops at the first unmet rule, but the message returned is the full policy
                // description, not just the rule that failed.
                foreach (KeyValuePair<Regex, int> kvp in requirements)
                {
                    if (kvp.Key.Matches(password).Count < kvp.Value)
                    {
                        errorMessage = settings.BuildPasswordComplexityDescription();
                        return false;
                    }
                }
                // errorMessage is null exactly when the result is true.
                errorMessage = null;
                return true;
            }

            /// <summary>
            /// Text shown to users for the current policy, also used as the failure message above;
            /// it names the required categories but not their counts.
            /// </summary>
            public string BuildPasswordComplexityDescription()
            {
                if (this.UseDefaultPasswordPolicy)
                {
                    return Properties.Resources.Password_DefaultRequirements;
                }
                // A category is listed only when complexity is enforced and its count is set, the
                // same conditions under which DoesPasswordMeetComplexityRequirements checks it.
                List<string> complexityCategories = new List<string>();
                if (PasswordPolicyEnforceComplexity)
                {
                    if (this.PasswordPolicyComplexityNumberCount.HasValue)
                    {
                        complexityCategories.Add(Properties.Resources.Password_ComplexityCategoryDescNumbers);
                    }
                    if (this.PasswordPolicyComplexityUpperCaseCount.HasValue)
                    {
                        complexityCategories.Add(Properties.Resources.Password_ComplexityCategoryDescUpperCase);
                    }

                    if (this.PasswordPolicyComplexityLowerCaseCount.HasValue)
                    {
                        complexityCategories.Add(Properties.Resources.Password_ComplexityCategoryDescLowerCase);
                    }

                    if (this.PasswordPolicyComplexitySpecialCharCount.HasValue)
                    {
                        complexityCategories.Add(Properties.Resources.Password_ComplexityCategoryDescSpecialChars);
                    }
                }

                // Uses the same source of minimum length as the check, so the text and the rule
                // agree.
                int minPasswordLength = User.GetMinimumPasswordLength();
                if (complexityCategories.Count == 0)
                {
                    return string.Format(Properties.Resources.Password_ComplexityDescriptionFormat, minPasswordLength);
                }
                else
                {
                    // With numbers and upper case configured, the result is the formatted heading,
                    // then "\r\n- " and the numbers text, then "\r\n- " and the upper-case text:
                    // one bullet line per category.
                    return string.Format(Properties.Resources.Password_ComplexityDescriptionWithCategoriesFormat, minPasswordLength) 
                        + "\r\n- " + string.Join("\r\n- ", complexityCategories);
                }
            }

            public bool AllowRemeberUserNameAndPassword
            {
                get { return this.allowRemeberUserNameAndPassword; }
                set { this.allowRemeberUserNameAndPassword = value; }
            }

            public bool RememberUserName
            {
                get { return this.rememberUserName; }
                set { this.rememberUserName = value; }
            }

            /// <summary>
            /// Stored as a plain integer; Init saves 0 when it creates a new section.
            /// </summary>
            public int LogoutTimerDelayInMinutes
            {
                get { return this.logoutTimerDelayInMinutes; }
                set { this.logoutTimerDelayInMinutes = value; }
            }

            /// <summary>
            /// Login had independent Logged out if login at other source. Use this property on whether turn on function or not.
            /// </summary>
            public bool LogoutSameUserOnLicenseException
            {
                get { return this.logoutSameUserOnLicenseException; }
                set { this.logoutSameUserOnLicenseException = value; }
            }

            public bool ExplainLicenseLogoutsToUsers
            {
                get { return explainLicenseLogoutsToUsers; }
                set { explainLicenseLogoutsToUsers = value; }
            }

            public bool AllowForgottenPasswordHandler
            {
                get { return this.allowForgottenPasswordHandler; }
                set { this.allowForgottenPasswordHandler = value; }
            }

            public bool UseQuestionAnswerChallenge
            {
                get { return this.useQuestionAnswerChallenge; }
                set { this.useQuestionAnswerChallenge = value; }
            }

            public bool LockUserAccountsAfterFailedAttempts
            {
                get { return this.lockUserAccountsAfterFailedAttempts; }
                set { this.lockUserAccountsAfterFailedAttempts = value; }
            }

            public int LockUserAccountsAfterFailedAttemptsCount
            {
                get { return this.lockUserAccountsAfterFailedAttemptsCount; }
                set { this.lockUserAccountsAfterFailedAttemptsCount = value; }
            }

            public string[] SafeReferrerDomains
            {
                get { return this.safeReferrerDomains; }
                set
                {
                    // Null becomes an empty array, so GetXml and other callers can enumerate the
                    // domains without a null check.
                    if (value == null)
                    {
                        this.safeReferrerDomains = new string[0];
                    }
                    else
                    {
                        this.safeReferrerDomains = value;
                    }
                }
            }

            public string LoginPageStaticLink1Url
            {
                get { return this.loginPageStaticLink1Url; }
                set { this.loginPageStaticLink1Url = value; }
            }

            public string LoginPageStaticLink1InnerHtml
            {
                get { return this.loginPageStaticLink1InnerHtml; }
                set { this.loginPageStaticLink1InnerHtml = value; }
            }

            public bool MfaRequired
            {
                get { return this.mfaRequired; }
                set { this.mfaRequired = value; }
            }

            public bool SsoPrimary
            {
                get { return this.ssoPrimary; }
                set { this.ssoPrimary = value; }
            }

            /// <summary>
            /// Combines the stored flag with the caller's knowledge of whether SSO is configured;
            /// true only when both are true.
            /// </summary>
            public static bool IsSsoPrimaryEffective(bool ssoPrimarySetting, bool ssoConfigured)
            {
                return ssoPrimarySetting && ssoConfigured;
            }

            public bool RemoveCustomMetadataFromPdfDownloads
            {
                get { return removeCustomMetadataFromPdfDownloads; }
                set { removeCustomMetadataFromPdfDownloads = value; }
            }

            public bool RemoveStandardPropertiesFromPdfDownloads
            {
                get { return removeStandardPropertiesFromPdfDownloads; }
                set { removeStandardPropertiesFromPdfDownloads = value; }
            }

            public bool PasswordPolicyEnabled
            {
                get { return passwordPolicyEnabled; }
                set { passwordPolicyEnabled = value; }
            }

            public int? PasswordPolicyMinimumLength
            {
                get { return passwordPolicyMinimumLength; }
                set { passwordPolicyMinimumLength = value; }
            }

            public bool PasswordPolicyEnforceComplexity
            {
                get { return passwordPolicyEnforceComplexity; }
                set { passwordPolicyEnforceComplexity = value; }
            }

            public int? PasswordPolicyComplexityNumberCount
            {
                get { return passwordPolicyComplexityNumberCount; }
                set { passwordPolicyComplexityNumberCount = value; }
            }

            public int? PasswordPolicyComplexityUpperCaseCount
            {
                get { return passwordPolicyComplexityUpperCaseCount; }
                set { passwordPolicyComplexityUpperCaseCount = value; }
            }

            public int? PasswordPolicyComplexityLowerCaseCount
            {
                get { return passwordPolicyComplexityLowerCaseCount; }
                set { passwordPolicyComplexityLowerCaseCount = value; }
            }

            public int? PasswordPolicyComplexitySpecialCharCount
            {
                get { return passwordPolicyComplexitySpecialCharCount; }
                set { passwordPolicyComplexitySpecialCharCount = value; }
            }

            public int? PasswordPolicyExpirationDays
            {
                get { return passwordPolicyExpirationDays; }
                set { passwordPolicyExpirationDays = value; }
            }

            /// <summary>
            /// Alias to PasswordPolicyExpirationDays.HasValue, used for code readability
            /// </summary>
            public bool EnforcePasswordPolicyExpirationDays
            {
                // Depends only on whether an expiration is set, not on PasswordPolicyEnabled.
                get { return passwordPolicyExpirationDays.HasValue; }
            }

            public bool UseDefaultPasswordPolicy
            {
                get
                {
                    // True unless the policy is enabled and either complexity is enforced or a
                    // minimum length is set. E.g. enabled with neither set gives true, so the
                    // default pattern is used; enabled with MinimumLength 10 gives false.
                    // Expiration days play no part.
                    return !(PasswordPolicyEnabled
                        && (PasswordPolicyEnforceComplexity 
                        || PasswordPolicyMinimumLength.HasValue));
                }
            }
        }

        public partial class ViewerSettings
        {
            /// <summary>
            /// Element names for the viewer section; Init and GetXml must use the same constant for
            /// each setting.
            /// </summary>
            private const string sXmlKeyEnablePDFStreaming = "EnablePDFStreaming";
            private const string sXmlKeyEnablePDFStreamingByPageCount = "EnablePDFStreamingByPageCount";
            private const string sXmlKeyPDFStreamingPageCount = "PDFStreamingPageCount";
            private const string sXmlKeyAddBookmarks = "AddBookmarks";
            private const string sXmlKeyForceDownloadOfHtmlDocuments = "ForceDownloadOfHtmlDocuments";

            private XmlKeyedSection xks;

            /// <summary>
            /// These initializers are the values a brand-new section is saved with: streaming on,
            /// streaming by page count on, 50 pages, no bookmarks, no forced HTML download.
            /// </summary>
            private bool _enablePDFStreaming = true;
            private bool _enablePDFStreamingByPageCount = true;
            private int _PDFStreamingPageCount = 50;
            private bool _addBookmarks = false;
            private bool _forceDownloadOfHtmlDocuments = false;

            public ViewerSettings()
            {
                xks = new XmlKeyedSection();
                this.Init();
            }

            private void Init()
            {
                this.xks = new XmlKeyedSection();
                // No row yet: a new row is saved from the field initializers, so the parsing below
                // finds every element.
                if (!this.xks.LoadByPrimaryKey(sXmlSectionViewerSettings))
                {
                    this.xks.AddNew();
                    this.SaveSettings();
                }

                XmlDocument xd = new XmlDocument();
                xd.LoadXml(this.xks.XmlKeyValuePairs);

                // A missing element or bad text is caught and gives false, not the initializer
                // value true; the bare catch takes any exception.
                try { this.EnablePDFStreaming = Boolean.Parse(xd.DocumentElement[sXmlKeyEnablePDFStreaming].InnerText); }
                catch { this.EnablePDFStreaming = false; }

                try { this.EnablePDFStreamingByPageCount = Boolean.Parse(xd.DocumentElement[sXmlKeyEnablePDFStreamingByPageCount].InnerText); }
                catch { this.EnablePDFStreamingByPageCount = false; }

                try
                {
                    XmlElement xe = xd.DocumentElement[sXmlKeyPDFStreamingPageCount];
                    if (xe != null)
                    {
                        // A missing element keeps the current value (50 from the initializer),
                        // while unparsable text falls into the catch and sets 1.
                        this._PDFStreamingPageCount = int.Parse(xd.DocumentElement[sXmlKeyPDFStreamingPageCount].InnerText);
                    }
                }
                catch { this._PDFStreamingPageCount = 1; }

                try
                {
                    XmlElement xe = xd.DocumentElement[sXmlKeyAddBookmarks];
                    if (xe != null)
                    {
                        // An absent element leaves the field at false; bad text is caught and also
                        // gives false.
                        this.AddBookmarks = Boolean.Parse(xe.InnerText);
                    }
                }
                catch { this.AddBookmarks = false; }

                try
                {
                    XmlElement xe = xd.DocumentElement[sXmlKeyForceDownloadOfHtmlDocuments];
                    if (xe != null)
                    {
                        this.ForceDownloadOfHtmlDocuments = Boolean.Parse(xe.InnerText);
                    }
                }
                catch { this.ForceDownloadOfHtmlDocuments = false; }
            }

            /// <summary>
            /// Writes all five viewer settings under the section root, every element always
            /// present, so a saved section parses fully in Init.
            /// </summary>
            private string GetXml()
            {
                XmlDocument xd = new XmlDocument();

                //Create and append root element
                XmlNode xn = xd.CreateNode(XmlNodeType.Element, sXmlSectionViewerSettings, "");
                xd.AppendChild(xn);

                xn = xd.CreateNode(XmlNodeType.Element, sXmlKeyEnablePDFStreaming, "");
                xn.InnerText = this.EnablePDFStreaming.ToString();
                xd.DocumentElement.AppendChild(xn);

                xn = xd.CreateNode(XmlNodeType.Element, sXmlKeyEnablePDFStreamingByPageCount, "");
                xn.InnerText = this.EnablePDFStreamingByPageCount.ToString();
                xd.DocumentElement.AppendChild(xn);

                xn = xd.CreateNode(XmlNodeType.Element, sXmlKeyPDFStreamingPageCount, "");
                xn.InnerText = this.PDFStreamingPageCount.ToString();
                xd.DocumentElement.AppendChild(xn);

                xn = xd.CreateNode(XmlNodeType.Element, sXmlKeyAddBookmarks, "");
                xn.InnerText = this.AddBookmarks.ToString();
                xd.DocumentElement.AppendChild(xn);

                xn = xd.CreateNode(XmlNodeType.Element, sXmlKeyForceDownloadOfHtmlDocuments, "");
                xn.InnerText = this.ForceDownloadOfHtmlDocuments.ToString();
                xd.DocumentElement.AppendChild(xn);

                return xd.OuterXml;
            }

            /// <summary>
            /// Replaces the stored viewer section with the current values under the section key.
            /// </summary>
            public void SaveSettings()
            {
                this.xks.Id = sXmlSectionViewerSettings;
                this.xks.XmlKeyValuePairs = GetXml();
                this.xks.Save();
            }

            public bool EnablePDFStreaming
            {
                get { return this._enablePDFStreaming; }
                set { this._enablePDFStreaming = value; }
            }

            public bool EnablePDFStreamingByPageCount
            {
                get { return this._enablePDFStreamingByPageCount; }
                set { this._enablePDFStreamingByPageCount = value; }
            }
        }
    }
}
