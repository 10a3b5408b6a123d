/*
 * Form page that creates or edits one scraping task row in the Item table. On a first GET with an
 * id query value, Page_Load fills the form from that row; without one it only labels the page as
 * adding. Bt_GatherAdd_Click writes the fields back with the same fifteen positional parameters in
 * both cases. It runs an insert when no id is present and an update of that Id otherwise.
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
 /// GatherAdd11 的摘要说明
 /// </summary>
 public class GatherAdd111 : System.Web.UI.Page {
    protected System.Web.UI.WebControls.Button Bt_GatherAdd;
    protected System.Web.UI.WebControls.RadioButtonList DownFlash;
    protected System.Web.UI.WebControls.RadioButtonList DownImg;
    protected System.Web.UI.WebControls.Literal L_State;
    protected System.Web.UI.WebControls.RegularExpressionValidator REV_Num;
    protected System.Web.UI.WebControls.RequiredFieldValidator RFV_Content;
    protected System.Web.UI.WebControls.RequiredFieldValidator RFV_GatherName;
    protected System.Web.UI.WebControls.RequiredFieldValidator RFV_ListArea;
    protected System.Web.UI.WebControls.RequiredFieldValidator RFV_ListUrl;
    protected System.Web.UI.WebControls.RequiredFieldValidator RFV_Num;
    protected System.Web.UI.WebControls.RequiredFieldValidator RFV_PageUrl;
    protected System.Web.UI.WebControls.RequiredFieldValidator RFV_Title;
    private string sqltxt;
    protected System.Web.UI.WebControls.TextBox TB_Author;
    protected System.Web.UI.WebControls.TextBox TB_Content;
    protected System.Web.UI.WebControls.TextBox TB_Date;
    protected System.Web.UI.WebControls.TextBox TB_Filter;
    protected System.Web.UI.WebControls.TextBox TB_From;
    protected System.Web.UI.WebControls.TextBox TB_GatherName;
    protected System.Web.UI.WebControls.TextBox TB_ListArea;
    protected System.Web.UI.WebControls.TextBox TB_ListNextUrl;
    protected System.Web.UI.WebControls.TextBox TB_ListUrl;
    protected System.Web.UI.WebControls.TextBox TB_Num;
    protected System.Web.UI.WebControls.TextBox TB_PageNextUrl;
    protected System.Web.UI.WebControls.TextBox TB_PageUrl;
    protected System.Web.UI.WebControls.TextBox TB_Title;
    /// <summary>
    /// Field values travel as OleDb parameters. Only the query-string Id is placed in the SQL text,
    /// and it passes through int.Parse first, which throws on non-numeric input.
    /// </summary>
    private void Bt_GatherAdd_Click(object sender, System.EventArgs e) {
      string name=TB_GatherName.Text;
      string StartUrl=TB_ListUrl.Text;
      string ListArea=TB_ListArea.Text;
      string NextListUrl=TB_ListNextUrl.Text;
      string PageUrl=TB_PageUrl.Text;
      string STitle=TB_Title.Text;
      string SContent=TB_Content.Text;
      string NextPageUrl=TB_PageNextUrl.Text;
      string SFrom=TB_From.Text;
      string SAuthor=TB_Author.Text;
      string SDateAndTime=TB_Date.Text;
      string Filter=TB_Filter.Text;
      // int.Parse throws on empty or non-numeric text, which ends the request before anything is
      // written.
      int GatherNum=int.Parse(TB_Num.Text);
      // The first item of each radio list stands for yes. Page_Load leaves exactly one item
      // selected, so Items[0].Selected gives the flag.
      bool DownImg=this.DownImg.Items[0].Selected;
      bool DownFlash=this.DownFlash.Items[0].Selected;
      string ResponseText="添加成功!";
      sqltxt="insert into Item(Name,StartUrl,ListArea,NextListUrl,PageUrl,STitle,SContent,NextPageUrl,SFrom,SAuthor,SDateAndTime,Filter,GatherNum,DownImg,DownFlash)values(?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)";
      if(Request.QueryString["id"]!=null){
        ResponseText="修改成功!";
        sqltxt="update Item set Name=?,StartUrl=?,ListArea=?,NextListUrl=?,PageUrl=?,STitle=?,SContent=?,NextPageUrl=?,SFrom=?,SAuthor=?,SDateAndTime=?,Filter=?,GatherNum=?,DownImg=?,DownFlash=? where Id="+int.Parse(Request.QueryString["id"]);  
      }
      // OleDb ignores these names and binds by position, so this order must match the fifteen ?
      // marks in whichever statement was chosen above.
      OleDbParameter[] parms=new OleDbParameter[]{
        new OleDbParameter("@Name",name),
        new OleDbParameter("@StartUrl",StartUrl),
        new OleDbParameter("@ListArea",ListArea),
        new OleDbParameter("@NextListUrl",NextListUrl),
        new OleDbParameter("@PageUrl",PageUrl),
        new OleDbParameter("@STitle",STitle),
        new OleDbParameter("@SContent",SContent),
        new OleDbParameter("@NextPageUrl",NextPageUrl),
        new OleDbParameter("@SFrom",SFrom),
        new OleDbParameter("@SAuthor",SAuthor),
        new OleDbParameter("@SDateAndTime",SDateAndTime),
        new OleDbParameter("@Filter",Filter),
        new OleDbParameter("@GatherNum",GatherNum),
        new OleDbParameter("@DownImg",DownImg),
        new OleDbParameter("@DownFlash",DownFlash)};
      BK tmpobj=new BK();
      // The statement runs through a reader, and closing the reader at once also closes the
      // connection it opened.
      OleDbDataReader dr=tmpobj.MakeReader(sqltxt,parms);
      dr.Close();
      Response.Write(ResponseText);
    }
	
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
    this.Bt_GatherAdd.Click += new System.EventHandler(this.Bt_GatherAdd_Click);
    this.Load += new System.EventHandler(this.Page_Load);
  }
  	private void Page_Load(object sender, System.EventArgs e) {
  // Only the first GET fills the form. On a postback the posted values must survive, or the click
  // handler would save the stored row again.
  if(Request.QueryString["id"]!=null && !IsPostBack){
  	  	 L_State.Text="你目前的操作：编辑项目";
       // The id is parsed to int before it is joined into the SQL, so a non-numeric id throws
       // instead of reaching the database.
       sqltxt="select * from Item where Id="+int.Parse(Request.QueryString["id"]);
       BK tmpobj=new BK(); 
       OleDbDataReader dr=tmpobj.MakeReader(sqltxt);
       dr.Read();
       TB_GatherName.Text=dr["Name"].ToString();
       TB_ListUrl.Text=dr["StartUrl"].ToString();
       TB_ListArea.Text=dr["ListArea"].ToString();
       TB_ListNextUrl.Text=dr["NextListUrl"].ToString();
       TB_PageUrl.Text=dr["PageUrl"].ToString();
       TB_Title.Text=dr["STitle"].ToString();
       TB_Content.Text=dr["SContent"].ToString();
       TB_PageNextUrl.Text=dr["NextPageUrl"].ToString();
       TB_From.Text=dr["SFrom"].ToString();
       TB_Author.Text=dr["SAuthor"].ToString();
       TB_Date.Text=dr["SDateAndTime"].ToString();
       TB_Filter.Text=dr["Filter"].ToString();
       TB_Num.Text=dr["GatherNum"].ToString();
       // These casts need DownImg and DownFlash to be boolean columns. Setting Items[1] to the
       // opposite keeps exactly one choice selected in each list.
       DownImg.Items[0].Selected=(bool)dr["DownImg"];
       DownImg.Items[1].Selected=!DownImg.Items[0].Selected;
       DownFlash.Items[0].Selected=(bool)dr["DownFlash"];
       DownFlash.Items[1].Selected=!DownFlash.Items[0].Selected;
       dr.Close();
  }else L_State.Text="你目前的操作：添加项目";
  }
	#endregion
 }
}
