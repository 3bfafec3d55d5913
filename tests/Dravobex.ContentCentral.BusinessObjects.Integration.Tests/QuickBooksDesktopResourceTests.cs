/*
 * Queries the static QuickBooksDesktop resource catalogue. It checks which QBFC query names the
 * catalogue knows for list data and for lookups, and which property names each one offers for a
 * given document field type.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop;
using Xunit;

public class QuickBooksDesktopResourceTests
{
    [Fact]
    public void ResourcesAreFoundByTheirQbfcNameAndOfferTheirPropertiesByFieldType()
    {
        Assert.Contains("IVendorQuery", QuickBooksDesktop.GetKnownResourceNamesForListData());
        Assert.Contains("ICheckQuery", QuickBooksDesktop.GetKnownResourceNamesForLookups());

        string[] vendorDates = QuickBooksDesktop.GetPropertyNamesForListDataResourceByDocTypeFieldDataType("IVendorQuery", DocTypeFieldDataType.Date);
        Assert.Contains("TimeCreated", vendorDates);
        // Name is a text property, so it is offered for Text but not for Date.
        Assert.DoesNotContain("Name", vendorDates);
        Assert.Contains("Name", QuickBooksDesktop.GetPropertyNamesForListDataResourceByDocTypeFieldDataType("IVendorQuery", DocTypeFieldDataType.Text));

        // Lookups also offer references, read as their full name.
        Assert.Contains("VendorRef", QuickBooksDesktop.GetPropertyNamesForLookupResourceByDocTypeFieldDataType("IPurchaseOrderQuery", DocTypeFieldDataType.Text));
        // The same reference is not offered when the resource is used for list data.
        Assert.DoesNotContain("VendorRef", QuickBooksDesktop.GetPropertyNamesForListDataResourceByDocTypeFieldDataType("IPurchaseOrderQuery", DocTypeFieldDataType.Text));

        // An unknown resource name yields an empty array rather than an exception.
        Assert.Empty(QuickBooksDesktop.GetPropertyNamesForListDataResourceByDocTypeFieldDataType("INoSuchQuery", DocTypeFieldDataType.Text));
    }
}
