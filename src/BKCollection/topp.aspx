<%@ Page Language="C#" AutoEventWireup="false" Inherits="BKCollection.admin_topp" %>
<html>
<body><asp:Label ID="LbNote" runat="server" /></body>
</html>
