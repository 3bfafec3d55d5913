/*
 * Base for the typed filter nodes: stores a rule enum and a value with typed access, and also
 * exposes them as object through IFilteringNode2 so callers can handle any node without knowing
 * its generic types. Both routes for ValueAsString go through getValueAsString, which derived
 * nodes override.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
    #region FilteringNode2

    [Serializable()]
    public abstract class FilteringNode2<TRule, TValue> : IFilteringNode2 where TRule : struct
    {
        #region Private fields

        private TRule _rule;        // see the Rule property
        private TValue _value;      // see the Value property

        #endregion

        #region FilteringNode2 Members

        /// <summary>
        /// Default text form; a null value gives an empty string through Convert.ToString.
        /// </summary>
        protected virtual String getValueAsString()
        {
            return Convert.ToString(_value);
        }

        public TRule Rule
        {
            get { return _rule; }
            set { _rule = value; }
        }

        public TValue Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public String ValueAsString
        {
            get
            {
                return getValueAsString();
            }
        }

        #endregion

        #region IFilteringNode2 Members

        /// <summary>
        /// Setting through the interface casts to TRule, so a boxed value of another type, or null,
        /// throws.
        /// </summary>
        object IFilteringNode2.Rule
        {
            get { return _rule; }
            set { _rule = (TRule)value; }
        }

        /// <summary>
        /// Same cast rule for the value: an object not convertible by cast to TValue throws.
        /// </summary>
        object IFilteringNode2.Value
        {
            get { return _value; }
            set { _value = (TValue)value; }
        }

        string IFilteringNode2.ValueAsString
        {
            get
            {
                return getValueAsString();
            }
        }

        #endregion
    }

    #endregion
}
