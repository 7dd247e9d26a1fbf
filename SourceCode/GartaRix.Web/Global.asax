<%@ Application Codebehind="Global.asax.cs" Inherits="GartaRix.Web.MvcApplication" Language="C#" %>
