/*
 * Login page in which Submit_Click looks up an Admin row matching the entered name and password
 * through positional parameters. A match issues a persistent forms-authentication ticket and
 * redirects to the return page. Otherwise an error is written and any existing ticket is removed.
 */
namespace BKCollection{
 using System;
 using System.Web;
 using System.Web.SessionState;
 using System.Web.UI;
 using System.Web.UI.WebControls;
 using System.Web.UI.HtmlControls;
 using System.Data.OleDb;

 /// <summary>
 /// loginn211 的摘要说明。
 /// </summary>
 public class loginn : System.Web.UI.Page {
  protected System.Web.UI.WebControls.Label Label1;
  protected System.Web.UI.WebControls.TextBox Password;
  protected System.Web.UI.WebControls.RegularExpressionValidator Regularexpressionvalidator1;
  protected System.Web.UI.WebControls.RegularExpressionValidator Regularexpressionvalidator2;
  protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator;
  protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
  protected System.Web.UI.WebControls.Button Submit;
  protected System.Web.UI.WebControls.TextBox Username;
  
  private void InitializeComponent() {
    this.Submit.Click += new System.EventHandler(this.Submit_Click);
    this.Load += new System.EventHandler(this.Page_Load);
  }
  
  protected override void OnInit(EventArgs e) {
    InitializeComponent();
    base.OnInit(e);
  }

  private void Page_Load(object sender, System.EventArgs e) {
  }
  private void Submit_Click(object sender, System.EventArgs e) {
     string sql="select * from Admin where Name=? and Pwd=?";
     BK tmpobj=new BK();
     OleDbDataReader dr=tmpobj.MakeReader(sql,new OleDbParameter("@Name",Username.Text),new OleDbParameter("@Pwd",Password.Text));
     // The reader is closed in both branches so its connection is released before responding.
     if(dr.Read()){
       dr.Close();
       tmpobj.LoginIn(Username.Text);
     }else{
       dr.Close();
       Response.Write("账号或者密码错误!");
       tmpobj.LoginOut();
     } 
  }
 }
}
