using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects
{
  /// <summary>
  /// Builds the SQL that gives a queue page a stable order.
  /// <para>
  /// This adds a column, <see cref="RowNumberColumn" />, numbering the rows by the columns asked for and then by a
  /// unique key that breaks whatever ties are left. <see cref="ByRowNumber(string)" /> is then the whole of the
  /// order clause.
  /// </para>
  /// </summary>
  internal static class QueuePageOrder
  {
    /// <summary>The name of the numbering column the query returns.</summary>
    public const string RowNumberColumn = "AdmRow";

    /// <summary>
    /// Numbers step rows by the expressions asked for and, when <paramref name="breakTies" /> is on, then by the
    /// step row's Id.
    /// </summary>
    /// <param name="orderDirection">ASC or DESC.</param>
    /// <param name="stepSource">The step table whose Id breaks ties.</param>
    /// <param name="breakTies">
    /// Whether the step row's unique key breaks the ties the expressions asked for leave.
    /// </param>
    /// <param name="orderExpression">The first column or expression to order by; may be blank.</param>
    /// <param name="orderExpression2">The second column or expression to order by; may be blank.</param>
    public static string StepRowNumber(
      string orderDirection,
      string stepSource,
      bool breakTies,
      string orderExpression,
      string orderExpression2)
    {
      // Without a table name the tie-breaking column would read as "[].[Id]", so a blank name is
      // refused before any SQL is built.
      if (String.IsNullOrWhiteSpace(stepSource))
      {
        throw new ArgumentException("The step table's name is required.", "stepSource");
      }
      // A blank first or second expression is dropped inside RowNumber, so with breakTies off and
      // both blank the call throws there.
      return RowNumber(
        orderDirection,
        breakTies
          ? Column(stepSource, "Id")
          : null,
        new[] { orderExpression, orderExpression2 });
    }

    /// <summary>
    /// The expression that numbers each row by the expressions asked for, then by <paramref name="uniqueKey" />
    /// so that no rows tie, all in <paramref name="orderDirection" />.
    /// </summary>
    /// <param name="orderDirection">ASC or DESC.</param>
    /// <param name="uniqueKey">
    /// A key that breaks the ties the expressions asked for leave, or null where none is needed.
    /// </param>
    /// <param name="orderExpressions">The columns and expressions asked for, in the order they are asked for.</param>
    public static string RowNumber(string orderDirection, string uniqueKey, params string[] orderExpressions)
    {
      // The direction is pasted into the SQL as text, so only the two exact upper-case words pass;
      // "asc" is refused.
      if (orderDirection != "ASC" && orderDirection != "DESC")
      {
        throw new ArgumentException("The order direction must be ASC or DESC.", "orderDirection");
      }
      // Null means no tie-breaker, while a blank key is refused rather than read as null.
      if (uniqueKey != null && uniqueKey.Trim().Length == 0)
      {
        throw new ArgumentException("The key that breaks ties is blank.", "uniqueKey");
      }

      var terms = new List<string>();
      if (orderExpressions != null)
      {
        foreach (var expression in orderExpressions)
        {
          if (!String.IsNullOrWhiteSpace(expression))
          {
            // Every term takes the same direction, so the unique key sorts with the expressions,
            // not against them.
            terms.Add(expression.Trim() + " " + orderDirection);
          }
        }
      }
      if (uniqueKey != null)
      {
        // The unique key comes last so it only decides rows the expressions leave tied.
        terms.Add(uniqueKey.Trim() + " " + orderDirection);
      }
      // An OVER clause needs at least one ORDER BY term, so all-blank input with no key is refused
      // here.
      if (terms.Count == 0)
      {
        throw new ArgumentException("There is nothing to order by.", "orderExpressions");
      }

      // The leading comma lets this be appended straight after the select list, e.g. ",
      // ROW_NUMBER() OVER (ORDER BY [Name] ASC, [S].[Id] ASC) AS [AdmRow]".
      return ", ROW_NUMBER() OVER (ORDER BY " + String.Join(", ", terms) + ") AS [" + RowNumberColumn + "]";
    }

    /// <summary>The whole of the order clause: the <see cref="RowNumberColumn" /> the caller added.</summary>
    /// <param name="alias">The query's JoinAlias, or null for a query with none.</param>
    public static string ByRowNumber(string alias = null)
    {
      // An empty alias is treated the same as null, giving the bare column name.
      if (!String.IsNullOrEmpty(alias))
      {
        return " ORDER BY [" + alias + "].[" + RowNumberColumn + "]";
      }
      return " ORDER BY [" + RowNumberColumn + "]";
    }

    private static string Column(string source, string column)
    {
      return "[" + source.Trim() + "].[" + column + "]";
    }
  }
}
