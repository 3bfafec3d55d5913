using Dravobex.ContentCentral.BusinessObjects;
using System;
using System.ComponentModel;
using System.Globalization;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.ActionDrawerMenu
{
    /// <summary>
    /// Converts the markup text naming an action drawer enum, such as
    /// "ActionDrawerActionSendAndRouteType", to that enum type.
    /// </summary>
    public class ActionDrawerEnumTypeTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            return text != null ? GetEnumType(text) : base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// The action drawer enums live beside ActionDrawerActionSendAndRouteType; an unknown name
        /// throws.
        /// </summary>
        internal static Type GetEnumType(string name)
        {
            Type sample = typeof(ActionDrawerActionSendAndRouteType);
            return sample.Assembly.GetType(sample.Namespace + "." + name.Trim(), true);
        }
    }

    /// <summary>
    /// Converts the markup text "EnumTypeName.ValueName", such as
    /// "ActionDrawerActionSendAndRouteType.Email", to that enum value.
    /// </summary>
    public class ActionDrawerEnumValueTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
            {
                return base.ConvertFrom(context, culture, value);
            }
            int dot = text.LastIndexOf('.');
            return (Enum)Enum.Parse(ActionDrawerEnumTypeTypeConverter.GetEnumType(text.Substring(0, dot)), text.Substring(dot + 1).Trim());
        }
    }
}
