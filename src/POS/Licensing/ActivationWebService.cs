/*
 * SOAP client for the licensing service, built on SoapHttpClientProtocol. ActivateLicense and
 * UpgradeLicenses flatten parameter objects, including the owner and the owner's address, into
 * positional arguments for the attributed operation methods. Each operation method passes an
 * object array to Invoke, which serializes it as a document/literal wrapped request and returns
 * the deserialized reply. The result classes at the end are filled by XmlSerializer from the
 * response elements.
 */
using System;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using CALVILIO.POS.Common.Licensing;

namespace CALVILIO.POS.Licensing
{
	/// <summary>
	/// Names the SOAP binding and its XML namespace. Every operation below uses the same namespace
	/// for its request and response.
	/// </summary>
	[WebServiceBinding(Name="ActivationWebServiceSoap", Namespace="http://www.vendor.example/")]
	public class ActivationWebServiceProxy : SoapHttpClientProtocol
	{
		/// <summary>
		/// Only the endpoint address is set, so timeouts, credentials and proxy settings keep the
		/// base class defaults.
		/// </summary>
		public ActivationWebServiceProxy (String url)
		{
            Url = url;
		}

        /// <summary>
        /// Flattens the parameters into the seventeen positional arguments of Activate_v6. Owner
        /// and Owner.Address must be non-null, or a NullReferenceException is thrown before any
        /// request is sent.
        /// </summary>
        public ActivationResult ActivateLicense (ActivationParameters parameters)
		{
            return Activate_v6(parameters.Serial, parameters.MachineId, parameters.Application, parameters.Version,
                            parameters.Owner.FiscalName, parameters.Owner.BusinessName, parameters.Owner.Cif,
                            parameters.Owner.Address.Street, parameters.Owner.Address.City, parameters.Owner.Address.Region,
                            parameters.Owner.Address.ZipCode, parameters.Owner.Email, parameters.Owner.Phone,
                            parameters.Owner.Contact, parameters.Owner.Web, parameters.Owner.BusinessType, parameters.CurrentSerials);
		}

        /// <summary>
        /// Flattens the parameters into the seventeen arguments of Upgrade_v2. Several serials go
        /// in one call, and the reply carries an array of license details.
        /// </summary>
        public UpgradeResult UpgradeLicenses(UpgradeParameters parameters)
        {
            return Upgrade_v2(parameters.Serials, parameters.MachineId, parameters.Application,
                            parameters.FromVersion, parameters.ToVersion, parameters.Owner.FiscalName,
                            parameters.Owner.BusinessName, parameters.Owner.Cif, parameters.Owner.Address.Street,
                            parameters.Owner.Address.City, parameters.Owner.Address.Region,
                            parameters.Owner.Address.ZipCode, parameters.Owner.Email, parameters.Owner.Phone,
                            parameters.Owner.Contact, parameters.Owner.Web, parameters.Owner.BusinessType);
        }


        /// <summary>
        /// In wrapped style, Invoke wraps the arguments in an element named after the operation,
        /// with one child element per parameter. Parameter names and their order are therefore part
        /// of the wire contract.
        /// </summary>
        [SoapDocumentMethod("http://www.vendor.example/Upgrade_v2", RequestNamespace = "http://www.vendor.example/", ResponseNamespace = "http://www.vendor.example/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public UpgradeResult Upgrade_v2(string[] serials, string machineId, string application, string fromVersion,
                            string toVersion, string customerFiscalName, string customerBusinessName,
                            string customerCIF, string customerStreet, string customerCity,
                            string customerRegion, string customerZipCode, string customerEmail, 
                            string customerPhone, string customerContact, string customerWeb, string customerBusinessType)
        {
            // Invoke finds this method by the name passed in, so that string must equal the C#
            // method name. The object array must follow the parameter order. Element 0 of the
            // returned array is the return value.
            return (UpgradeResult)(this.Invoke("Upgrade_v2", new object[] { serials, machineId, application, fromVersion, toVersion,  customerFiscalName, customerBusinessName,
                                                                          customerCIF, customerStreet, customerCity, customerRegion, customerZipCode, customerEmail, customerPhone,
                                                                          customerContact, customerWeb, customerBusinessType })[0]);
        }

        /// <summary>
        /// Same contract as Upgrade_v2, but for a single serial and version. The currentSerials
        /// array is sent last, after the owner fields.
        /// </summary>
        [SoapDocumentMethod("http://www.vendor.example/Activate_v6", RequestNamespace = "http://www.vendor.example/", ResponseNamespace = "http://www.vendor.example/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ActivationResult Activate_v6(string serial, string machineId, string application, string version,
                            string customerFiscalName, string customerBusinessName, string customerCIF,
                            string customerStreet, string customerCity, string customerRegion,
                            string customerZipCode, string customerEmail, string customerPhone,
                            string customerContact, string customerWeb, string customerBusinessType, string[] currentSerials)
        {
            return (ActivationResult)(this.Invoke("Activate_v6", new object[] { serial, machineId, application, version, customerFiscalName, customerBusinessName, customerCIF,
                                                                               customerStreet, customerCity, customerRegion, customerZipCode, customerEmail, customerPhone,
                                                                               customerContact, customerWeb, customerBusinessType, currentSerials })[0]);
        }

        /// <summary>
        /// Takes the same fields as Activate_v6 except currentSerials, and returns a
        /// RevalidationResult instead of an ActivationResult.
        /// </summary>
        [SoapDocumentMethod("http://www.vendor.example/Revalidate_v2", RequestNamespace = "http://www.vendor.example/", ResponseNamespace = "http://www.vendor.example/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RevalidationResult Revalidate_v2(string serial, string machineId, string application, string version,
                            string customerFiscalName, string customerBusinessName, string customerCIF, 
                            string customerStreet, string customerCity, string customerRegion,
                            string customerZipCode, string customerEmail, string customerPhone, 
                            string customerContact, string customerWeb, string customerBusinessType)
        {
            return (RevalidationResult)(this.Invoke("Revalidate_v2", new object[] { serial, machineId, application, version, customerFiscalName, customerBusinessName,
                                                                                customerCIF, customerStreet, customerCity, customerRegion, customerZipCode,
                                                                                customerEmail, customerPhone, customerContact, customerWeb, customerBusinessType })[0]);
        }

        /// <summary>
        /// Shorter activation call that sends one customer name instead of the owner's separate
        /// fields, with application and version after it.
        /// </summary>
        [SoapDocumentMethod("http://www.vendor.example/Activate_v3", RequestNamespace = "http://www.vendor.example/", ResponseNamespace = "http://www.vendor.example/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ActivationResult Activate_v3(string serial, string machineId, string customerName, string application, string version)
        {
            return (ActivationResult)(this.Invoke("Activate_v3", new object[] { serial, machineId, customerName, application, version })[0]);
        }

    }

    /// <summary>
    /// Input to ActivateLicense. Owner and its Address must be set, because the wrapper reads their
    /// fields without null checks.
    /// </summary>
    public class ActivationParameters
    {
        public string Serial { get; set; }

        public string MachineId { get; set; }

        public string CustomerName { get; set; }

        public string Application { get; set; }

        public string Version { get; set; }

        public LicenseOwner Owner { get; set; }

        public string[] CurrentSerials { get; set; }
    }

    /// <summary>
    /// Input to UpgradeLicenses. FromVersion and ToVersion are passed through as plain strings and
    /// are never parsed here.
    /// </summary>
    public class UpgradeParameters
    {
        public string[] Serials { get; set; }

        public string MachineId { get; set; }

        public string Application { get; set; }

        public string FromVersion { get; set; }
        public string ToVersion { get; set; }

        public LicenseOwner Owner { get; set; }
    }


    /// <summary>
    /// XmlSerializer fills the public fields of these classes from response elements in the service
    /// namespace, matching elements to fields by name.
    /// </summary>
    [XmlType(Namespace = "http://www.vendor.example/")]
    public class ActivationResult
    {
        public string ErrorMessage;
        public bool IsActivated;
        public string LicenseDetails;
    }

    [XmlType(Namespace = "http://www.vendor.example/")]
    public class RevalidationResult
    {
        public bool IsRevalidated;
        public string LicenseDetails;
        public string ErrorMessage;
    }

    [XmlType(Namespace = "http://www.vendor.example/")]
    public class UpgradeResult
    {
        public bool IsUpgraded;
        public string[] LicensesDetails;
        public string ErrorMessage;
    }
}
