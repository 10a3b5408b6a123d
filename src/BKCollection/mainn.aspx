<%@ Page Language="C#" AutoEventWireup="false" Inherits="BKCollection.admin_mainn" %>
<html>
<head><title>采集项目</title></head>
<body>
<form runat="server">
<a href="GatherAdd11.aspx">添加项目</a>
<asp:DataGrid ID="DGGatherList" runat="server" DataKeyField="Id" OnDeleteCommand="DG_DelCommand">
<Columns>
<asp:HyperLinkColumn Text="编辑" DataNavigateUrlField="Id" DataNavigateUrlFormatString="GatherEdit.aspx?id={0}" />
<asp:HyperLinkColumn Text="采集" DataNavigateUrlField="Id" DataNavigateUrlFormatString="gatherr.aspx?id={0}" />
<asp:ButtonColumn Text="删除" CommandName="Delete" />
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
