/*
 * SOAP client for the single call CheckInstallKey. It sends an install code and deserializes the
 * reply into InstallationDetails and its NodeDetails array. The service address is read from the
 * AnsClientWebServiceUrl appSetting when the proxy is built, and the XML types share the binding's
 * namespace so the reply's elements bind to these fields.
 */
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Apex.ANS.AnsClient.com.calravel_services.webservices
{
    /// <summary>
    /// Proxy of the install-key web service; its address is the AnsClientWebServiceUrl setting.
    /// </summary>
    [WebServiceBinding(Name = "AnsClientWebServiceSoap", Namespace = "http://tempuri.org/")]
    public class AnsClientWebService : SoapHttpClientProtocol
    {
        public AnsClientWebService()
        {
            Url = ConfigurationManager.AppSettings["AnsClientWebServiceUrl"];
        }

        [SoapDocumentMethod("http://tempuri.org/CheckInstallKey", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public InstallationDetails CheckInstallKey(string installCode)
        {
            // Invoke returns the reply's values, with the method's return value at index 0.
            return (InstallationDetails) Invoke("CheckInstallKey", new object[] { installCode })[0];
        }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class InstallationDetails
    {
        public bool ValidInstallId;
        public string ValidationError;
        public string CustomerName;
        public string ConnectionString;
        public bool TurboLiteOutputFileFormat;
        public bool AutoUpdateEnabled;
        public bool RmsInstallation;
        public NodeDetails[] NodeDetails;
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class NodeDetails
    {
        public string NodeId;
        public string NodePwd;
        public string NodeExistingMobidem;
    }
}
