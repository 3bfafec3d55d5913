/*
 * Names the product editions that licensing code distinguishes, with None and Invalid as markers
 * beside the real editions.
 */
namespace Dravobex.ContentCentral.BusinessObjects.Licensing {

    public enum ContentCentralEdition {
        /// <summary>
        /// Enterprise is the first member and so has the value 0, which means a default or
        /// uninitialized edition reads as Enterprise, not as None, which is 9.
        /// </summary>
        Enterprise,
        Workgroup,
        Corporate,
        Hosting,
        Professional,
        Professional_Trial,
        Ultimate,
        NonProfitEnterprise,
        NoCPQ,
        /// <summary>No edition: passed where edition-gated work (workflow events) must not run.</summary>
        None,
        Invalid,
        Trial,
        Standard,
        Business,
        Commercial,
        DocManagement,
        DocManagementEvaluation,
        DocManagementOem,
        DocManagementSearch,
        EnterpriseOffice365,
        Professional365,
        Small_Business_Edition
    }

}
