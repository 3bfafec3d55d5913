/*
 * Stores a user's security-question answers as hashes and checks later answers against them. Each
 * answer is normalized by keeping only word characters without underscores, then length-checked,
 * lower-cased and hashed. AddForUser and AnswerPasses both use this same path, so the same words
 * match whatever their spacing, punctuation or case. Counting and deleting a user's rows run as
 * direct SQL built from the entity's table source, while single-row loads go through the cached
 * query object.
 */
using System;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using Dravobex.ContentCentral.BusinessObjects.Properties;
using Dravobex.NetExt.Security.Cryptography;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class UserChallengeItem : esUserChallengeItem
    {
        /// <summary>
        /// Number of stored answers a user must have. UserHasRequiredAnswers demands an exact
        /// match, so having more rows than this also fails.
        /// </summary>
        public static int _requiredAnswers = 3;
        /// <summary>
        /// Inclusive bounds on the normalized answer length. They are enforced when saving and
        /// reported by IsAnswerLengthAcceptable.
        /// </summary>
        private static int _minCharacters = 5;
        private static int _maxCharacters = 50;

        public UserChallengeItem() { }

        /// <summary>
        /// Wraps an existing data row; the collection uses it for each row it loads.
        /// </summary>
        public UserChallengeItem(DataRow row)
        : base(row)
        {
        }

        #region LoadByUserAndQuestionId

        /// <summary>
        /// Loads a single record based on User ID and Question ID.
        /// Similar to the bulit-in LoadByPrimaryKey methods or the custom LoadByXXX() methods for column
        /// that are unique.
        /// </summary>
        public bool LoadByUserAndQuestionId(Guid userId, int questionId)
        {
            // Adds the filter to this entity's cached query. On a fresh instance, or after
            // QueryReset, it starts with no earlier conditions. The result tells whether a
            // matching row was found, which AnswerPasses relies on.
            UserChallengeItemQuery query = this.Query;

            query.Where(query.UserId.Equal(userId), query.QuestionId.Equal(questionId));

            // Load it
            return query.Load();
        }

        #endregion

        #region GetCountByUser

        /// <summary>
        /// Counts this user's rows with COUNT(*). The table name comes from es.Source and the
        /// column name from ColumnNames, and only the user id is passed as a parameter. A throwaway
        /// entity supplies the source and runs the scalar.
        /// </summary>
        private static int GetCountByUser(Guid userId)
        {
            UserChallengeItem challengeItem = new UserChallengeItem();

            StringBuilder sqlsb = new StringBuilder();
            sqlsb.AppendFormat("SELECT COUNT(*) FROM [{0}]", challengeItem.es.Source);
            sqlsb.AppendFormat(" WHERE [{0}].[{1}] = @userId", challengeItem.es.Source, UserChallengeItem.ColumnNames.UserId);

            esParameters parms = new esParameters();
            parms.Add("userId", userId);
            // The cast expects the scalar to be an int; a user with no rows gives 0.
            return (int)challengeItem.ExecuteScalar(esQueryType.Text, sqlsb.ToString(), parms);
        }

        #endregion

        #region UserHasRequiredAnswers
        /// <summary>
        /// True only when the count equals _requiredAnswers exactly. With the default of 3, a user
        /// with 2 or 4 stored answers gets false.
        /// </summary>
        public static bool UserHasRequiredAnswers(Guid userId)
        {
            int count = GetCountByUser(userId);
            return (count == _requiredAnswers);
        }
        #endregion

        #region DeleteAllForUser

        /// <summary>
        /// Removes every challenge row for the user in one DELETE, built the same way as the count
        /// query; nothing is loaded into memory first.
        /// </summary>
        public static void DeleteAllForUser(Guid userId)
        {
            UserChallengeItem challengeItem = new UserChallengeItem();

            StringBuilder sqlsb = new StringBuilder();
            sqlsb.AppendFormat("DELETE FROM [{0}]", challengeItem.es.Source);
            sqlsb.AppendFormat(" WHERE [{0}].[{1}] = @userId", challengeItem.es.Source, UserChallengeItem.ColumnNames.UserId);

            esParameters parms = new esParameters();
            parms.Add("userId", userId);
            challengeItem.ExecuteNonQuery(esQueryType.Text, sqlsb.ToString(), parms);
        }
        #endregion

        #region AddForUser

        /// <summary>
        /// Saves one new answer row. The question comes from questionType; questionNumber only
        /// labels the error message. Any failure, including the length checks raised by
        /// Answer_ClearText, is rethrown as a plain Exception whose message is the resource text,
        /// the number and the inner message, as in "&lt;text&gt; 2: &lt;reason&gt;".
        /// </summary>
        public static void AddForUser(Guid userId, int questionNumber, QuestionType questionType, string answer)
        {
            try
            {
                UserChallengeItem item = new UserChallengeItem();
                item.UserId = userId;
                item.Question = questionType;
                // Setting the clear text stores only its hash in Answer. It throws here, before
                // Save runs, if the normalized answer is shorter than MinAnswerCharacters or
                // longer than MaxAnswerCharacters.
                item.Answer_ClearText = answer;
                item.Save();
            }
            catch (Exception exc)
            {
                throw new Exception(Resources.UserChallengeItem_Question
                    + " " + questionNumber.ToString() + ": " + exc.Message);
            }
        }

        #endregion

        #region QuestionType
        public enum QuestionType
        {
            ThirdGradeTeacher = 1,
            ChildhoodHero = 2,
            JohnsMiddleName = 3,
            FirstStuffedAnimalName = 4,
            FirstJobCity = 5,
            FirstKissName = 6,
            FavoriteChildhoodFriend = 7,
            ParentsMetInCity = 8,
            NineElevenLocation = 9,
            SpouseMetInCity = 10,
            // No question chosen yet (the unset value).
            _null = 0
        }

        /// <summary>
        /// Typed view of QuestionId. The enum cast is unchecked, so a stored id outside the listed
        /// values still reads back as that number.
        /// </summary>
        public QuestionType Question
        { 
            get { return (QuestionType)QuestionId; } 
            set { QuestionId = (int)value; }
        }
        #endregion

        #region Answer_ClearText
        /// <summary>
        /// Set the cleartext answer
        /// </summary>
        private string Answer_ClearText
        {
            // Write-only: the clear text is never kept on the entity, only its hash, and length
            // checking is switched on.
            set { Answer = GetHashForAnswer(value, true);}
        }
        #endregion

        #region AnswerPasses

        /// <summary>
        /// Verifies an answer for one of a user's questions. If there is no stored row, the result
        /// is false. The given text is hashed with length checks off, so an answer that is too
        /// short or too long does not throw; it is just compared.
        /// </summary>
        public static bool AnswerPasses(Guid userId, int questionId, string answer_cleartext)
        {
            UserChallengeItem item = new UserChallengeItem();
            if (!item.LoadByUserAndQuestionId(userId, questionId))
                return false;
            string premadeHash = item.Answer;
            string givenAnswerHash = item.GetHashForAnswer(answer_cleartext);
            // Compares the two hash strings. Both went through the same normalization, so "New
            // York" and "new-york!" both become "newyork" and match.
            return (givenAnswerHash == premadeHash);
        }

        #endregion

        #region NormalizeAnswer
        /// <summary>
        /// Concatenates every match of \w* and strips underscores, which drops spaces and
        /// punctuation; a null input is treated as empty. Example: "Mr. O'Brien_2" gives the
        /// matches "Mr", "O" and "Brien_2" plus empty matches, so the result is "MrOBrien2", length
        /// 9. Case is kept here and lowered later in GetHashForAnswer.
        /// </summary>
        private static string NormalizeAnswer(string answer_cleartext)
        {
            Regex regex = new Regex(@"\w*");
            string normalized = string.Empty;
            foreach (Match match in regex.Matches(answer_cleartext ?? string.Empty))
            {
                normalized += match.Value.Replace("_", "");
            }
            return normalized;
        }
        #endregion

        #region Static member: MIN_ANSWER_CHARACTERS
        /// <summary>
        /// Read-only access to the lower bound used by IsAnswerLengthAcceptable and
        /// GetHashForAnswer.
        /// </summary>
        public static int MinAnswerCharacters
        { 
            get { return _minCharacters; }
        }
        #endregion

        #region Static member: MAX_ANSWER_CHARACTERS
        /// <summary>
        /// Read-only access to the upper bound used by the same two methods.
        /// </summary>
        public static int MaxAnswerCharacters
        {
            get { return _maxCharacters; }
        }
        #endregion

        #region IsAnswerLengthAcceptable
        /// <summary>
        /// Measures the normalized length, not the raw one. With the default 5..50 range, "a b c d"
        /// normalizes to "abcd" (4) and is rejected, while "abcde" passes.
        /// </summary>
        public static bool IsAnswerLengthAcceptable(string answer_cleartext)
        {
            int len = NormalizeAnswer(answer_cleartext).Length;
            return (len >= _minCharacters && len <= _maxCharacters);
        }
        #endregion

        #region GetHashForAnswer

        /// <summary>
        /// Shared by saving and checking: it normalizes, optionally enforces the length bounds,
        /// then lower-cases with the invariant culture and hashes, so neither case nor the current
        /// culture changes the result. When throwOnLengthIssue is false, out-of-range answers are
        /// still hashed.
        /// </summary>
        private string GetHashForAnswer(string answer_cleartext, bool throwOnLengthIssue = false)
        {
            string normalized = NormalizeAnswer(answer_cleartext);
            if (normalized.Length < _minCharacters && throwOnLengthIssue)
                throw new Exception(Resources.exception_AnswerIsNotLongEnough);
            if (normalized.Length > _maxCharacters && throwOnLengthIssue)
                throw new Exception(Resources.exception_AnswerIsTooLong);

            return SHA256.GetHash(normalized.ToLowerInvariant());
        }

        #endregion

        #region UpToUserByUserId - Many To One
        
        /// <summary>
        /// On first read, lazily loads the owning User by UserId on the same connection name and
        /// registers it as a pre-save entity. The setter keeps UserId and the cached User in step
        /// and raises a change notification only when the reference differs.
        /// </summary>
        [XmlIgnore]
        public User UpToUserByUserId
        {
            get
            {
                // When UserId is null nothing is loaded, and the getter returns null.
                if (this._UpToUserByUserId == null && UserId != null)
                {
                    this._UpToUserByUserId = new User();
                    this._UpToUserByUserId.es.Connection.Name = base.es.Connection.Name;
                    base.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
                    this._UpToUserByUserId.Query.Where(this._UpToUserByUserId.Query.Id == this.UserId);
                    this._UpToUserByUserId.Query.Load();
                }

                return this._UpToUserByUserId;
            }
            
            set
            {
                // Drops the old pre-save registration first, so only the new User, if there is
                // one, stays registered.
                this.RemovePreSave("UpToUserByUserId");

                bool changed = this._UpToUserByUserId != value;

                if (value == null)
                {
                    this.UserId = null;
                    this._UpToUserByUserId = null;
                }
                else
                {
                    this.UserId = value.Id;
                    this._UpToUserByUserId = value;
                    base.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
                }

                if (changed)
                {
                    this.OnPropertyChanged("UpToUserByUserId");
                }
            }
        }
        
        #endregion
        
        protected override List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

            return props;
        }

        /// <summary>
        /// Before saving, copies the related User's Id into UserId, so a User assigned through
        /// UpToUserByUserId supplies the key. Rows being deleted are left untouched.
        /// </summary>
        protected override void ApplyPreSaveKeys()
        {
            if (!this.es.IsDeleted && this._UpToUserByUserId != null)
            {
                this.UserId = this._UpToUserByUserId.Id;
            }
        }
        
        protected override void ApplyPostSaveKeys()
        {
            
        }
        
        protected override void ApplyPostOneSaveKeys()
        {
            
        }

        protected override IMetadata Meta
        {
            get
            {
                return UserChallengeItemMetadata.Meta();
            }
        }
        
        
        
        /// <summary>
        /// This override and the Query property create and initialize the same query field on first
        /// use, so the framework and callers share one query.
        /// </summary>
        protected override esUserChallengeItemQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new UserChallengeItemQuery();
                this.InitQuery(query);
            }
            return this.query;
        }
        
        [Browsable(false)]
        public UserChallengeItemQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new UserChallengeItemQuery();
                    this.InitQuery(query);
                }
                
                return this.query;
            }
        }
        
        /// <summary>
        /// Drops the cached query, so the next Query access creates a new one and filters added
        /// earlier on this instance do not carry over.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }
        
    
        /// <summary>
        /// Adopts a query built elsewhere as this entity's query, initializes it, then loads
        /// through it.
        /// </summary>
        public bool Load(UserChallengeItemQuery query)
        {
            this.query = query;
            this.InitQuery(query);
            return this.Query.Load();
        }
        
        private UserChallengeItemQuery query;
    }
}
