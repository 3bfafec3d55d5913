/*
 * Fills a purchase invoice wrapper field by field using Sage 50 journal field IDs and adds its
 * lines in two calls. It then checks the PAW_Purchase object the wrapper builds and the XML that
 * XmlSerializer writes from it.
 */
using System.IO;
using System.Xml.Serialization;
using Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.API.Xml;
using Interop.PeachwServer;
using Xunit;

public class PurchaseInvoiceXmlTests
{
    [Fact]
    public void JournalFieldsAndLinesBuildThePurchaseImportDocument()
    {
        var invoice = new PurchaseInvoiceWrapper();
        invoice.AddField(PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_VendorId, "ACME");
        invoice.AddField(PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_Date, "1/5/2026");
        invoice.AddField(PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ShipToCity, "Springfield");
        invoice.AddField(PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ShipToZip, "12345");

        var line = new PurchaseInvoiceLineWrapper();
        line.AddField(PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_GLAccountId, "5000");
        line.AddField(PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_Amount, "12.50");
        invoice.AddLines(new[] { line });
        // The second AddLines call appends an empty line rather than replacing the first, which
        // gives two lines.
        invoice.AddLines(new[] { new PurchaseInvoiceLineWrapper() });

        PAW_PurchasesPAW_Purchase purchase = invoice.XmlPurchaseInvoice;
        // ID and date fields carry type attributes next to their values.
        Assert.Equal("paw:id", purchase.VendorID.type);
        Assert.Equal("paw:date", purchase.Date.type);
        Assert.Equal("Springfield", purchase.ShipToAddress.City);
        Assert.Equal("12345", purchase.ShipToAddress.Zip);
        Assert.Equal(2, purchase.PurchaseLines.Length);
        // The line's own XML object is placed in the purchase, not a copy of it.
        Assert.Same(line.XmlPurchaseLine, purchase.PurchaseLines[0]);

        var writer = new StringWriter();
        new XmlSerializer(typeof(PAW_PurchasesPAW_Purchase)).Serialize(writer, purchase);
        string xml = writer.ToString();
        Assert.Contains(">ACME</VendorID>", xml);
        Assert.Contains("<GL_Account", xml);
        Assert.Contains(">5000</GL_Account>", xml);
        // Header fields are serialized before the lines element.
        Assert.True(xml.IndexOf("<VendorID") < xml.IndexOf("<PurchaseLines>"));
    }
}
