namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API
{
    /// <summary>
    /// One field a Workday operation or custom report offers for mapping, as listed by
    /// Util.GetPropertiesForServiceObject.
    /// </summary>
    public class ServiceOperationPropertyMetadata
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public bool IsRequired { get; set; }
        public bool IsLineItemField { get; set; }
        public bool AllowMultipleMappings { get; set; }
    }
}
