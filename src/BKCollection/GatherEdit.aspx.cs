/*
 * Routes an edit request by the Type of the Item row named in the id query value. Type 1 is handed
 * to GatherAdd11.aspx with the same id, other types print "Other", and a missing row prints a
 * notice.
 */
namespace BKCollection{
 using System;
 using System.Data.OleDb;
 using System.Web;
 using System.Web.SessionState;
 using System.Web.UI;
 using System.Web.UI.WebControls;
 using System.Web.UI.HtmlControls;

 /// <summary>
 /// GatherEdit 的摘要说明
 /// </summary>
 public class GatherEditt : System.Web.UI.Page {
	protected override void OnInit(EventArgs e)
	{
		//
		// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
		//
		InitializeComponent();
		base.OnInit(e);
	}
	
	#region Web 窗体设计器生成的代码
	/// <summary>
	/// 设计器支持所需的方法 - 不要使用代码编辑器 
	/// 修改此方法的内容。 
	/// </summary>
	private void InitializeComponent() {    
    this.Load += new System.EventHandler(this.Page_Load);
	}
	#endregion

	private void Page_Load(object sender, System.EventArgs e) {
  if (IsPostBack) return;
    // A missing or non-numeric id makes int.Parse throw.
    int id=int.Parse(Request.QueryString["id"]);
      BKCollection.BK tmpobj=new BK();
      string sqltxt="select Type from Item where Id="+id;
      OleDbDataReader dr=tmpobj.MakeReader(sqltxt);
      if (!dr.Read()) {
        dr.Close();
        Response.Write("你选择的项目可能已经被删除或者不存在!!");
      }
      else
      switch(int.Parse(dr["Type"].ToString())){
      // The reader is closed before Server.Transfer because the transfer ends the current request,
      // which would otherwise leave the connection open.
      case 1: dr.Close();Server.Transfer("GatherAdd11.aspx?id="+id+"");break;
      case 2:
      case 3:
      default:dr.Close();Response.Write("Other");break;
      }
    }	
 }
}
