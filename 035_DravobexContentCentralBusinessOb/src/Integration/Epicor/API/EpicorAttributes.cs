using System;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API
{
	/// <summary>
	/// IsRequired and IsHidden are read by GetPropertiesForType from the properties of the metadata
	/// class, not the row class itself.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
	public sealed class ServiceOperationPropertyMetadataAttribute : Attribute
	{
		/// <summary>
		/// Defines whether we should force a value for this property.
		/// </summary>
		public bool IsRequired { get; set; }

		/// <summary>
		/// Defines if we can force a value for this property.
		/// </summary>
		public bool IsHidden { get; set; }
	}

	/// <summary>
	/// Read from the metadata class named by MetadataTypeAttribute; IsLineItem prefixes the display
	/// name in resource lists.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public sealed class ServiceOperationMetadataAttribute : Attribute
	{
		public bool IsLineItem { get; set; }
	}
}
