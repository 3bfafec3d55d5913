namespace Dravobex.ContentCentral.BusinessObjects.Licensing {

    /// <summary>
    /// Enterprise is value 0, the default for an unset field.
    /// </summary>
    public enum ContentCentralEdition {
        Enterprise,
        Workgroup,
        Corporate,
        Hosting
    }

}
