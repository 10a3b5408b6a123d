/*
 * Runs one scraping task end to end and streams progress to the browser. Page_Load reads the Item
 * row named by the id query value and turns each stored pattern into a regex by replacing its
 * placeholder marker with a lazy capture group. It then walks the list pages, extracting article
 * links from each and running getpage on a background thread until it ends. getpage shares these
 * fields, taking links from GetPageListRs and counting them in GatherNum. Each article is fetched,
 * skipped if its title is already in Soft, joined with any follow-on pages, cleaned, and inserted
 * when both title and body are found.
 */
namespace BKCollection{
 using System;
 using System.Web;
 using System.Web.SessionState;
 using System.Web.UI;
 using System.Web.UI.WebControls;
 using System.Web.UI.HtmlControls;
 using System.Data.OleDb;
 using System.Threading;
 using System.Text;  
 
 /// <summary>
 /// Gatherr 的摘要说明
 /// </summary>
 public partial class Gatherr : System.Web.UI.Page {
    protected System.Web.UI.WebControls.Button Button1;
    /// <summary>
    /// Per-run limit read from GatherNum in the Item row; 0 means no limit.
    /// </summary>
    private int ConstNum;
    private int GatherNum;
    private String[] GetPageListRs;
    private int Id;
    private string ListUrl;
    /// <summary>
    /// Position just past the next link to take in GetPageListRs; getpage decrements it before each
    /// read.
    /// </summary>
    private int PageListNum;
    private string RegAuthor;
    private string RegContent;
    private string RegDateAndTime;
    private string RegFilter;
    private string RegFrom;
    private string RegListArea;
    private string RegListNextUrl;
    private string RegPageNextUrl;
    private string RegPageUrl;
    private string RegTitle;
    private BK tmpobj;
    public Gatherr() {
      this.GatherNum = 0;
      this.Id =int.Parse(HttpContext.Current.Request.QueryString["id"]);
      this.tmpobj=new BK();
    }
    
    /**获取内容页数据**/
    private void getpage() {
      string PageUrl;
      StringBuilder sb=new StringBuilder();
      string body="";
      string pagebody="";
      string Title="";
      string SQLtxt="";
      string SFrom="";
      string SAuthor="";
      string SDate="";
      string nexpage="";
      string Item;
      bool pi=true;
      // Links are taken from last to first. With 3 links, PageListNum goes to 2, 1 and 0, and the
      // fourth pass reaches -1 and stops.
      while(this.PageListNum>=0){
       this.PageListNum=this.PageListNum - 1;
       if(ConstNum==0){
        if(this.PageListNum<0){pi=false;}
       }else
       if(this.PageListNum<0){pi=false;}
       else if(this.GatherNum>=ConstNum){pi=false;}
       
       if(!pi){ 
        this.PageListNum=-1;
        // Aborting ends the worker thread at once, which lets the polling loop in Page_Load move
        // on. The call sits outside the try, so the catch below does not handle it.
        System.Threading.Thread.CurrentThread.Abort();
      }
       
       PageUrl=this.GetPageListRs[this.PageListNum];
       // The count rises before the fetch, so duplicates and failed pages still use up the limit.
       this.GatherNum=this.GatherNum+1;
       PageUrl=this.tmpobj.FormatUrl(this.ListUrl,PageUrl);
       Item="<br>"+PageUrl;
       Response.Write(Item);
       
       try{
        
        body=this.tmpobj.GetHttp(PageUrl);
        Title=tmpobj.CutStr(body,this.RegTitle)[0];
       
         SQLtxt="select STitle from Soft where STitle=?";
         // A title already stored in Soft skips the page. The reader is closed before continuing
         // so its connection is released.
         OleDbDataReader dr=this.tmpobj.MakeReader(SQLtxt,new OleDbParameter("@STitle",Title));
         if(dr.Read()){ 
            dr.Close();
            Response.Write("<font color='green'>已经存在</font>");
            continue;
         }
         dr.Close();
       
       if(RegFrom!="") SFrom=tmpobj.CutStr(body,this.RegFrom)[0];
       if(RegAuthor!="")SAuthor=tmpobj.CutStr(body,this.RegAuthor)[0];
       if(RegDateAndTime!="")SDate=tmpobj.CutStr(body,this.RegDateAndTime)[0];
       sb.Length=0;
       sb.Append(tmpobj.CutStr(body,this.RegContent)[0]);
       
       if(RegPageNextUrl!=""){
       nexpage=tmpobj.CutStr(body,this.RegPageNextUrl)[0];
       // Each follow-on page is resolved against the article's first URL and its content appended.
       // The loop then looks for that page's own next link and stops when none is found.
       if(nexpage!="")
        do{
          nexpage=tmpobj.FormatUrl(PageUrl,nexpage);
          body=this.tmpobj.GetHttp(nexpage); 
          sb.Append(tmpobj.CutStr(body,this.RegContent)[0]);
          nexpage=tmpobj.CutStr(body,this.RegPageNextUrl)[0];   
        }while (nexpage!="");
       }
       
       pagebody=this.tmpobj.BKFilter(sb.ToString(),this.RegFilter); 
       // Media links ending in the listed extensions are made absolute; group 3 of this pattern is
       // the link that GetUrl rewrites.
       pagebody=this.tmpobj.GetUrl(PageUrl,pagebody,@"<[\S\s][^>]*(\ssrc=|\svalue=|\shref=)('|"")?([^>""'\s]*\.(gif|jpg|bmp|jpeg|psd|png|svg|dxf|wmf|tiff|swf))('|"")?[\S\s][^>]*>");
       if(Title!="" && pagebody!=""){
       SQLtxt="insert into Soft(STitle,SContent,SFrom,SAuthor,SDateAndTime,GatherId)values(?,?,?,?,?,?)";
       OleDbDataReader ir=tmpobj.MakeReader(SQLtxt,
         new OleDbParameter("@STitle",Title),
         new OleDbParameter("@SContent",pagebody),
         new OleDbParameter("@SFrom",SFrom),
         new OleDbParameter("@SAuthor",SAuthor),
         new OleDbParameter("@SDateAndTime",SDate),
         new OleDbParameter("@GatherId",Id.ToString()));
       ir.Close();
       Response.Write("<font color='blue'>添加成功</font>");
       }else{
         Response.Write("<font color='red'>部分内容获取失败</font>");
       }
       }catch (Exception ee) {
           // A failure on one article is reported, and the loop goes on to the next link.
           Response.Write("错误:"+ee.ToString());
       }
      }
      
     }
	protected override void OnInit(EventArgs e)
	{
		//
		// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
		//
		InitializeComponent();
		base.OnInit(e);
	}
	private void InitializeComponent() {
    this.Load += new System.EventHandler(this.Page_Load);
  }
	    private void Page_Load(object sender, System.EventArgs e) {
		if(!IsPostBack){
      
      Response.Write("dd");
      // With buffering off, each Write is sent at once, so progress appears while the run
      // continues.
      Response.BufferOutput = false;
      Response.Write("<HTML><HEAD><link rel=\"stylesheet\" href=\"style.css\" type=\"text/css\"/></HEAD><body>");
      Response.Write("采集进行中……");
            string Sql="select * from Item where Id="+this.Id;
            OleDbDataReader dr=this.tmpobj.MakeReader(Sql);
            if(this.Id!=0 && dr.Read()){
          this.ListUrl=dr["StartUrl"].ToString();
          // The list area uses an open lazy group. The link patterns use [^<>] so that a captured
          // URL stays inside one tag.
          this.RegListArea=dr["ListArea"].ToString().Replace(@"\[lanlevel\.com]","([\\S\\s]*?)");
          this.RegListNextUrl=dr["NextListUrl"].ToString().Replace(@"\[lanlevel\.com]","([\\S\\s][^<>]*?)");
          this.RegPageUrl=dr["PageUrl"].ToString().Replace(@"\[lanlevel\.com]","([\\S\\s][^<>]*?)");
          this.RegPageNextUrl=dr["NextPageUrl"].ToString().Replace(@"\[lanlevel\.com]","([\\S\\s][^<>]*?)");
          this.RegTitle=dr["STitle"].ToString().Replace(@"\[lanlevel\.com]","([\\S\\s]*?)");
          this.RegContent=dr["SContent"].ToString().Replace(@"\[lanlevel\.com]","([\\S\\s]*?)");
          this.RegFrom=dr["SFrom"].ToString().Replace(@"\[lanlevel\.com]","([\\S\\s]*?)");
          this.RegAuthor=dr["SAuthor"].ToString().Replace(@"\[lanlevel\.com]","([\\S\\s]*?)");
          this.RegDateAndTime=dr["SDateAndTime"].ToString().Replace(@"\[lanlevel\.com]","([\\S\\s]*?)");
          this.ConstNum=(int)dr["GatherNum"];
          this.RegFilter=dr["Filter"].ToString();
        try{
          while(this.ListUrl!=""){
            // The limit is checked here only between list pages; getpage checks it for every link.
            if (this.GatherNum>=ConstNum && ConstNum>0) {
               break;
            } 
            
            string ListBody=this.tmpobj.GetHttp(this.ListUrl);
            string[] strList=this.tmpobj.CutStr(ListBody,this.RegListArea);
            this.GetPageListRs=this.tmpobj.CutStr(strList[0],this.RegPageUrl);
            this.PageListNum=this.GetPageListRs.Length;
            // Page_Load waits for the worker by polling IsAlive, so articles are handled one list
            // page at a time.
            Thread th=new Thread(new ThreadStart(this.getpage));
            th.IsBackground=true;
            th.Name="BK01";
            th.Start();
            while(th.IsAlive) Thread.Sleep(1);
            
            
            string nextListPage;
            // An empty next link ends the outer loop. Otherwise the link is made absolute against
            // the current list URL.
            if(RegListNextUrl!=""){
              nextListPage=this.tmpobj.CutStr(ListBody,RegListNextUrl)[0];
              if(nextListPage!="")    nextListPage=this.tmpobj.FormatUrl(ListUrl,nextListPage);
            }else nextListPage="";
            ListUrl=nextListPage;
          }
                   Response.Write("<br>采集完成，本次采集任务数："+this.GatherNum);
        }catch (Exception ex) {
           Response.Write(ex.Message);
        }finally{
         dr.Close();
        }
            }else{
         dr.Close();
         Response.Write("你选择的项目可能已经被删除!");
          
        }
		}
	}

  private void Button1_Click(object sender, System.EventArgs e) {
  }
 }
}
