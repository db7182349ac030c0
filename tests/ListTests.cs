/*
 * Checks the receipt, sales and upload pages. Receipts and sales are read as HTML after creating
 * an invoice. Uploads go through a form postback, and the list of stored files comes from the
 * UploadInvoiceImage page method.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using Xunit;

namespace Invoicing.Tests {

    public class ListTests {

        private readonly Site site = Site.SignedIn();

        [Fact]
        public void ReceiptsListAPayment() {
            string number = site.NewInvoice("Acme");
            site.Call("Invoice.aspx/UpdateInvoice", new { invno = number, payamount = "700", dueamount = "500", paydate = "2026-12-21", proname = "Web", projname = "Shop site", recsign = "images/staffR.png", recCussign = "images/custR.png" });
            string page = site.Page("Receipt.aspx");
            // Carriage returns are stripped so the match does not depend on line endings; the row
            // shows the number, then the payment date.
            Assert.Contains("<td>" + number + "</td>\n                        <td>2026-12-21</td>", page.Replace("\r", ""));
            Assert.Contains("src=\"images/custR.png\"", page);
        }

        [Fact]
        public void SalesListEachInvoiceWithItsLink() {
            string number = site.NewInvoice("Acme");
            Assert.Contains("<a href=\"Invoice.aspx?ID=" + number + "\">" + number + "</a>", site.Page("sales.aspx"));
        }

        /// <summary>
        /// The hidden fields are always read from the signed-in site, since a visitor's Page call
        /// would get a redirect and fail its OK check, and the post itself goes out as poster.
        /// </summary>
        private HttpResponseMessage Upload(string name, string content, Site poster) {
            MultipartFormDataContent form = new MultipartFormDataContent();
            form.Add(new StringContent("Upload"), "Button2");
            ByteArrayContent file = new ByteArrayContent(Encoding.UTF8.GetBytes(content));
            // The part name and file name are sent in quotes, as browsers send them.
            file.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "\"FileUpload1\"", FileName = "\"" + name + "\"" };
            form.Add(file);
            return poster.PostBack("uploadinvoice.aspx", form, site);
        }

        private JsonElement Uploads() {
            return site.Call("Invoice.aspx/UploadInvoiceImage", new { });
        }

        [Fact]
        public void UploadedFileIsStoredAndListed() {
            // A new file name for each run keeps uploads from earlier runs from matching.
            string name = "inv-" + Guid.NewGuid().ToString("N") + ".aspx";
            Assert.Equal(HttpStatusCode.OK, Upload(name, "an invoice <%= 6 * 7 %>", site).StatusCode);
            // The page server tag comes back as plain text, so the stored file is served as it was
            // uploaded and not run.
            Assert.Equal("an invoice <%= 6 * 7 %>", site.Page("upinvoice/" + name));
            Assert.Contains(name, Uploads().EnumerateArray().Select(file => file.GetProperty("invoice").GetString()));
        }

        [Fact]
        public void UploadWithNoFileOrNoSignInRecordsNothing() {
            int before = Uploads().GetArrayLength();
            // A postback with no file still answers OK.
            Assert.Equal(HttpStatusCode.OK, Upload("", "", site).StatusCode);
            string name = "inv-" + Guid.NewGuid().ToString("N") + ".txt";
            // A visitor's upload is redirected to sign-in.
            Assert.Equal(HttpStatusCode.Found, Upload(name, "an invoice", new Site()).StatusCode);
            // Neither upload adds an entry to the list.
            Assert.Equal(before, Uploads().GetArrayLength());
            Assert.Equal(HttpStatusCode.NotFound, site.Get("upinvoice/" + name).StatusCode);
        }
    }
}
