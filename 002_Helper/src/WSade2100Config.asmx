<%@ WebService Language="C#" CodeBehind="WSade2100Config.asmx.cs" Class="GlobServiceFE.WSade2100Config" %>
