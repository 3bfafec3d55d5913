/*
 * Names the three outcomes of queuing a health-service stop: queued, already queued, failed.
 */
using System.Data.SqlClient;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.HealthService.Licensing;

namespace Dravobex.ContentCentral.HealthService {
    internal enum HealthServiceQueueStopResult { Queued, AlreadyQueued, Failed }
}
