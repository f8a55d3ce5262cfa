// Client proxy of the back office's AgentSyncService web service (SOAP 1.1, document/literal), with its request and response classes.
using System;
using System.ComponentModel;
using System.Data;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace MobileLibrary.AgentSyncService
{
	/// <summary>
	/// Each method is a wrapped document/literal call: the body element is the method name in
	/// ServiceNamespace, the SOAPAction is ServiceNamespace + method name, and the answer comes in
	/// the element method name + "Result".
	/// </summary>
	[DesignerCategory("code")]
	[WebServiceBinding(Name = "TransferSoap", Namespace = Transfer.ServiceNamespace)]
	public class Transfer : SoapHttpClientProtocol
	{
		public const string ServiceNamespace = "http://isales.local/AgentSyncService/";

		/// <summary>
		/// The agent's data to download, as TerminalData.
		/// </summary>
		[SoapDocumentMethod(ServiceNamespace + "Receive", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public ReceiverResponse Receive(ReceiverRequest request)
		{
			object[] results = this.Invoke("Receive", new object[] { request });
			return (ReceiverResponse)results[0];
		}

		/// <summary>
		/// Uploads the device's records in TerminalData; ResultData answers each record.
		/// </summary>
		[SoapDocumentMethod(ServiceNamespace + "Send", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SenderResponse Send(SenderRequest request)
		{
			object[] results = this.Invoke("Send", new object[] { request });
			return (SenderResponse)results[0];
		}

		/// <summary>
		/// The dealer's stock, as TerminalData lines.
		/// </summary>
		[SoapDocumentMethod(ServiceNamespace + "ReceiveDealerStock", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public ReceiverResponse ReceiveDealerStock(ReceiverRequest request)
		{
			object[] results = this.Invoke("ReceiveDealerStock", new object[] { request });
			return (ReceiverResponse)results[0];
		}

		/// <summary>
		/// One online report's rows; parameters is "Key:value" pairs separated by ';'.
		/// </summary>
		[SoapDocumentMethod(ServiceNamespace + "OnlinePDAReportData", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public DataTable OnlinePDAReportData(string reportId, string parameters)
		{
			object[] results = this.Invoke("OnlinePDAReportData", new object[] { reportId, parameters });
			return (DataTable)results[0];
		}
	}

	[Serializable]
	[XmlType(Namespace = Transfer.ServiceNamespace)]
	public class ReceiverRequest
	{
		public int IdAgent { get; set; }
		public string DsPassword { get; set; }
		public string DsVersion { get; set; }
		public string IdApplication { get; set; }
		public string DsCulture { get; set; }
		public bool FlOnlyChanged { get; set; }
	}

	[Serializable]
	[XmlType(Namespace = Transfer.ServiceNamespace)]
	public class ReceiverResponse
	{
		public string ErrorMessage { get; set; }
		public string TerminalData { get; set; }
	}

	[Serializable]
	[XmlType(Namespace = Transfer.ServiceNamespace)]
	public class SenderRequest
	{
		public int IdAgent { get; set; }
		public int IdReconciliation { get; set; }
		public string DsPassword { get; set; }
		public string DsVersion { get; set; }
		public string IdApplication { get; set; }
		public string DsCulture { get; set; }
		public string TerminalData { get; set; }
	}

	[Serializable]
	[XmlType(Namespace = Transfer.ServiceNamespace)]
	public class SenderResponse
	{
		public string ErrorMessage { get; set; }
		public string ResultData { get; set; }
	}
}
