// Stands in for the back office's AgentSyncService web service: the four calls the app's proxy makes, document/literal.
using System;
using System.Data;
using System.Web.Services;
using System.Web.Services.Protocols;
using MobileLibrary.AgentSyncService;

namespace AgentSyncService
{
	[WebService(Namespace = Transfer.ServiceNamespace, Name = "Transfer")]
	[WebServiceBinding(Name = "TransferSoap", Namespace = Transfer.ServiceNamespace)]
	public class Transfer : WebService
	{
		public const string ServiceNamespace = "http://isales.local/AgentSyncService/";

		const string WrongAgent = "Unknown agent or wrong password.";

		/// <summary>
		/// The agent's whole data set as TerminalData; each call stamps the transfer and hands out the next pocket id sequence.
		/// </summary>
		[WebMethod]
		[SoapDocumentMethod(ServiceNamespace + "Receive", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public ReceiverResponse Receive(ReceiverRequest request)
		{
			lock (Store.Gate)
				using (var db = Store.Open())
				{
					if (!Store.IsAgent(db, request.IdAgent, request.DsPassword))
						return new ReceiverResponse { ErrorMessage = WrongAgent };
					Store.StampTransfer(db);
					return new ReceiverResponse { TerminalData = Download.Build(db, Store.Culture(request.DsCulture)) };
				}
		}

		/// <summary>
		/// Stores the uploaded records; ResultData answers each of them.
		/// </summary>
		[WebMethod]
		[SoapDocumentMethod(ServiceNamespace + "Send", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SenderResponse Send(SenderRequest request)
		{
			lock (Store.Gate)
				using (var db = Store.Open())
				{
					if (!Store.IsAgent(db, request.IdAgent, request.DsPassword))
						return new SenderResponse { ErrorMessage = WrongAgent };
					var upload = new Upload(db, request.IdAgent, request.IdReconciliation, Store.Culture(request.DsCulture));
					return new SenderResponse { ResultData = upload.Process(request.TerminalData ?? string.Empty) };
				}
		}

		/// <summary>
		/// The dealer's stock as "ID_PRODUCT_UNIT~stock~discarded" lines.
		/// </summary>
		[WebMethod]
		[SoapDocumentMethod(ServiceNamespace + "ReceiveDealerStock", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public ReceiverResponse ReceiveDealerStock(ReceiverRequest request)
		{
			lock (Store.Gate)
				using (var db = Store.Open())
				{
					if (!Store.IsAgent(db, request.IdAgent, request.DsPassword))
						return new ReceiverResponse { ErrorMessage = WrongAgent };
					return new ReceiverResponse { TerminalData = Download.DealerStock(db, Store.Culture(request.DsCulture)) };
				}
		}

		/// <summary>
		/// One online report ("0" to "6") for "IdRoute:r;DtFrom:yyyyMMdd;DtTo:yyyyMMdd"; an unknown code is a fault.
		/// </summary>
		[WebMethod]
		[SoapDocumentMethod(ServiceNamespace + "OnlinePDAReportData", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public DataTable OnlinePDAReportData(string reportId, string parameters)
		{
			lock (Store.Gate)
				using (var db = Store.Open())
				{
					var table = Reports.Build(db, reportId, parameters);
					if (table == null)
						throw new SoapException("Unknown report: " + reportId, SoapException.ClientFaultCode);
					return table;
				}
		}
	}
}
