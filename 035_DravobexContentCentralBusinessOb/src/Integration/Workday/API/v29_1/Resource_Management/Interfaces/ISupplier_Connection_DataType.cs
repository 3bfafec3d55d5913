/*
 * Exposes one string, the supplier connection ID, whose DisplayName drops the CustomProperty__
 * prefix in descriptor-based views.
 */
namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management.Interfaces {
    
    
    public interface ISupplier_Connection_DataType {
        
        [System.ComponentModel.DisplayName("Supplier_Connection_ID")]
        string CustomProperty__Supplier_Connection_ID { get; set; }
    }
}
