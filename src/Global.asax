<%@ Application Inherits="PelviVio.WebApiApplication" Language="C#" %>
