/*
 * Static helpers for building SQL text by hand: parameter lists for IN clauses with their matching
 * values, bracketed select lists, and a column's maximum character length from entity metadata.
 * GetInClauseParams and AddInClauseParamValues number parameters the same way. The text and the
 * values line up only when both get the same sequence in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public static class Common
    {
        public const int MaxSqlExclusionParams = 1000;

        #region GetUserIdInClauseParams
        
        public static string GetUserIdInClauseParams(IEnumerable<Guid> substituteUserIds)
        {
            return GetInClauseParams(substituteUserIds, "userId");
        }

        public static string GetUserIdInClauseParams(User[] substituteUsers)
        {
            // Id.Value throws InvalidOperationException for a user whose Id is null. Because
            // Select is lazy, that happens while the list is built.
            return GetUserIdInClauseParams(substituteUsers.Select(u => u.Id.Value));
        }

        public static string GetInClauseParams<T>(IEnumerable<T> inClauseValues, string parameterName)
        {
            string retVal = "";
            int i = -1;
            foreach (T value in inClauseValues)
            {
                retVal += "@" + parameterName + (++i) + ",";
            }
            if (retVal.Length == 0)
            {
                return "NULL";
            }
            else
            {
                return retVal.Substring(0, retVal.Length - 1);
            }
        }

        #endregion  // GetUserIdInClauseParams

        #region AddUserIdInClauseParamValues

        public static void AddUserIdInClauseParamValues(esParameters parms, IEnumerable<Guid> substituteUserIds)
        {
            AddInClauseParamValues(parms, substituteUserIds, "userId");
        }

        public static void AddUserIdInClauseParamValues(esParameters parms, User[] substituteUsers)
        {
            AddUserIdInClauseParamValues(parms, substituteUsers.Select(u => u.Id.Value));
        }

        public static void AddInClauseParamValues<T>(esParameters parms, IEnumerable<T> inClauseValues, string parameterName)
        {
            int i = -1;
            foreach (T value in inClauseValues)
            {
                // Names carry no @ here, e.g. userId0, userId1, and match the placeholders from
                // GetInClauseParams by index.
                parms.Add(parameterName + (++i), value);
            }
        }

        #endregion  // AddUserIdInClauseParamValues
        #region GetSelectFields

        /// <summary>
        /// Entity "D" with fields A and B gives " [D].[A], [D].[B]"; null or empty fields give "
        /// [D].*".
        /// </summary>
        public static string GetSelectFields(string entitySource, esQueryItem[] fieldsToReturn)
        {
            StringBuilder retVal = new StringBuilder();

            if (fieldsToReturn != null && fieldsToReturn.Length > 0)
            {
                foreach (esQueryItem fRet in fieldsToReturn)
                {
                    retVal.AppendFormat(" [{0}].[{1}],", entitySource, fRet.ToString());
                }
                // Drops the trailing comma left by the loop.
                retVal.Length -= 1;
            }
            else
            {
                retVal.AppendFormat(" [{0}].*", entitySource);
            }

            return retVal.ToString();
        }
        #endregion  // GetSelectFields

        #region GetColumnMaxLength
        
        /// <summary>
        /// Gets the length of the column represented by "columnName" in the "entity" entity.
        /// </summary>
        /// <param name="entity">The esEntity whose metadata contains the column in question.</param>
        /// <param name="columnName">The case-sensitive name of the column in question.</param>
        /// <returns>The length of the column represented by "columnName" in the "entity" entity.</returns>
        public static int GetColumnMaxLength(esEntity entity, string columnName)
        {
            // Values above int.MaxValue are capped before the cast. Zero or negative lengths, such
            // as -1, are reported as int.MaxValue.
            int length = (int)Math.Min(entity.es.Meta.Columns[columnName].CharacterMaxLength, int.MaxValue);
            if (length > 0)
            {
                return length;
            }
            else
            {
                return int.MaxValue;
            }
        }

        #endregion  // GetColumnMaxLength
    }
}
