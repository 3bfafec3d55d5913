using System.Collections.Generic;
using System.Linq;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API
{
    /// <summary>
    /// The mapped values sent with one Workday request, keyed by the property names the
    /// interface metadata lists. A key may occur more than once (for example several worktags on
    /// one invoice line), so the indexer returns every value given for a key.
    /// </summary>
    public class RequestParams : List<KeyValuePair<string, ServiceOperationFieldValue>>
    {
        /// <summary>
        /// Returns the values given for the key in the order they were added, or null when the
        /// key was never added.
        /// </summary>
        public ServiceOperationFieldValue[] this[string key]
        {
            get
            {
                var values = this.Where(x => x.Key == key).Select(x => x.Value).ToArray();
                return values.Length == 0 ? null : values;
            }
        }

        public void Add(string key, ServiceOperationFieldValue value)
        {
            Add(new KeyValuePair<string, ServiceOperationFieldValue>(key, value));
        }
    }
}
