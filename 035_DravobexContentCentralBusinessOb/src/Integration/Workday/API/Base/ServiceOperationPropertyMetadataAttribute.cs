/*
 * Marks a property or field of the Workday service metadata classes, at most once per member, with
 * flags for line-item use, required status and multiple mappings, plus a list of accepted value
 * types.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base {

  //
  // * Used for Workday API integration; can be added to properties on the relevant service interface metadata classes
  //

  [AttributeUsage(AttributeTargets.Property|AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
  public sealed class ServiceOperationPropertyMetadataAttribute : Attribute {

    /// <summary>
    /// The optional argument is split on commas without trimming, so "A,B" gives two entries but
    /// "A, B" keeps a leading space on the second. A null argument leaves AvailableValueTypes null.
    /// </summary>
    public ServiceOperationPropertyMetadataAttribute(string availableValueTypes = null) {
      if (availableValueTypes != null) {
        AvailableValueTypes = availableValueTypes.Split(',');
      }
    }

    protected bool _isLineItemField;
    public bool IsLineItemField {
      get { return _isLineItemField; }
      set { _isLineItemField = value; }
    }

    protected bool _isRequired;
    public bool IsRequired {
      get { return _isRequired; }
      set { _isRequired = value; }
    }

    protected string[] _availableValueTypes;
    public string[] AvailableValueTypes {
      get { return _availableValueTypes; }
      set { _availableValueTypes = value; }
    }

    protected bool _allowMultipleMappings;
    public bool AllowMultipleMappings {
      get { return _allowMultipleMappings; }
      set { _allowMultipleMappings = value; }
    }
  }
}
