/*
 * Drives the invoice page over HTTP against a live site and its shared database. Each test uses a
 * signed-in Site, often clears tables through Site.Sql, then calls the page's JSON page methods or
 * loads its HTML, and checks labels, stored rows and the files served back. Many tests create
 * invoices with Site.NewInvoice and read them back through Searchinv. They depend on the serial
 * run set in Site.cs, since they share rows.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using Xunit;

namespace Invoicing.Tests {

    public class InvoiceTests {

        /// <summary>
        /// Base64 image data sent as a signature; the saved file must come back as exactly its
        /// decoded bytes.
        /// </summary>
        private const string Png = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==";

        /// <summary>
        /// A fresh instance is built for each test, so every test gets its own signed-in session.
        /// </summary>
        private readonly Site site = Site.SignedIn();

        [Fact]
        public void NextNumberFollowsTheHighestOneByLength() {
            // With no invoices stored, the page starts numbering at 00256.
            Site.Sql("DELETE FROM invoice;");
            Assert.Equal("FENSAREN-INV-00256", Site.Text(site.Page("Invoice.aspx"), "lblinv"));
            // The next number follows the longer number: 001000 outranks 00999 even though plain
            // string order puts 00999 first, so the page offers 001001.
            Site.Sql("INSERT INTO invoice(Invoiceno) VALUES ('FENSAREN-INV-00999'), ('FENSAREN-INV-001000');");
            Assert.Equal("FENSAREN-INV-001001", Site.Text(site.Page("Invoice.aspx"), "lblinv"));
        }

        [Fact]
        public void TemplatesAreListedAndPickingOneGivesItsData() {
            // The inserted values map onto the fields asserted below: 'Web site' as the name,
            // 'Shop site', 'Five pages' and 1200 as project name, description and price.
            Site.Sql("DELETE FROM invoicetemp; INSERT INTO invoicetemp VALUES ('T7', 'Web site', 'Shop site', 'Five pages', 1200);");
            JsonElement list = site.Call("Invoice.aspx/GetTemplate", new { });
            // The list starts with a Select-Template entry, and the real template follows with its
            // name shown as Web-site.
            Assert.Equal("Select-Template", list[0].GetProperty("tempid").GetString());
            Assert.Equal("Web-site", list[1].GetProperty("Tempname").GetString());
            // GetTemplateData is keyed by the tempid that GetTemplate returned.
            JsonElement picked = site.Call("Invoice.aspx/GetTemplateData", new { templatename = list[1].GetProperty("tempid").GetString() });
            Assert.Equal("Shop site", picked.GetProperty("ProjectName").GetString());
            Assert.Equal("Five pages", picked.GetProperty("ProjectDec").GetString());
            Assert.Equal(1200, picked.GetProperty("ProjectPrice").GetInt32());
        }

        [Fact]
        public void SignaturesAreSavedUnderImagesOnly() {
            // The chos value picks the file-name prefix: "save" gives staff and "sign" gives cust,
            // each under images/ with the invoice number and .png.
            string staff = site.Call("Invoice.aspx/UploadImage", new { imageData = Png, chos = "save", invoi = "T-1" }).GetString();
            Assert.Equal("images/staffT-1.png", staff);
            Assert.Equal(Convert.FromBase64String(Png), site.Get(staff).Content.ReadAsByteArrayAsync().Result);
            Assert.Equal("images/custT-1.png", site.Call("Invoice.aspx/UploadImage", new { imageData = Png, chos = "sign", invoi = "T-1" }).GetString());
            // An invoice number that tries to climb out of images/ is refused with a 500 that
            // carries the message, and no file appears at the site root.
            HttpResponseMessage refused = site.Post("Invoice.aspx/UploadImage", new { imageData = Png, chos = "save", invoi = "/../../T-2" });
            Assert.Equal(HttpStatusCode.InternalServerError, refused.StatusCode);
            Assert.Contains("Invalid invoice number", refused.Content.ReadAsStringAsync().Result);
            Assert.Equal(HttpStatusCode.NotFound, site.Get("T-2.png").StatusCode);
        }

        [Fact]
        public void SavedInvoicesAreNumberedInTurnAndStoreEveryField() {
            Site.Sql("DELETE FROM invoice;");
            // Passing an empty invno lets the server assign the number, and consecutive saves get
            // consecutive numbers.
            Assert.Equal("FENSAREN-INV-00256", site.NewInvoice("Acme"));
            Assert.Equal("FENSAREN-INV-00257", site.NewInvoice("Bolt"));
            JsonElement found = site.Call("Invoice.aspx/Searchinv", new { SearchInv = "FENSAREN-INV-00257" })[0];
            Assert.Equal("Bolt", found.GetProperty("PrepareFor").GetString());
            Assert.Equal("Five pages", found.GetProperty("productDes").GetString());
            Assert.Equal("222", found.GetProperty("ccontactno").GetString());
            Assert.Equal("images/custA.png", found.GetProperty("csignature").GetString());
        }

        [Fact]
        public void InvoiceIsViewedByItsNumberOrSearch() {
            string number = site.NewInvoice("Acme");
            // Opening the page with ID fills its labels from the stored row; txtdue shows the
            // dueamount of 1000 that NewInvoice sent.
            string page = site.Page("Invoice.aspx?ID=" + number);
            Assert.Equal(number, Site.Text(page, "lblinv"));
            Assert.Equal("Acme", Site.Text(page, "lblpre"));
            Assert.Equal("1000", Site.Text(page, "txtdue"));
            Assert.Contains("src=\"images/staffA.png\" id=\"canvasimg1\"", page);
            Assert.Equal(number, site.Call("Invoice.aspx/Searchinv", new { SearchInv = number })[0].GetProperty("Invoiceno").GetString());
            // This string is a prefix of every stored number, yet it finds nothing, so the search
            // matches whole numbers only.
            Assert.Equal(0, site.Call("Invoice.aspx/Searchinv", new { SearchInv = "FENSAREN-INV-0" }).GetArrayLength());
        }

        [Fact]
        public void PaymentUpdatesTheInvoiceOrSaysItWasNot() {
            string number = site.NewInvoice("Acme");
            object payment = new { invno = number, payamount = "700", dueamount = "500", paydate = "2026-12-20", proname = "Web", projname = "Shop site", recsign = "images/staffP.png", recCussign = "images/custP.png" };
            // UpdateInvoice answers the strings "true" or "false", not JSON booleans.
            Assert.Equal("true", site.Call("Invoice.aspx/UpdateInvoice", payment).GetString());
            JsonElement found = site.Call("Invoice.aspx/Searchinv", new { SearchInv = number })[0];
            Assert.Equal("700", found.GetProperty("payamount").GetString());
            Assert.Equal("500", found.GetProperty("dueamount").GetString());
            Assert.Equal("false", site.Call("Invoice.aspx/UpdateInvoice", new { invno = "FENSAREN-INV-0", payamount = "1", dueamount = "1", paydate = "", proname = "", projname = "", recsign = "", recCussign = "" }).GetString());
        }

        [Fact]
        public void PageMethodsRefuseAVisitorWhoIsNotSignedIn() {
            string number = site.NewInvoice("Acme");
            // A Site with no sign-in cookie; Call throws because it asserts a success status, and
            // its message holds the response text.
            Site visitor = new Site();
            Assert.Contains("Please sign in.", Assert.ThrowsAny<Exception>(() => visitor.NewInvoice("Bolt")).Message);
            Assert.Contains("Please sign in.", Assert.ThrowsAny<Exception>(() => visitor.Call("Invoice.aspx/Searchinv", new { SearchInv = number })).Message);
            Assert.Contains("Please sign in.", Assert.ThrowsAny<Exception>(() => visitor.Call("Invoice.aspx/UploadImage", new { imageData = Png, chos = "save", invoi = "T-3" })).Message);
            // The refused upload must leave no file behind.
            Assert.Equal(HttpStatusCode.NotFound, site.Get("images/staffT-3.png").StatusCode);
            object payment = new { invno = number, payamount = "700", dueamount = "500", paydate = "2026-12-20", proname = "Web", projname = "Shop site", recsign = "", recCussign = "" };
            Assert.Contains("Please sign in.", Assert.ThrowsAny<Exception>(() => visitor.Call("Invoice.aspx/UpdateInvoice", payment)).Message);
            // The refused payment left the stored due amount at 1000.
            Assert.Equal("1000", site.Call("Invoice.aspx/Searchinv", new { SearchInv = number })[0].GetProperty("dueamount").GetString());
        }

        [Fact]
        public void ConnectionsAreClosedAfterEachRequest() {
            // Every request opens database connections, and Global.asax must close them; leaked
            // ones would eventually make a request fail, which Page and Call assert against.
            for (int i = 0; i < 100; i++) {
                site.Page("Invoice.aspx?ID=FENSAREN-INV-0");
                site.Call("Invoice.aspx/Searchinv", new { SearchInv = "FENSAREN-INV-0" });
            }
        }

        [Fact]
        public void SignOutEndsTheSession() {
            MultipartFormDataContent form = new MultipartFormDataContent();
            // Posting Button1 as the event target runs its click handler, and PostBack adds the
            // page's hidden fields.
            form.Add(new StringContent("Button1"), "__EVENTTARGET");
            HttpResponseMessage answer = site.PostBack("Invoice.aspx", form);
            Assert.Equal(HttpStatusCode.Found, answer.StatusCode);
            Assert.EndsWith("login.aspx", answer.Headers.Location.OriginalString);
            // After sign-out, the invoice page redirects again, so the session really ended.
            Assert.Equal(HttpStatusCode.Found, site.Get("Invoice.aspx").StatusCode);
        }
    }
}
