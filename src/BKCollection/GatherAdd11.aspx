<%@ Page Language="C#" AutoEventWireup="false" ValidateRequest="false" Inherits="BKCollection.GatherAdd111" %>
<html>
<head><title>采集项目</title></head>
<body>
<form runat="server">
<asp:Literal ID="L_State" runat="server" />
<table>
<tr><td>名称</td><td><asp:TextBox ID="TB_GatherName" runat="server" /><asp:RequiredFieldValidator ID="RFV_GatherName" runat="server" ControlToValidate="TB_GatherName" ErrorMessage="必填" /></td></tr>
<tr><td>列表页地址</td><td><asp:TextBox ID="TB_ListUrl" runat="server" /><asp:RequiredFieldValidator ID="RFV_ListUrl" runat="server" ControlToValidate="TB_ListUrl" ErrorMessage="必填" /></td></tr>
<tr><td>列表区域</td><td><asp:TextBox ID="TB_ListArea" runat="server" /><asp:RequiredFieldValidator ID="RFV_ListArea" runat="server" ControlToValidate="TB_ListArea" ErrorMessage="必填" /></td></tr>
<tr><td>下一列表页</td><td><asp:TextBox ID="TB_ListNextUrl" runat="server" /></td></tr>
<tr><td>内容页地址</td><td><asp:TextBox ID="TB_PageUrl" runat="server" /><asp:RequiredFieldValidator ID="RFV_PageUrl" runat="server" ControlToValidate="TB_PageUrl" ErrorMessage="必填" /></td></tr>
<tr><td>标题</td><td><asp:TextBox ID="TB_Title" runat="server" /><asp:RequiredFieldValidator ID="RFV_Title" runat="server" ControlToValidate="TB_Title" ErrorMessage="必填" /></td></tr>
<tr><td>内容</td><td><asp:TextBox ID="TB_Content" runat="server" /><asp:RequiredFieldValidator ID="RFV_Content" runat="server" ControlToValidate="TB_Content" ErrorMessage="必填" /></td></tr>
<tr><td>内容下一页</td><td><asp:TextBox ID="TB_PageNextUrl" runat="server" /></td></tr>
<tr><td>来源</td><td><asp:TextBox ID="TB_From" runat="server" /></td></tr>
<tr><td>作者</td><td><asp:TextBox ID="TB_Author" runat="server" /></td></tr>
<tr><td>日期</td><td><asp:TextBox ID="TB_Date" runat="server" /></td></tr>
<tr><td>过滤(一行一个)</td><td><asp:TextBox ID="TB_Filter" runat="server" TextMode="MultiLine" /></td></tr>
<tr><td>采集数量(0不限)</td><td><asp:TextBox ID="TB_Num" runat="server" /><asp:RequiredFieldValidator ID="RFV_Num" runat="server" ControlToValidate="TB_Num" ErrorMessage="必填" /><asp:RegularExpressionValidator ID="REV_Num" runat="server" ControlToValidate="TB_Num" ValidationExpression="\d+" ErrorMessage="只能是数字" /></td></tr>
<tr><td>下载图片</td><td><asp:RadioButtonList ID="DownImg" runat="server" RepeatDirection="Horizontal"><asp:ListItem>是</asp:ListItem><asp:ListItem Selected="True">否</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>下载动画</td><td><asp:RadioButtonList ID="DownFlash" runat="server" RepeatDirection="Horizontal"><asp:ListItem>是</asp:ListItem><asp:ListItem Selected="True">否</asp:ListItem></asp:RadioButtonList></td></tr>
</table>
<asp:Button ID="Bt_GatherAdd" Text="保存" runat="server" />
</form>
</body>
</html>
