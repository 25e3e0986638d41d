<%@ WebService Language="C#" Class="EvveNix.Server.Service" %>
