/*
 * Collects SqlParameter objects for a command. Each Add overload builds a parameter from a name
 * and a SqlDbType (and optionally a size), appends it to the underlying Collection, and returns
 * that same instance so the caller can go on to set its value or direction.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable()]
    internal class MySqlParameterCollection : System.Collections.ObjectModel.Collection<SqlParameter>
    {
        internal MySqlParameterCollection() : base() { }
        internal MySqlParameterCollection(MySqlParameterCollection rhs) { }

        internal SqlParameter Add(string parameterName,
                                  SqlDbType sqlDbType, int size)
        {
            SqlParameter p = new SqlParameter(parameterName, sqlDbType, size);
            base.Add(p);
            return p;
        }

        internal SqlParameter Add(string parameterName,
                                  SqlDbType sqlDbType)
        {
            SqlParameter p = new SqlParameter(parameterName, sqlDbType);
            base.Add(p);
            return p;
        }
    }
}
