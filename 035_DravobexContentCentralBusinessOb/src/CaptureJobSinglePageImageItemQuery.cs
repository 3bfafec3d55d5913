/*
 * Query type for single page image rows; the string constructor sets the join alias that joined
 * loads refer to.
 */
using System;


namespace Dravobex.ContentCentral.BusinessObjects {
    [Serializable]
    public class CaptureJobSinglePageImageItemQuery : esCaptureJobSinglePageImageItemQuery {
        public CaptureJobSinglePageImageItemQuery() {

        }

        public CaptureJobSinglePageImageItemQuery(string joinAlias) {
            this.es.JoinAlias = joinAlias;
        }
    }
}
