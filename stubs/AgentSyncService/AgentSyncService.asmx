<%@ WebService Language="C#" Class="AgentSyncService.Transfer, AgentSyncService" %>
