<%@ Application Codebehind="Global.asax.cs" Inherits="EvneTix.MvcApplication" Language="C#" %>
