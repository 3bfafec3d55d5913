namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_POSvc {
    using System = global::System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class POHeaderAttchRow {
        
        [Newtonsoft.Json.JsonProperty("Company", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company { get; set; }
        /// <summary>
        /// Purch Order Num
        /// </summary>
        public int? PONum { get; set; }
        /// <summary>
        /// Drawing Sequence Number
        /// </summary>
        public int? DrawingSeq { get; set; }
        /// <summary>
        /// Primary Key for XFileAttch
        /// </summary>
        public int? XFileRefNum { get; set; }
        
        [Newtonsoft.Json.JsonProperty("SysRevID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID { get; set; }
        
        [Newtonsoft.Json.JsonProperty("SysRowID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? SysRowID { get; set; }
        /// <summary>
        /// Is the SysRowID of the associated POHeader
        /// </summary>
        public System.Guid? ForeignSysRowID { get; set; }
        /// <summary>
        /// Instructions/Purpose of Attachment (upToSomeSize)
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(254)]
        public string DrawDesc { get; set; }
        /// <summary>
        /// File name reference
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(254)]
        public string FileName { get; set; }
        /// <summary>
        /// Linked Document - documentID
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(100)]
        public string PDMDocID { get; set; }
        /// <summary>
        /// Linked Document - documentTypeID
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(50)]
        public string DocTypeID { get; set; }
        
        [Newtonsoft.Json.JsonProperty("RowMod", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod { get; set; }
        
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }

        public static POHeaderAttchRow FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<POHeaderAttchRow>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
