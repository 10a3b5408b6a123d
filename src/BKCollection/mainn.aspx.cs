/*
 * Lists every Item row in a DataGrid, newest Id first. When the grid's delete command fires it
 * deletes that row and rebinds the list from the database.
 */
namespace BKCollection{
public class admin_mainn : System.Web.UI.Page {
  protected System.Web.UI.WebControls.DataGrid DGGatherList;
  private string sqltxt;
  public void DG_DelCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e) {
    // The key comes from the grid's DataKeys for the clicked row and must be a boxed int for this
    // cast.
    int id = (int)this.DGGatherList.DataKeys[e.Item.ItemIndex];
    BKCollection.BK tmpobj = new BK();
    this.sqltxt = "delete * from Item where Id=" + id;
    tmpobj.MakeENQ(this.sqltxt);
    this.sqltxt = "select Id,Name,StartUrl,DateAndTime,IsOK,DownImg,DownFlash,GatherNum from Item order by Id desc";
    tmpobj.DG_Bind(this.DGGatherList, this.sqltxt, "mytable");
  }
  
  private void InitializeComponent() {
    this.Load += new System.EventHandler(this.Page_Load);
  }
  
  protected override void OnInit(System.EventArgs e) {
    InitializeComponent();
    base.OnInit(e);
  }
  
  private void Page_Load(object sender, System.EventArgs e) {
	// Binding only on first load leaves postbacks to the grid's view state, so command events
	// still find their rows.
	if(!IsPostBack){
	 BKCollection.BK tmpobj = new BK();
     this.sqltxt = "select Id,Name,StartUrl,DateAndTime,IsOK,DownImg,DownFlash,GatherNum from Item order by Id desc";
     tmpobj.DG_Bind(this.DGGatherList, this.sqltxt, "mytable");
    }  
  }
}
}
