/*
 * Shared helpers for generated Sage 50 XML classes: each tags an element with a type marker
 * through reflection, then lets the caller set the element's value.
 */
using System;
using System.Collections.ObjectModel;
using System.Reflection;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.API.Xml
{
    public abstract class XmlClassWrapperBase
    {
        public abstract ReadOnlyDictionary<Enum, int> GetEnumFieldsOrder();

        protected static void SetTypePropertyIfPresent<T>( T objectInstance, string propertyValue )
        {
            // Looks up a public instance property named exactly "type" on the compile-time type T,
            // not on the runtime type. If that property is not a string, SetValue throws
            // ArgumentException.
            var typeProperty = typeof( T ).GetProperty("type", BindingFlags.Instance | BindingFlags.Public);

            if( typeProperty != null )
            {
                typeProperty.SetValue(objectInstance, propertyValue);
            }
        }

        /// <summary>
        /// The marker is set first, and then the caller's setter runs on the same instance.
        /// </summary>
        protected static void SetIdField<T>( T objectInstance, Action<T> propertySetter )
        {
            SetTypePropertyIfPresent(objectInstance, "paw:id");

            propertySetter.Invoke(objectInstance);
        }

        protected static void SetDateField<T>( T objectInstance, Action<T> propertySetter )
        {
            SetTypePropertyIfPresent(objectInstance, "paw:date");

            propertySetter.Invoke(objectInstance);
        }

        protected static void SetShippingMethodField<T>( T objectInstance, Action<T> propertySetter )
        {
            SetTypePropertyIfPresent(objectInstance, "shipping_method");

            propertySetter.Invoke(objectInstance);
        }
    }
}
