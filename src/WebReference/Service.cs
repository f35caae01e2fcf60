/*
 * Client proxy for the data service's five SOAP operations, used through GlobalManager, which sets
 * Url from the settings file. Each method packs its arguments, in the order of its own parameters,
 * into an object array; the inherited Invoke looks up the calling method's SOAP attributes by the
 * name passed in, sends the document/literal wrapped request and returns the response parts, of
 * which the first is cast to the method's return type. A SOAP fault from the server comes back as
 * an exception from Invoke, not as a return value.
 */
using System.Data;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

namespace pelterio.WebReference
{
    /// <summary>
    /// 数据服务代理 (SOAP 1.1, http://tempuri.org/)
    /// </summary>
    [WebServiceBinding(Name = "ServiceSoap", Namespace = "http://tempuri.org/")]
    public class Service : SoapHttpClientProtocol
    {
        [SoapDocumentMethod("http://tempuri.org/GetDataSetFromDB", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet GetDataSetFromDB(string sql, string tableName, string key)
        {
            object[] results = this.Invoke("GetDataSetFromDB", new object[] { sql, tableName, key });
            return ((DataSet)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/ExecuteUpdate", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int ExecuteUpdate(string sql, string key)
        {
            object[] results = this.Invoke("ExecuteUpdate", new object[] { sql, key });
            return ((int)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/GetLocalIp", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetLocalIp(string key)
        {
            object[] results = this.Invoke("GetLocalIp", new object[] { key });
            return ((string)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/GetWinceStartApp", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetWinceStartApp()
        {
            // The result element comes back as a plain XmlNode, so the caller has to read its
            // child elements by name.
            object[] results = this.Invoke("GetWinceStartApp", new object[0]);
            return ((XmlNode)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/PrintPackingInfo", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool PrintPackingInfo(string[] lines, string type, string code, string key)
        {
            // The string array is sent as one child element per line inside the lines element.
            object[] results = this.Invoke("PrintPackingInfo", new object[] { lines, type, code, key });
            return ((bool)(results[0]));
        }
    }
}
