using System.Collections.Generic;
using System.Configuration;
using System.Web;
using MySql.Data.MySqlClient;

/// <summary>
///Opens the site's database connection; what it opens during a request is closed at its end (Global.asax).
///</summary>
public class dbcon {

    public MySqlConnection sql;

    public void mycon() {
        sql = new MySqlConnection(ConfigurationManager.ConnectionStrings["invoicing"].ConnectionString);
        sql.Open();
        List<MySqlConnection> opened = HttpContext.Current.Items[typeof(dbcon)] as List<MySqlConnection>;
        if (opened == null) {
            opened = new List<MySqlConnection>();
            HttpContext.Current.Items[typeof(dbcon)] = opened;
        }
        opened.Add(sql);
    }

    public static void closeall(HttpContext context) {
        List<MySqlConnection> opened = context.Items[typeof(dbcon)] as List<MySqlConnection>;
        if (opened != null) {
            foreach (MySqlConnection connection in opened) {
                connection.Close();
            }
        }
    }
}
