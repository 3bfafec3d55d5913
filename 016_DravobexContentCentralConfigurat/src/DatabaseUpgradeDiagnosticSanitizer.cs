/*
 * Turns an exception chain into a short support code that carries only each exception's category
 * and HResult, never its message text. Causes are collected depth first, outer before inner, with
 * AggregateException children flattened, and the list is capped at four entries. The operator
 * message wraps the resulting CCDB- code.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Dravobex.ContentCentral.ConfigurationManager
{
   internal static class DatabaseUpgradeDiagnosticSanitizer
   {
      private const int MaximumCauses = 4;

      internal static string CreateOperatorMessage(Exception exception)
      {
         return "The database update stopped. Content Central services remain protected. " +
            "Contact Dravobex Support with support code " +
            CreateSupportCode(exception) + ".";
      }

      internal static string CreateSupportCode(Exception exception)
      {
         var causes = new List<string>();
         AddCauseCodes(exception, causes);
         // Only a null exception, or an AggregateException with no inner exceptions, leaves the
         // list empty here.
         if (causes.Count == 0) causes.Add("UNEXPECTED-00000000");
         return "CCDB-" + string.Join("-", causes.ToArray());
      }

      private static void AddCauseCodes(Exception exception, ICollection<string> causes)
      {
         // The cap is checked on entry and after each aggregate child, so a wide aggregate or a
         // deep chain stops at four codes.
         if (exception == null || causes.Count >= MaximumCauses) return;

         AggregateException aggregate = exception as AggregateException;
         if (aggregate != null)
         {
            foreach (Exception child in aggregate.InnerExceptions)
            {
               AddCauseCodes(child, causes);
               if (causes.Count >= MaximumCauses) break;
            }
            return;
         }

         // The HResult is printed as its unsigned 32-bit pattern: -1 becomes FFFFFFFF, which gives
         // a code such as IO-FFFFFFFF.
         causes.Add(Classify(exception) + "-" +
            unchecked((uint)exception.HResult).ToString("X8", CultureInfo.InvariantCulture));
         AddCauseCodes(exception.InnerException, causes);
      }

      private static string Classify(Exception exception)
      {
         string typeName = exception.GetType().FullName;
         // SQL exceptions are matched by type name, so both SqlClient libraries are recognized
         // without referencing either. The checks below run in order, so a subclass takes the
         // first base type that matches.
         if (string.Equals(typeName, "System.Data.SqlClient.SqlException", StringComparison.Ordinal) ||
            string.Equals(typeName, "Microsoft.Data.SqlClient.SqlException", StringComparison.Ordinal)) {
            return "SQL";
         }
         if (exception is TimeoutException) return "TIMEOUT";
         if (exception is UnauthorizedAccessException) return "ACCESS";
         if (exception is System.IO.IOException) return "IO";
         if (exception is InvalidOperationException) return "OPERATION";
         return "UNEXPECTED";
      }
   }
}
