using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace Nortavex.Diagnostics
{
	/// <summary>
	/// Represent a log statement record
	/// </summary>
	public struct LogStruct
	{
		/// <summary>Event message content</summary>
		public String m_Message;
		/// <summary>Message category</summary>
		public TraceEventType m_EventType;
		/// <summary>When the message has been received</summary>
		public DateTime m_Date;
	}

	#region TraceEvents

	/// <summary>
	/// Event ids written with trace events. They are grouped into ranges by area: 1 and 10 for
	/// general events, 1000–1012 for service and job events, 1040–1057 for connectors, 1080 for the
	/// web services API and 1100 for workflows. Numbers already in use should not be reassigned,
	/// because logs and monitoring may filter on them.
	/// </summary>
	public static class TraceEvents
	{
		#region General

		/// <summary>
		/// A non-critical warning was raised during the execution of the service.
		/// See the event message for furter details.
		/// </summary>
		public const Int32 GeneralWarning = 1;

		/// <summary>
		/// An unexpected exception was raised during the execution of the service.
		/// In most cases this does not cause any loss of data or stop the service.
		/// Please send the log file to support with a description of what was
		/// happening to facilitate debugging.
		/// </summary>
		public const Int32 GeneralNonCriticalError = 10;

		/// <summary>
		/// An unexpected exception was raised during the execution of the service.
		/// This caused the service to stop. Please send the log file to
		/// support with a description of what was happening to facilitate debugging.
		/// </summary>
		public const Int32 GeneralCriticalError = 1000;

		#endregion

		#region Service Startup

		/// <summary>
		/// The service could not be started because the service
		/// failed to start. See the log file for details on the error.
		/// This event only occurs if the debug level is where
		/// information is on for all sources.
		/// </summary>
		public const Int32 ServiceCannotStart = 1001;

		/// <summary>
		/// A plugin failed to load and the service will now continue to shut down.
		/// Please ensure that you have sufficient rights on the assembly file for
		/// the user that the service is running with.
		/// This event only occurs if the debug level is where
		/// information is on for all sources.
		/// </summary>
		public const Int32 ServicePluginFailed = 1002;

		/// <summary>
		/// The license file is invalid or does not exit. Service execution cannot continue.
		/// </summary>
		public const Int32 InvalidLicense = 1003;

		#endregion

		#region Service Shutdown

		/// <summary>
		/// The service is stopping.
		/// This event only occurs if the debug level is where
		/// information is on for all sources.
		/// </summary>
		public const Int32 ServiceStopping = 1008;

		/// <summary>
		/// This should normally not happen. The service caught an unexpected exception
		/// and could not complete its operation normally. Please send the log file to
		/// support with a full description of what was happening at the time
		/// the service stopped, to facilitate further investigation.
		/// </summary>
		public const Int32 ServiceUnhandledError = 1009;

		#endregion

		#region JobEngine

		/// <summary>
		/// A job failed unexpectedly. This was caused by an exception
		/// that was raised in the job execution. Please see the log for
		/// more information and send this detail to support for further
		/// diagnosis.
		/// This event only occurs if the debug level is where
		/// information is on for all sources.
		/// </summary>
		public const Int32 JobFailedUnexpectedly = 1010;

		/// <summary>
		/// An unexpected exception was caught at the JobEngine level.
		/// This may cause the JobEngine to fail.
		/// </summary>
		public const Int32 JobEngineFailed = 1011;

		#endregion

		#region Garbage Clean-up

		/// <summary>
		///	This event is triggered whenever an error is detected during the
		/// the garbage clean up process. See the event message for furter details.
		/// Note
		/// It is possible that this error has physically cleaned up some garbage from
		/// the SQL Server data files. So it does not necessarily mean garbage is remaining
		/// in the system.
		/// </summary>
		public const Int32 GarbageCleanUpFails = 1012;

		#endregion

		#region Connectivity Services

		/// <summary>
		/// The POP3 mail connector plug-in failed unexpectedly during its execution on behalf of a recipient account.
		/// This event only occurs if the debug level is where
		/// information is on for all sources.
		/// </summary>
		public const Int32 Pop3ConnectorFailedUnexpectedly = 1040;

		/// <summary>
		/// The quarantine drop connector plug-in failed unexpectedly during its execution on behalf of a recipient account.
		/// This event only occurs if the debug level is where
		/// information is on for all sources.
		/// </summary>
		public const Int32 DropConnectorFailedUnexpectedly = 1045;

		/// <summary>
		/// The SMTP mail connector plug-in failed unexpectedly during its execution on behalf of a recipient account.
		/// This event only occurs if the debug level is where
		/// information is on for all sources.
		/// </summary>
		public const Int32 SmtpConnectorFailedUnexpectedly = 1050;

		/// <summary>
		/// An SMTP mail recently sent by the MapiProxy is still found waiting in the smtp outbox.
		/// This event only occurs if the debug level is where
		/// information is on for all sources.
		/// </summary>
		public const Int32 MailedQueuedLongerThanValidationTimeout = 1051;

		/// <summary>
		/// The Exchange connector plug-in failed unexpectedly during its execution on behalf of a recipient account.
		/// This event only occurs if the debug level is where
		/// information is on for all sources.
		/// </summary>
		public const Int32 ExchangeConnectorFailedUnexpectedly = 1055;

		/// <summary>
		/// The Google connector plug-in failed unexpectedly during its execution on behalf of a recipient account.
		/// This event only occurs if the debug level is where
		/// information is on for all sources.
		/// </summary>
		public const Int32 GoogleConnectorFailedUnexpectedly = 1056;

		/// <summary>
		/// The Imap connector plug-in failed unexpectedly during its execution on behalf of a recipient account.
		/// This event only occurs if the debug level is where
		/// information is on for all sources.
		/// </summary>
		public const Int32 ImapConnectorFailedUnexpectedly = 1057;
		#endregion

		#region WsApi Service

		/// <summary>
		/// The Web Services Api plugin could not be started because the service
		/// or plugin failed to start. See the log file for details on the error.
		/// This event only occurs if the debug level is where
		/// information is on for all sources.
		/// </summary>
		public const Int32 WebServicePluginCannotStart = 1080;

		#endregion

		#region Workflow

		/// <summary>
		/// A critical workflow failure occurred.
		/// </summary>
		public const Int32 WorkflowCriticalError = 1100;

		#endregion
	}
	#endregion

	#region TraceSources

	/// <summary>
	/// Names of trace sources. Dotted names form a hierarchy, and several are built by
	/// concatenation so that a child always shares its parent's prefix. For example, eBilling
	/// becomes "Business.Logistics.eBilling".
	/// </summary>
	public static class TraceSources
	{
		/// <summary>
		/// A source for code that has no area-specific source of its own.
		/// </summary>
		public const String LegacyTraceSource = "LegacyTraceSource";

		public const String ActivityGeneration = "Business.Activities.Generation";
		public const String Logistics = "Business.Logistics";
		/// <summary>
		/// eBilling and Packing derive from Logistics, so renaming Logistics renames them too.
		/// </summary>
		public const String eBilling = Logistics + ".eBilling";
		public const String Packing = Logistics + ".Packing";
		public const String FinancialStatementProcessing = "Business.Financials.Processing";
		public const String DebtorDunning = "Business.Financials.Dunning";
		public const String GeneralLedger = "Business.Financials.GeneralLedger";
		public const String ProjectsResourceDisposition = "Business.Projects.ResourceDisposition";
		public const String ProjectsTaskDisposition = "Business.Projects.TaskDisposition";
		public const String Payments = "Business.Financials.Payments";
		/// <summary>
		/// Resolves to "Business.Financials.Payments.ISO20022".
		/// </summary>
		public const String PaymentsIso20022 = Payments + ".ISO20022";

		public const String Service = "Portal.Service";
		/// <summary>
		/// Resolves to "Portal.Service.JobEngine".
		/// </summary>
		public const String JobEngine = Service + ".JobEngine";
		public const String PortalConnection = "Portal.Connection";
		public const String PortalConnectionStatistics = PortalConnection + ".Statistics";
		public const String PortalCacheImages = "Portal.Cache.Images";
		public const String PortalCacheUpdate = "Portal.Cache.Update";
		public const String Workflows = "Portal.Workflows";
		public const String FullTextSearch = "Portal.FTSearch";
		public const String DocumentDigitalSignature = "Portal.Documents.DigitalSignature";
		public const String Printing = "Portal.Printing";

		public const String ConnectivityExport = "Connectivity.Export";
		/// <summary>
		/// The constant's name says ItemSyncState, but its value ends in ".Mapping". The Exchange,
		/// Google and Imap sync sources follow the same pattern.
		/// </summary>
		public const String ConnectivityItemSyncState = "Connectivity.Mapping";
		public const String ConnectivityMime = "Connectivity.Mime";
		public const String ConnectivityMail = "Connectivity.Mail";

		public const String ConnectivityCalendar = "Connectivity.Calendar";

		/// <summary>
		/// The Drop, Pop3 and Smtp sources sit under "Connectivity.Mail" by spelling only, because
		/// they are literal strings rather than being built from ConnectivityMail.
		/// </summary>
		public const String ConnectivityMailDrop = "Connectivity.Mail.Drop";
		public const String ConnectivityPop3 = "Connectivity.Mail.Pop3";
		public const String ConnectivitySmtp = "Connectivity.Mail.Smtp";

		public const String ConnectivityExchange = "Connectivity.Exchange";
		/// <summary>
		/// Resolves to "Connectivity.Exchange.ExchangeWebServiceTraces".
		/// </summary>
		public const String ConnectivityExchangeWebServiceTraces = ConnectivityExchange + ".ExchangeWebServiceTraces";
		public const String ConnectivityExchangeItemSyncState = ConnectivityExchange + ".Mapping";
		public const String ConnectivityExchangeSyncState = ConnectivityExchange + ".SyncState";

		public const String ConnectivityGoogle = "Connectivity.Google";
		public const String ConnectivityGoogleItemSyncState = ConnectivityGoogle + ".Mapping";
		public const String ConnectivityGoogleSyncState = ConnectivityGoogle + ".SyncState";

		public const String ConnectivityUnifiedImport = "Connectivity.Import";

		public const String eShop = "Connectivity.EShop";

		public const String ConnectivityImap = "Connectivity.Imap";
		public const String ConnectivityImapServiceTraces = ConnectivityImap + ".ImapServiceTraces";
		public const String ConnectivityImapItemSyncState = ConnectivityImap + ".Mapping";
		public const String ConnectivityImapSyncState = ConnectivityImap + ".SyncState";

		public const String WsApiService = "WsApi.Service";
		public const String WsApiMapping = "WsApi.Mapping";
		public const String WsApiAuthentication = "WsApi.Authentication";
		public const String WsApiChannels = "WsApi.Channels";
		public const String WsApiFaults = "WsApi.Faults";

		public const String WsApiApp = "WsApi.App";
		/// <summary>
		/// The WsApi app sources all share the "WsApi.App." prefix.
		/// </summary>
		public const String WsApiDocuments = WsApiApp + ".Documents";
		public const String WsApiActivities = WsApiApp + ".Activities";
		public const String WsApiSales = WsApiApp + ".Sales";
		public const String WsApiFinancials = WsApiApp + ".Financials";

		public const String MobileClientPushNotification = "Mobile.PushNotification";
		public const String MobileClientSession = "Mobile.Session";

		public const String Tapi = "Client.Tapi";
		public const String UIControls = "Client.Controls";
		/// <summary>
		/// Resolves to "Client.Controls.TextEditors".
		/// </summary>
		public const String UIControlsTextEditors = UIControls + ".TextEditors";
		public const String AccountSearch = "Client.Connectivity.AccountSearch";
		public const String EmailRules = "Business.Activities.EmailRules";
		public const String Preview = "Client.Preview.Engine";
		public const String JobMonitor = "Client.JobMonitor";

		public const String CustomerService = "Business.CustomerService";
		public const String UserSettings = "Portal.UserSettings";
		public const String DocumentManagement = "Business.DocumentManagement";
		public const String ConnectivityOsm = "Connectivity.Osm";
		public const String Licensing = "Business.Licensing";
	}
	#endregion
}
