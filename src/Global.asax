<%@ Application Codebehind="Global.asax.cs" Inherits="Lansazo.AlphaBook.MvcApplication" Language="C#" %>
