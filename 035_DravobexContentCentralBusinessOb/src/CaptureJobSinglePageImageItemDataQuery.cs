/*
 * Query type for page image data rows; the string constructor sets the alias this query takes when
 * joined with others.
 */
using System;


namespace Dravobex.ContentCentral.BusinessObjects {
    [Serializable]
    public class CaptureJobSinglePageImageItemDataQuery : esCaptureJobSinglePageImageItemDataQuery {
        public CaptureJobSinglePageImageItemDataQuery() {

        }

        public CaptureJobSinglePageImageItemDataQuery(string joinAlias) {
            this.es.JoinAlias = joinAlias;
        }
    }
}
