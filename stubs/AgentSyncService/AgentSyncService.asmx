<%-- Stand-in for the back office's AgentSyncService web service: the service class is AgentSyncService.Transfer (src/Transfer.cs). --%>
<%@ WebService Language="C#" Class="AgentSyncService.Transfer, AgentSyncService" %>
