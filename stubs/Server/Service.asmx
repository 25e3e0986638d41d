<%-- Stand-in for the app's backend: the one service address that both client proxies call. --%>
<%@ WebService Language="C#" Class="EvveNix.Server.Service, Server" %>
