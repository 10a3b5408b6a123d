<%@ Application Inherits="nc.Global" %>
