/*
 * Shared data and scraping helpers for the pages. Each database call opens a new OleDb connection
 * through MakeConn, using the string built in the constructor, and a returned reader owns that
 * connection until it is closed. For scraping, GetHttp downloads a page and CutStr extracts the
 * first capture groups. FormatUrl makes links absolute, GetUrl applies FormatUrl to links inside
 * matched tags, and BKFilter deletes text by regex.
 */
namespace BKCollection{
 using System;
 using System.Web;
 using System.Web.SessionState;
 using System.Web.UI;
 using System.Web.UI.WebControls;
 using System.Web.UI.HtmlControls;
 using System.Data.OleDb;
 using System.Data; 
 using System.Text.RegularExpressions;
 using System.Net;

  public

 class BK:Page {
  string connstr;
  public BK(){
	// The ConnString setting is followed directly by the server path of the MDBpath setting.
	// Because HttpContext.Current is read here, a BK can only be built while a request is running.
	connstr=System.Configuration.ConfigurationSettings.AppSettings.Get("ConnString")+ HttpContext.Current.Server.MapPath(System.Configuration.ConfigurationSettings.AppSettings.Get("MDBpath"));
  }
  
  /************************************过滤字符串(多个))******************/
  public string BKFilter(string sString,string tFilter) {
    // Every line of tFilter is a separate regex. The empty entry left between a CR and an LF
    // matches only empty text and removes nothing.
    string[] filter=tFilter.Split('\r','\n');
    foreach (String s in filter)
    sString=Regex.Replace(sString,s,"");
    return sString;
  }
  
  //Close DB
  void CloseConn(OleDbConnection conn) {
     if (conn.State == ConnectionState.Open) conn.Close();
  }
  /***********************************截取字符串**************************/
  public string[] CutStr(String sStr,String Patrn) {
    Regex r =new Regex(Patrn,RegexOptions.Compiled);
    MatchCollection m=r.Matches(sStr);
    // Items are capture group 1, so each pattern needs at least one group. With no match the
    // result is a single empty string, which lets callers read [0] without a length check.
    if (m.Count>0) {
      string[] value=new string[m.Count];
      for(int i=0;i<m.Count;i++) {
        value[i]=m[i].Groups[1].Value;  
      }
      return value;
    }
    else {
     string[] value=new string[1];
     value[0]="";
     return value;  
    }
  }
  
  //Bind DataGrid
  public void DG_Bind(System.Web.UI.WebControls.DataGrid myDG,String sqltxt,String tablename) {
    myDG.DataSource = MakeDS(sqltxt,tablename); 
	myDG.DataBind();
  }
  

  //FormatUrl
  public string FormatUrl(string BaseUrl,string theUrl) {
    int PathParts=0;
    String SiteUrl=BaseUrl.Substring(0,BaseUrl.IndexOf("/",8));
    BaseUrl=BaseUrl.Substring(0,BaseUrl.LastIndexOf("/"));
    if (theUrl.StartsWith("./")){
      theUrl=theUrl.Remove(0,1);
      theUrl=BaseUrl+theUrl;
    }
    else if (theUrl.StartsWith("/")) {  
      theUrl=SiteUrl+theUrl;
    }
    else{
      if (theUrl.StartsWith("../")) {
        PathParts=0;
        while (theUrl.StartsWith("../")){
          PathParts=PathParts+1;
          theUrl=theUrl.Remove(0,3);
        }
        for(int i=0;i<PathParts;i++)
        BaseUrl=BaseUrl.Substring(0,BaseUrl.LastIndexOf("/",BaseUrl.Length-2));
        theUrl=BaseUrl+"/"+theUrl;
      }
    }
    // A bare name such as "d.html" matches none of the branches above and is joined here to the
    // current directory. Results that are already absolute pass through unchanged.
    if (!theUrl.ToLower().StartsWith("http://") && !theUrl.ToLower().StartsWith("https://")) theUrl=BaseUrl+"/"+theUrl;
    return theUrl;
  }
  
  //GetHttp
  public string GetHttp(string sUrl) {
    using(WebClient wc=new WebClient()){
    wc.Credentials=System.Net.CredentialCache.DefaultCredentials;
    byte[] getByte=wc.DownloadData(sUrl);
    string gbkString=System.Text.Encoding.Default.GetString(getByte);
    this.Session.Abandon();
    return gbkString;
    }
  }
  
  /******************************格式化Url地址**************************/
  public string GetUrl(string bsUrl,string sStr,string Ptn) {
    foreach (Match m in Regex.Matches(sStr,Ptn,RegexOptions.IgnoreCase)) {
      string x=m.Groups[0].Value;
      string y=m.Groups[3].Value;
      string z=x.Replace(y,FormatUrl(bsUrl,y));
      sStr=sStr.Replace(x,z);
    }
    return sStr;
  }
  //登录
  public  void LoginIn(string UserName) {
    System.Web.Security.FormsAuthentication.RedirectFromLoginPage(UserName, true);
  }
  
  //退出登录
  public  void LoginOut() {
    System.Web.Security.FormsAuthentication.SignOut();
  }
  
  //MakeAdapter
  public OleDbDataAdapter MakeAdapter(String sqltxt) {
    OleDbConnection conn=MakeConn();
    OleDbDataAdapter adapter   = new OleDbDataAdapter(sqltxt, conn);
    CloseConn(conn);
    return adapter;
  }
  
  //MakeConn
  OleDbConnection MakeConn() {
    OleDbConnection conn = new OleDbConnection(this.connstr);
    if (conn.State != ConnectionState.Open) conn.Open();
    return conn;
  }
  
  //创建并初始化DataSet
  public DataSet MakeDS(String sqltxt,String mytable) {
    OleDbDataAdapter adapter   = MakeAdapter(sqltxt);
    DataSet ds  = new DataSet();
    adapter.Fill(ds,mytable);
    adapter.Dispose();
    return ds;
  }
  
  /*
   * Execute the Delete/Update/Insert SQL Command
  */
  public void MakeENQ(String sqltxt) {
    OleDbConnection conn = MakeConn();
    OleDbCommand cmd=new OleDbCommand(sqltxt,conn);
    try {
       cmd.ExecuteNonQuery();
       cmd.Dispose();
     }
    catch(System.Data.SqlClient.SqlException e) {
       throw(e);
    }
    finally {
       CloseConn(conn);
    }
  }
  
  //创建并初始化DataReader
  public OleDbDataReader MakeReader(string sqltxt) {
    OleDbConnection conn=MakeConn();
    OleDbCommand comm   = new OleDbCommand(sqltxt,conn);
    // CloseConnection ties the connection to the reader, so callers must Close the reader to
    // release it. The pages also run insert and update statements through these readers.
    OleDbDataReader dr  = comm.ExecuteReader(CommandBehavior.CloseConnection) ;
    return dr;
  }
  
  //创建并初始化带参数的DataReader
  public OleDbDataReader MakeReader(string sqltxt,params OleDbParameter[] parms) {
    OleDbConnection conn=MakeConn();
    OleDbCommand comm   = new OleDbCommand(sqltxt,conn);
    // OleDb binds ? placeholders by position, so parms must follow the order of the ? marks;
    // parameter names are ignored.
    foreach (OleDbParameter p in parms) comm.Parameters.Add(p);
    OleDbDataReader dr  = comm.ExecuteReader(CommandBehavior.CloseConnection) ;
    return dr;
  }
 }
}
