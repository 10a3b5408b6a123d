<%@ Page Language="C#" AutoEventWireup="false" Inherits="BKCollection.loginn" %>
<html>
<head><title>登录</title></head>
<body>
<form runat="server">
账号：<asp:TextBox ID="Username" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator" runat="server" ControlToValidate="Username" ErrorMessage="请输入账号" /><br />
密码：<asp:TextBox ID="Password" TextMode="Password" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="Password" ErrorMessage="请输入密码" /><br />
<asp:Button ID="Submit" Text="登录" runat="server" />
</form>
</body>
</html>
