/*
 * Dispatches an object to the action registered for its exact runtime type, with Case calls
 * chained to build the table.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public class TypeSwitch
    {
        private Dictionary<Type, Action<object>> matches = new Dictionary<Type, Action<object>>();

        public TypeSwitch Case<T>(Action<T> action)
        {
            matches.Add(typeof(T), (x) => action((T)x));

            return this;
        }

        public void Switch(object x)
        {
            // Subclasses find no match, and an unregistered type throws KeyNotFoundException.
            matches[x.GetType()](x);
        }
    }
}
