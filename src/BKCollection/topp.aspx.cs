/*
 * Shows a notice banner fetched from a fixed remote page. The first marquee element is cut out,
 * its bulletin link made absolute, and the text HTML-encoded so LbNote shows it as plain text.
 */
namespace BKCollection{
public class admin_topp : System.Web.UI.Page {
  protected System.Web.UI.WebControls.Label LbNote;
  
  private void InitializeComponent() {
    this.Load += new System.EventHandler(this.Page_Load);
  }
  
  protected override void OnInit(System.EventArgs e) {
    InitializeComponent();
    base.OnInit(e);
  }
  
  private void Page_Load(object sender, System.EventArgs e) {
	try { 
     BKCollection.BK tmpobj = new BK();
     string http = tmpobj.GetHttp("http://www.lanlevel.com/");
     string marquee = tmpobj.CutStr(http, @"(<marquee\s+([\S\s]*?)\s+</marquee>)")[0].Replace("bulletin.aspx","http://www.lanlevel.com/bulletin.aspx");
     this.LbNote.Text = Server.HtmlEncode(marquee);
	}catch{
	 // Any failure, such as a network error, falls back to a fixed thank-you message.
	 this.LbNote.Text="感谢你使用BK(lanlevel.com)通用信息采集系统.Net版";
	}
  }
}
}
