<%@ Application Inherits="myhome.MvcApplication" Language="C#" %>
