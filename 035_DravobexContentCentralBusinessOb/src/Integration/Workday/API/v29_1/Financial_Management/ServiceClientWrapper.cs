/*
 * Gets the names of all payment terms from a SOAP service, asking for pages of up to 500 entries.
 * Paging starts at page 1 and stops when a page comes back empty or the last reported page has
 * been read. The port client is created once in the constructor and reused by every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.Financial_Management.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management
{
    public class ServiceClientWrapper : ServiceClientBase<Financial_ManagementPortClient>, IGet_Payment_Terms
    {
        private const int MaxResults = 500;
        private Financial_ManagementPortClient _client;

        public ServiceClientWrapper(Guid integrationApplicationId)
        {
            _client = CreateClient(integrationApplicationId, "Financial_Management");
        }

        public string[] Get_Payment_Terms()
        {
            var request = CreateRequestCommon<Get_Payment_Terms_RequestType>();
            // The Specified flags make the serializer send the value they pair with, including
            // Include_Reference = false.
            request.Response_Group = new Payment_Term_Response_GroupType
                                     {
                                         Include_Reference = false,
                                         Include_ReferenceSpecified = true,
                                     };
            // Count and Page are sent only because CountSpecified and PageSpecified are true; Page
            // is set again on each loop pass.
            request.Response_Filter = new Response_FilterType
                                      {
                                          Count = MaxResults,
                                          CountSpecified = true,
                                          PageSpecified = true,
                                      };

            // We basically paginate through all pages of data until we have them all.
            Get_Payment_TermsOutput o;
            Get_Payment_Terms_ResponseType resp;
            var pageIndex = 1;
            var ret = new List<string>();
            do
            {
                // Post-increment sends page 1 first, then 2, and so on.
                request.Response_Filter.Page = pageIndex++;

                o = _client.Get_Payment_Terms(new Get_Payment_TermsInput(null, request));

                resp = o.Get_Payment_Terms_Response;
                // An empty page ends the loop before Response_Data is read, which also covers a
                // result with no items. Otherwise paging continues while Page is below
                // Total_Pages, so with 3 reported pages, pages 1 to 3 are read.
                if (resp.Response_Results.Page_Results == 0)
                    break;
                ret.AddRange(resp.Response_Data.Select(x => x.Payment_Term_Data.Payment_Terms_Name));

            } while (resp.Response_Results.Page < resp.Response_Results.Total_Pages);
            return ret.ToArray();
        }
    }
}
