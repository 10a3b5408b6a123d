// Stand-in for System.Data.OleDb: the Jet (Access) provider has no build here, so these classes,
// with only the members BK.cs calls, hand the pages' SQL on to SQLite through Mono.Data.Sqlite.
namespace System.Data.OleDb{
 using Mono.Data.Sqlite;

 /// <summary>
 /// The name passed in is dropped, unlike System.Data.OleDb, which keeps it as ParameterName.
 /// </summary>
 public class OleDbConnection {
  internal SqliteConnection conn;
  public OleDbConnection(string connstr) {
    string file=connstr.Substring(connstr.IndexOf("Data Source=")+12);
    //读取器打开时其它连接仍可写入
    conn=new SqliteConnection("Data Source="+file+";Journal Mode=Wal");
  }
  public ConnectionState State { get { return conn.State; } }
  public void Open() { conn.Open(); }
  public void Close() { conn.Close(); }
 }

 public class OleDbParameter {
  object value;
  public OleDbParameter(string name,object value) { this.value=value; }
  //Jet 的参数按位置对应 ?
  public static implicit operator SqliteParameter(OleDbParameter p) {
    SqliteParameter sp=new SqliteParameter();
    sp.Value=p.value;
    return sp;
  }
 }

 public class OleDbCommand {
  SqliteCommand cmd;
  public OleDbCommand(string sqltxt,OleDbConnection conn) {
    // The SQL text is rewritten here, while the real OleDbCommand hands it to the provider
    // unchanged.
    cmd=new SqliteCommand(sqltxt.Replace("delete * from","delete from"),conn.conn);
  }
  public SqliteParameterCollection Parameters { get { return cmd.Parameters; } }
  public int ExecuteNonQuery() { return cmd.ExecuteNonQuery(); }
  public OleDbDataReader ExecuteReader(CommandBehavior behavior) { return new OleDbDataReader(cmd.ExecuteReader(behavior)); }
  public void Dispose() { cmd.Dispose(); }
 }

 public class OleDbDataReader {
  SqliteDataReader dr;
  internal OleDbDataReader(SqliteDataReader dr) { this.dr=dr; }
  public object this[string name] { get { return dr[name]; } }
  public bool Read() { return dr.Read(); }
  public void Close() { dr.Close(); }
 }

 public class OleDbDataAdapter {
  SqliteDataAdapter adapter;
  public OleDbDataAdapter(string sqltxt,OleDbConnection conn) { adapter=new SqliteDataAdapter(sqltxt,conn.conn); }
  //Jet 的自动编号是 32 位，SQLite 的 INTEGER 是 64 位
  public int Fill(DataSet ds,string table) {
    adapter.FillSchema(ds,SchemaType.Source,table);
    foreach (DataColumn c in ds.Tables[table].Columns)
      if (c.DataType==typeof(long)) c.DataType=typeof(int);
    return adapter.Fill(ds,table);
  }
  public void Dispose() { adapter.Dispose(); }
 }
}
