/*
 * Implements the pages of a small invoicing site on ASP.NET Web Forms, backed by a MySQL database.
 * The orgUsername session key is written only by the login web method, and it gates everything
 * else. Each other page load without it redirects to login.aspx, and each static web method on the
 * invoice page calls CheckLogin first, which throws instead. The invoice page shows a stored
 * invoice chosen by query string or proposes the next invoice number, which InsertInvoice
 * recomputes from the table when it saves; signature images arrive separately as base64 and are
 * written under the images folder. Payments replace an invoice's paid and due amounts and append a
 * receipt row, which the receipt page lists, while the sales page lists invoices and the upload
 * page stores files and records their names.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Services;
using MySql.Data.MySqlClient;


/// <summary>
///_Default 类。
///</summary>
/// <remarks>
///自动生成的类。
///</remarks>
public class _Default : System.Web.UI.Page {
    
    /// <summary>
    ///form1 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// Runs only on the first request, not on postbacks: a signed-in session goes to the invoice
    /// page, anything else to the login page.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e) {
        if (!IsPostBack) {
            if (this.Page.Session["orgUsername"] != null) {
                // The return keeps the login redirect below from also being issued once the
                // invoice redirect has been sent.
                Response.Redirect("Invoice.aspx");
                return;
            }
            Response.Redirect("login.aspx");
        }
    }
}


/// <summary>
///login 类。
///</summary>
/// <remarks>
///自动生成的类。
///</remarks>
public class login : System.Web.UI.Page {
    
    /// <summary>
    ///txtusername 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtusername;
    
    /// <summary>
    ///txtpassword 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlInputPassword txtpassword;
    
    /// <summary>
    ///slicklogin 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlForm slicklogin;

    /// <summary>
    /// Empty, because signing in goes through the static page method below rather than through a
    /// postback of this page.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e) {
    }

    /// <summary>
    /// Page web method that returns true and stores the supplied name under orgUsername only when
    /// both arguments equal the fixed literals exactly. C# string equality is ordinal and
    /// case-sensitive, so a different case, any other pair or null values return false and leave
    /// the session untouched.
    /// </summary>
    [WebMethod]
    public static bool OrganaisationLogin(string dorgusername, string dpassword) {
        bool result;
        if (dorgusername == "ADMIN_USERNAME_PLACEHOLDER" && dpassword == "ADMIN_PASSWORD_PLACEHOLDER") {
            // Every other page and CheckLogin test this same key, so renaming it here means
            // renaming it everywhere it is read.
            HttpContext.Current.Session["orgUsername"] = dorgusername;
            result = true;
        } else {
            result = false;
        }
        return result;
    }
}


/// <summary>
///Invoice 类。
///</summary>
/// <remarks>
///自动生成的类。
///</remarks>
public class Invoice : System.Web.UI.Page {

    /// <summary>
    /// Number part of the highest stored invoice number, set only by Page_Load when the table has
    /// rows; a new page instance serves each request, so it never carries over between requests.
    /// </summary>
    private int lastNumber;
    /// <summary>
    /// Collects every invoice number Page_Load reads for the current request; it is sorted with
    /// CompareInvoiceNumbers so that Last() is the highest.
    /// </summary>
    private List<string> invoiceNumbers = new List<string>();
    
    /// <summary>
    ///Button1 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.WebControls.Button Button1;
    
    /// <summary>
    ///lblinvdate 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblinvdate;
    
    /// <summary>
    ///lblinv 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblinv;
    
    /// <summary>
    ///txtpro 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtpro;
    
    /// <summary>
    ///lblpro 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblpro;
    
    /// <summary>
    ///txtpre 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtpre;
    
    /// <summary>
    ///lblpre 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblpre;
    
    /// <summary>
    ///lblproduct 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblproduct;
    
    /// <summary>
    ///lbldec 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl lbldec;
    
    /// <summary>
    ///txtproduct 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtproduct;
    
    /// <summary>
    ///txtdec 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTextArea txtdec;
    
    /// <summary>
    ///lblprice 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblprice;
    
    /// <summary>
    ///lblpay 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblpay;
    
    /// <summary>
    ///txtpay 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtpay;
    
    /// <summary>
    ///txtdue 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtdue;
    
    /// <summary>
    ///lblcname 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblcname;
    
    /// <summary>
    ///txtcname 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtcname;
    
    /// <summary>
    ///lblcnri 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblcnri;
    
    /// <summary>
    ///txtcnri 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtcnri;
    
    /// <summary>
    ///lblcno 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblcno;
    
    /// <summary>
    ///txtcno 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtcno;
    
    /// <summary>
    ///lblcdate 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblcdate;
    
    /// <summary>
    ///txtcdate 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtcdate;
    
    /// <summary>
    ///canvasimg 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlImage canvasimg;
    
    /// <summary>
    ///lblsname 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblsname;
    
    /// <summary>
    ///txtsname 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtsname;
    
    /// <summary>
    ///lblsnri 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblsnri;
    
    /// <summary>
    ///txtsnri 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtsnri;
    
    /// <summary>
    ///lblsno 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblsno;
    
    /// <summary>
    ///txtsno 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtsno;
    
    /// <summary>
    ///lblsdate 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblsdate;
    
    /// <summary>
    ///txtsdate 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtsdate;
    
    /// <summary>
    ///canvasimg1 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlImage canvasimg1;
    
    /// <summary>
    ///staffsig 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlImage staffsig;
    
    /// <summary>
    ///cussig 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlImage cussig;
    
    /// <summary>
    ///Img3 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlImage Img3;
    
    /// <summary>
    ///crmcussig 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlImage crmcussig;
    
    /// <summary>
    ///form1 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// Puts shorter strings first and compares equal lengths by ordinal character codes. Generated
    /// numbers share one prefix, so length follows digit count. Plain ordinal order would put
    /// -001000 before -00999, since '1' &lt; '9' at the first differing character, but here the
    /// longer one sorts last, so the highest number ends up at the end of the list.
    /// </summary>
    private static int CompareInvoiceNumbers(string x, string y) {
        if (x.Length != y.Length) {
            return x.Length.CompareTo(y.Length);
        }
        return string.CompareOrdinal(x, y);
    }

    /// <summary>
    /// First load only. With a session and an ID query value it shows that stored invoice and
    /// stops; if no row matches, or no ID is given, it shows the next number to be issued instead.
    /// Without a session it redirects to login.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e) {
        if (!IsPostBack) {
            if (this.Page.Session["orgUsername"] != null) {
                if (Request.QueryString["ID"] != null) {
                    string id = Request.QueryString["ID"];
                    // A dbcon is created and mycon called before its sql connection is handed to a
                    // command, the same sequence every database access in these pages uses.
                    dbcon db = new dbcon();
                    db.mycon();
                    // The query string value is bound as a parameter and matched exactly against
                    // Invoiceno.
                    MySqlCommand command = new MySqlCommand("SELECT *  FROM invoice WHERE Invoiceno=@Invoiceno", db.sql);
                    command.Parameters.AddWithValue("@Invoiceno", id);
                    MySqlDataReader reader = command.ExecuteReader();
                    // Only the first matching row is shown; the two signature column values are
                    // used directly as the img sources, so they must be paths or URLs a browser
                    // can load.
                    if (reader.Read()) {
                        lblinv.InnerText = reader["Invoiceno"].ToString();
                        lblpre.InnerText = reader["PrepareFor"].ToString();
                        lblpro.InnerText = reader["Projectname"].ToString();
                        lblproduct.InnerText = reader["Product"].ToString();
                        lbldec.InnerText = reader["productDes"].ToString();
                        lblprice.InnerText = reader["price"].ToString();
                        lblpay.InnerText = reader["payamount"].ToString();
                        txtdue.InnerText = reader["dueamount"].ToString();
                        lblsname.InnerText = reader["sname"].ToString();
                        lblsnri.InnerText = reader["snri"].ToString();
                        lblsno.InnerText = reader["scontactno"].ToString();
                        lblsdate.InnerText = reader["sdate"].ToString();
                        canvasimg1.Src = reader["ssignature"].ToString();
                        lblcname.InnerText = reader["cname"].ToString();
                        lblcnri.InnerText = reader["cnri"].ToString();
                        lblcno.InnerText = reader["ccontactno"].ToString();
                        lblcdate.InnerText = reader["cdate"].ToString();
                        canvasimg.Src = reader["csignature"].ToString();
                        lblinvdate.InnerText = reader["invoicedate"].ToString();
                        reader.Close();
                        // Returning here skips the next-number block, so lblinv keeps the stored
                        // number instead of being overwritten.
                        return;
                    }
                    // No matching invoice: control falls through to show the next number as if no
                    // ID had been given.
                    reader.Close();
                }
                // Reads every invoice row only to collect the numbers; the highest is picked in
                // memory with the custom comparison, not by SQL ordering.
                dbcon listDb = new dbcon();
                listDb.mycon();
                MySqlCommand listCommand = new MySqlCommand("select * from invoice ", listDb.sql);
                MySqlDataReader listReader = listCommand.ExecuteReader();
                while (listReader.Read()) {
                    invoiceNumbers.Add(listReader["invoiceno"].ToString());
                }
                if (invoiceNumbers.Count > 0) {
                    invoiceNumbers.Sort(CompareInvoiceNumbers);
                    string lastInvoice = invoiceNumbers.Last();
                    // The generated format has exactly two hyphens, so parts[2] is the digit run.
                    // A stored number ending in -INV-00257 gives parts[2] = "00257", and
                    // Convert.ToInt32 gives 257. A stored value with fewer than three pieces
                    // throws IndexOutOfRangeException, and a non-numeric third piece throws
                    // FormatException.
                    string[] parts = lastInvoice.Split('-');
                    lastNumber = Convert.ToInt32(parts[2]);
                    // Parsing drops the leading zeros and the literal "00" is added back, so the
                    // digit run gets longer as the number crosses a power of ten: 257 becomes
                    // -00258, but 999 becomes -001000, which CompareInvoiceNumbers still ranks
                    // highest.
                    lblinv.InnerText = "FENSAREN-INV-00" + Convert.ToString(lastNumber + 1);
                } else {
                    // Empty table: the first number offered is this fixed literal.
                    lblinv.InnerText = "FENSAREN-INV-00256";
                }
                listReader.Close();
                return;
            }
            Response.Redirect("login.aspx");
        }
    }

    /// <summary>
    /// Builds the template picker list. It starts with an entry whose name and id are both the
    /// literal Select-Template, then adds one entry per invoicetemp row in read order. Spaces in
    /// names are turned into hyphens ("Web Site" becomes "Web-Site"), ids are passed unchanged, and
    /// only Tempname and tempid are filled.
    /// </summary>
    [WebMethod]
    public static List<ClsTemp> GetTemplate() {
        CheckLogin();
        List<ClsTemp> templates = new List<ClsTemp>();
        ClsTemp template = new ClsTemp();
        template.Tempname = "Select-Template";
        template.tempid = "Select-Template";
        templates.Add(template);
        dbcon db = new dbcon();
        db.mycon();
        MySqlCommand command = new MySqlCommand("select * from invoicetemp", db.sql);
        MySqlDataReader reader = command.ExecuteReader();
        while (reader.Read()) {
            template = new ClsTemp();
            template.Tempname = reader["Tempname"].ToString().Replace(" ", "-");
            template.tempid = reader["TempID"].ToString();
            templates.Add(template);
        }
        return templates;
    }

    /// <summary>
    /// templatename is matched against the TempID column, so callers pass an id such as a tempid
    /// from GetTemplate. If several rows match, each overwrites the last and the final row read
    /// wins. If none match, the ClsTemp created first is returned with null strings and
    /// ProjectPrice 0.
    /// </summary>
    [WebMethod]
    public static ClsTemp GetTemplateData(string templatename) {
        CheckLogin();
        ClsTemp template = new ClsTemp();
        dbcon db = new dbcon();
        db.mycon();
        MySqlCommand command = new MySqlCommand("select * from invoicetemp WHERE TempID =@TempID", db.sql);
        command.Parameters.AddWithValue("@TempID", templatename);
        MySqlDataReader reader = command.ExecuteReader();
        while (reader.Read()) {
            template = new ClsTemp();
            template.tempid = reader["TempID"].ToString();
            template.ProjectDec = reader["ProjectDec"].ToString();
            template.ProjectName = reader["ProjectName"].ToString();
            // Price is converted to int, so the template price carries no fractional part, and a
            // value that cannot convert fails the whole call.
            template.ProjectPrice = Convert.ToInt32(reader["ProjectPrice"]);
        }
        return template;
    }

    /// <summary>
    /// Shared guard for the page's web methods. They are static and run without the page lifecycle,
    /// so Page_Load's session check never applies to them; throwing here stops the call before any
    /// database or file work.
    /// </summary>
    private static void CheckLogin() {
        if (HttpContext.Current.Session["orgUsername"] == null) {
            throw new UnauthorizedAccessException("Please sign in.");
        }
    }

    /// <summary>
    /// Resolves a relative image path to an absolute one and requires its directory to be exactly
    /// the site's images folder, compared case-insensitively. GetFullPath collapses any ".."
    /// segments before the check. For example staff42 passes, while an invoi of a/b gives
    /// images/staffa/b.png, whose directory is images/staffa, so it is rejected. The exception
    /// names invoi because that is the only caller-supplied part of the path.
    /// </summary>
    private static string MapImagePath(string imagePath) {
        // TrimEnd strips any trailing separator so the folder compares equal to
        // Path.GetDirectoryName, which returns none.
        string baseDir = Path.GetFullPath(HttpContext.Current.Server.MapPath("images")).TrimEnd(Path.DirectorySeparatorChar);
        string fullPath = Path.GetFullPath(HttpContext.Current.Server.MapPath(imagePath));
        if (!string.Equals(Path.GetDirectoryName(fullPath), baseDir, StringComparison.OrdinalIgnoreCase)) {
            throw new ArgumentException("Invalid invoice number.", "invoi");
        }
        return fullPath;
    }

    /// <summary>
    /// Writes a base64 PNG signature and returns its relative path. It writes
    /// images/staff&lt;invoi&gt;.png when chos is exactly "save" and images/cust&lt;invoi&gt;.png
    /// for any other chos, null included. FileMode.Create replaces an existing file of the same
    /// name, and invalid base64 makes Convert.FromBase64String throw FormatException.
    /// </summary>
    [WebMethod]
    public static string UploadImage(string imageData, string chos, string invoi) {
        CheckLogin();
        string imagePath = string.Empty;
        if (chos == "save") {
            imagePath = "images/staff" + invoi + ".png";
            // The path is checked before the FileStream opens, so a rejected invoi creates no
            // file.
            string fullPath = MapImagePath(imagePath);
            using (FileStream stream = new FileStream(fullPath, FileMode.Create)) {
                using (BinaryWriter writer = new BinaryWriter(stream)) {
                    byte[] bytes = Convert.FromBase64String(imageData);
                    writer.Write(bytes);
                    writer.Close();
                }
            }
        } else {
            imagePath = "images/cust" + invoi + ".png";
            string fullPath = MapImagePath(imagePath);
            using (FileStream stream = new FileStream(fullPath, FileMode.Create)) {
                using (BinaryWriter writer = new BinaryWriter(stream)) {
                    byte[] bytes = Convert.FromBase64String(imageData);
                    writer.Write(bytes);
                    writer.Close();
                }
            }
        }
        return imagePath;
    }

    /// <summary>
    /// Saves a new invoice row and returns its number. The invno argument is overwritten by a
    /// number recomputed here the same way Page_Load does it, so it can differ from the displayed
    /// one if another invoice was saved in between. The result is that number when exactly one row
    /// is inserted, "false" otherwise, or the exception message if anything in the try throws, so
    /// callers must tell these apart by value.
    /// </summary>
    [WebMethod]
    public static string InsertInvoice(string invno, string invdate, string prefor, string proname, string prod, string prodes, string price, string payamount, string dueamount, string sname, string snri, string scontno, string sdate, string ssign, string cname, string cnri, string ccontno, string cdate, string csign) {
        CheckLogin();
        string result;
        try {
            dbcon db = new dbcon();
            db.mycon();
            List<string> invoiceNumbers = new List<string>();
            // Same numbering scan as Page_Load, using the same comparison; a change to the number
            // format has to be made in both places.
            MySqlCommand listCommand = new MySqlCommand("select * from invoice ", db.sql);
            MySqlDataReader reader = listCommand.ExecuteReader();
            while (reader.Read()) {
                invoiceNumbers.Add(reader["invoiceno"].ToString());
            }
            if (invoiceNumbers.Count > 0) {
                invoiceNumbers.Sort(CompareInvoiceNumbers);
                string lastInvoice = invoiceNumbers.Last();
                string[] parts = lastInvoice.Split('-');
                int lastNumber = Convert.ToInt32(parts[2]);
                invno = "FENSAREN-INV-00" + Convert.ToString(lastNumber + 1);
            } else {
                invno = "FENSAREN-INV-00256";
            }
            // The reader must be closed before the insert runs, because a MySqlConnection cannot
            // execute another command while a reader on it is still open.
            reader.Close();
            // All values go in as parameters, with amounts and dates stored as the strings the
            // caller sent.
            MySqlCommand insertCommand = new MySqlCommand("insert into invoice(Invoiceno, invoicedate, PrepareFor, Projectname, Product ,productDes, price, payamount, dueamount, sname, snri, scontactno, sdate, ssignature, cname, cnri, ccontactno, cdate, csignature) VALUES(@Invoiceno, @invoicedate, @PrepareFor, @Projectname, @Product, @productDes, @price, @payamount, @dueamount, @sname, @snri, @scontactno, @sdate, @ssignature, @cname, @cnri, @ccontactno, @cdate, @csignature)", db.sql);
            insertCommand.Parameters.AddWithValue("@Invoiceno", invno);
            insertCommand.Parameters.AddWithValue("@invoicedate", invdate);
            insertCommand.Parameters.AddWithValue("@PrepareFor", prefor);
            insertCommand.Parameters.AddWithValue("@Projectname", proname);
            insertCommand.Parameters.AddWithValue("@Product", prod);
            insertCommand.Parameters.AddWithValue("@productDes", prodes);
            insertCommand.Parameters.AddWithValue("@price", price);
            insertCommand.Parameters.AddWithValue("@payamount", payamount);
            insertCommand.Parameters.AddWithValue("@dueamount", dueamount);
            insertCommand.Parameters.AddWithValue("@sname", sname);
            insertCommand.Parameters.AddWithValue("@snri", snri);
            insertCommand.Parameters.AddWithValue("@scontactno", scontno);
            insertCommand.Parameters.AddWithValue("@sdate", sdate);
            insertCommand.Parameters.AddWithValue("@ssignature", ssign);
            insertCommand.Parameters.AddWithValue("@cname", cname);
            insertCommand.Parameters.AddWithValue("@cnri", cnri);
            insertCommand.Parameters.AddWithValue("@ccontactno", ccontno);
            insertCommand.Parameters.AddWithValue("@cdate", cdate);
            insertCommand.Parameters.AddWithValue("@csignature", csign);
            int rows = insertCommand.ExecuteNonQuery();
            if (rows == 1) {
                result = invno;
            } else {
                result = "false";
            }
        } catch (Exception ex) {
            // Failures while connecting, parsing the last number or inserting come back as this
            // message rather than as an error response.
            result = ex.Message;
        }
        return result;
    }

    /// <summary>
    /// Records a payment. It sets the invoice's payamount and dueamount to the given values,
    /// replacing rather than adding. Only if exactly one invoice row was updated does it append a
    /// receipt row with the amounts, pay date, names and both signatures. It returns the strings
    /// "true" or "false".
    /// </summary>
    [WebMethod]
    public static string UpdateInvoice(string invno, string payamount, string dueamount, string paydate, string proname, string projname, string recsign, string recCussign) {
        CheckLogin();
        dbcon db = new dbcon();
        string result = string.Empty;
        db.mycon();
        MySqlCommand updateCommand = new MySqlCommand("update invoice set payamount = @payamount, dueamount = @dueamount where Invoiceno = @Invoiceno", db.sql);
        updateCommand.Parameters.AddWithValue("@payamount", payamount);
        updateCommand.Parameters.AddWithValue("@dueamount", dueamount);
        updateCommand.Parameters.AddWithValue("@Invoiceno", invno);
        // The receipt command is only prepared here and runs after a successful update, so an
        // unknown invoice number leaves the receipt table unchanged. The receipt column is named
        // payaomount, and the parameter matches that name.
        MySqlCommand receiptCommand = new MySqlCommand("insert into receipt(dueamount, invoiceno, payaomount, paydate, productname ,projectname, signature, cussignature) VALUES(@dueamount, @invoiceno, @payaomount, @paydate, @productname, @projectname, @signature, @cussignature)", db.sql);
        receiptCommand.Parameters.AddWithValue("@dueamount", dueamount);
        receiptCommand.Parameters.AddWithValue("@invoiceno", invno);
        receiptCommand.Parameters.AddWithValue("@payaomount", payamount);
        receiptCommand.Parameters.AddWithValue("@paydate", paydate);
        receiptCommand.Parameters.AddWithValue("@productname", proname);
        receiptCommand.Parameters.AddWithValue("@projectname", projname);
        receiptCommand.Parameters.AddWithValue("@signature", recsign);
        receiptCommand.Parameters.AddWithValue("@cussignature", recCussign);
        int rows = updateCommand.ExecuteNonQuery();
        if (rows == 1) {
            // The receipt insert's row count is not checked, so "true" reflects only the invoice
            // update.
            receiptCommand.ExecuteNonQuery();
            result = "true";
        } else {
            result = "false";
        }
        return result;
    }

    /// <summary>
    /// Returns every invoice whose number equals SearchInv exactly, with each column converted to
    /// its string form; NULL columns become empty strings, and no match gives an empty list.
    /// </summary>
    [WebMethod]
    public static List<invoiceform> Searchinv(string SearchInv) {
        CheckLogin();
        List<invoiceform> invoices = new List<invoiceform>();
        dbcon db = new dbcon();
        db.mycon();
        MySqlCommand command = new MySqlCommand("SELECT *  FROM invoice WHERE Invoiceno=@Invoiceno", db.sql);
        command.Parameters.AddWithValue("@Invoiceno", SearchInv);
        MySqlDataReader reader = command.ExecuteReader();
        while (reader.Read()) {
            invoiceform item = new invoiceform();
            item.Invoiceno = reader["Invoiceno"].ToString();
            item.PrepareFor = reader["PrepareFor"].ToString();
            item.Projectname = reader["Projectname"].ToString();
            item.Product = reader["Product"].ToString();
            item.productDes = reader["productDes"].ToString();
            item.price = reader["price"].ToString();
            item.payamount = reader["payamount"].ToString();
            item.dueamount = reader["dueamount"].ToString();
            item.sname = reader["sname"].ToString();
            item.snri = reader["snri"].ToString();
            item.scontactno = reader["scontactno"].ToString();
            item.sdate = reader["sdate"].ToString();
            item.ssignature = reader["ssignature"].ToString();
            item.cname = reader["cname"].ToString();
            item.cnri = reader["cnri"].ToString();
            item.ccontactno = reader["ccontactno"].ToString();
            item.cdate = reader["cdate"].ToString();
            item.csignature = reader["csignature"].ToString();
            item.invoicedate = reader["invoicedate"].ToString();
            invoices.Add(item);
        }
        return invoices;
    }

    /// <summary>
    /// Lists the file names that the upload page's Button2_Click recorded in invoiceUpload, one
    /// invoiceup per row in read order.
    /// </summary>
    [WebMethod]
    public static List<invoiceup> UploadInvoiceImage() {
        CheckLogin();
        List<invoiceup> uploads = new List<invoiceup>();
        dbcon db = new dbcon();
        db.mycon();
        MySqlCommand command = new MySqlCommand("SELECT *  FROM invoiceUpload ", db.sql);
        MySqlDataReader reader = command.ExecuteReader();
        while (reader.Read()) {
            invoiceup item = new invoiceup();
            item.invoice = reader["invoice"].ToString();
            uploads.Add(item);
        }
        return uploads;
    }

    /// <summary>
    /// Logout clears and abandons the session, so orgUsername is gone and every guarded page and
    /// web method refuses access until the next login.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e) {
        Session.Clear();
        Session.Abandon();
        Response.Redirect("login.aspx");
    }

    /// <summary>
    /// Its property name becomes the field name in the serialized page method response.
    /// </summary>
    public class invoiceup {
        public string invoice { get; set; }
    }

    /// <summary>
    /// Serves two calls: GetTemplate fills only Tempname and tempid, while GetTemplateData fills
    /// tempid, ProjectName, ProjectDec and ProjectPrice.
    /// </summary>
    public class ClsTemp {
        public string Tempname { get; set; }
        public string ProjectName { get; set; }
        public string ProjectDec { get; set; }
        public int ProjectPrice { get; set; }
        public string tempid { get; set; }
    }

    /// <summary>
    /// Mirrors the invoice table's columns one to one, all held as strings, including prices and
    /// dates.
    /// </summary>
    public class invoiceform {
        public string Invoiceno { get; set; }
        public string PrepareFor { get; set; }
        public string Projectname { get; set; }
        public string Product { get; set; }
        public string productDes { get; set; }
        public string price { get; set; }
        public string payamount { get; set; }
        public string dueamount { get; set; }
        public string sname { get; set; }
        public string snri { get; set; }
        public string scontactno { get; set; }
        public string sdate { get; set; }
        public string ssignature { get; set; }
        public string cname { get; set; }
        public string cnri { get; set; }
        public string ccontactno { get; set; }
        public string cdate { get; set; }
        public string csignature { get; set; }
        public string invoicedate { get; set; }
    }
}


/// <summary>
///Receipt 类。
///</summary>
/// <remarks>
///自动生成的类。
///</remarks>
public class Receipt : System.Web.UI.Page {
    
    /// <summary>
    ///canvasimg 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlImage canvasimg;
    
    /// <summary>
    ///canvasimg1 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlImage canvasimg1;
    
    /// <summary>
    ///Invoicesale 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.WebControls.Repeater Invoicesale;
    
    /// <summary>
    ///form1 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// First load only: lists receipts for a signed-in session, otherwise redirects to login.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e) {
        if (!IsPostBack) {
            if (this.Page.Session["orgUsername"] != null) {
                loaddata();
                return;
            }
            Response.Redirect("login.aspx");
        }
    }

    /// <summary>
    /// Binds the open reader straight to the repeater, which reads through all rows during
    /// DataBind; every receipt column is available to the repeater's item template.
    /// </summary>
    private void loaddata() {
        dbcon db = new dbcon();
        db.mycon();
        MySqlCommand command = new MySqlCommand("SELECT * FROM receipt", db.sql);
        MySqlDataReader reader = command.ExecuteReader();
        Invoicesale.DataSource = reader;
        Invoicesale.DataBind();
    }
}


/// <summary>
///sales 类。
///</summary>
/// <remarks>
///自动生成的类。
///</remarks>
public class sales : System.Web.UI.Page {
    
    /// <summary>
    ///Invoicesale 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.WebControls.Repeater Invoicesale;
    
    /// <summary>
    ///form1 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// Same pattern as the receipt page but over the invoice table: on first load with a session,
    /// every invoice row is bound to the repeater.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e) {
        if (!IsPostBack) {
            if (this.Page.Session["orgUsername"] != null) {
                dbcon db = new dbcon();
                db.mycon();
                MySqlCommand command = new MySqlCommand("SELECT * FROM invoice", db.sql);
                MySqlDataReader reader = command.ExecuteReader();
                Invoicesale.DataSource = reader;
                Invoicesale.DataBind();
                return;
            }
            Response.Redirect("login.aspx");
        }
    }
}


/// <summary>
///uploadinvoice 类。
///</summary>
/// <remarks>
///自动生成的类。
///</remarks>
public class uploadinvoice : System.Web.UI.Page {
    
    /// <summary>
    ///FileUpload1 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.WebControls.FileUpload FileUpload1;
    
    /// <summary>
    ///Button2 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.WebControls.Button Button2;
    
    /// <summary>
    ///form1 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    public void listload() {
    }

    /// <summary>
    /// Redirects whenever orgUsername is missing, on first load and postback alike, and lets a
    /// signed-in postback through so Button2_Click can run. No session makes the outer test true
    /// and the inner one false, so the redirect runs. A session on first load hits the inner
    /// return, and a session on postback skips the whole block.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e) {
        if (!IsPostBack || this.Page.Session["orgUsername"] == null) {
            if (this.Page.Session["orgUsername"] != null) {
                return;
            }
            Response.Redirect("login.aspx");
        }
    }

    /// <summary>
    /// Saves the posted file under ~/upinvoice by its final name component and then records that
    /// name in invoiceUpload. With no file chosen, nothing is saved or recorded. The row is
    /// inserted only after SaveAs returns, so a save that throws leaves no row.
    /// </summary>
    protected void Button2_Click(object sender, EventArgs e) {
        dbcon db = new dbcon();
        db.mycon();
        if (FileUpload1.HasFile) {
            // Path.GetFileName drops any directory part a browser includes in the posted name, so
            // C:\scans\inv1.pdf becomes inv1.pdf.
            string fileName = Path.GetFileName(FileUpload1.PostedFile.FileName);
            FileUpload1.SaveAs(HttpContext.Current.Server.MapPath("~/upinvoice/" + fileName));
            MySqlCommand command = new MySqlCommand("Insert into invoiceUpload(invoice) VALUES(@invoice)", db.sql);
            command.Parameters.AddWithValue("@invoice", fileName);
            command.ExecuteNonQuery();
        }
    }
}
#pragma warning restore 1591
