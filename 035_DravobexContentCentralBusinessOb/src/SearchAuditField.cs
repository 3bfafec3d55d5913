/*
 * Holds four independent settable strings, a name, an operator and two values, with no validation
 * or logic, so each stays null until assigned.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
    public class SearchAuditField
    {
        public string Name
        {
            get;
            set;
        }

        public string Operator
        {
            get;
            set;
        }

        public string Value
        {
            get;
            set;
        }

        public string Value2
        {
            get;
            set;
        }
    }
}
