namespace CALTETIX.Softphone.DataMeeting.Common {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class RtcData : SerializableData {
        
        private object[] itemsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CommunicationKeyRegist", typeof(RtcDataCommunicationKeyRegist), Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlElementAttribute("GIDTable", typeof(RtcDataGIDTable), Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlElementAttribute("ResultTable", typeof(RtcDataResultTable), Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RtcData()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="Result">結果</param>
        public RtcData(string Result)
        {
            object[] items = new object[1];
            RtcDataResultTable result = new RtcDataResultTable();
            result.Result = Result;
            items[0] = result;
            this.Items = items;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="Result">結果</param>
        /// <param name="gId">GID</param>
        public RtcData(string Result, string gId)
        {
            object[] items = new object[2];

            RtcDataResultTable result = new RtcDataResultTable();
            result.Result =  Result;
            items[0] = result;

            RtcDataGIDTable gid = new RtcDataGIDTable();
            gid.GID = gId;
            items[1] = gid;

            this.Items = items;
        }
    }
}
