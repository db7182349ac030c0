using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Invoicing.Tests {

    /// <summary>
    ///A visitor of the site: a browser's cookies, no automatic redirects.
    ///</summary>
    public class Site {

        public static readonly Uri Root = new Uri(Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8080/");

        public readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false }) { BaseAddress = Root };

        public HttpResponseMessage Get(string path) {
            return http.GetAsync(path).Result;
        }

        public string Page(string path) {
            HttpResponseMessage response = Get(path);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return response.Content.ReadAsStringAsync().Result;
        }

        public HttpResponseMessage Post(string pageMethod, object args) {
            StringContent body = new StringContent(JsonSerializer.Serialize(args), Encoding.UTF8, "application/json");
            return http.PostAsync(pageMethod, body).Result;
        }

        // A page method's answer, the "d" of {"d": ...}.
        public JsonElement Call(string pageMethod, object args) {
            HttpResponseMessage response = Post(pageMethod, args);
            string text = response.Content.ReadAsStringAsync().Result;
            Assert.True(response.IsSuccessStatusCode, pageMethod + ": " + text);
            return JsonDocument.Parse(text).RootElement.GetProperty("d").Clone();
        }

        // Posts a page back as its form would, with its hidden fields (view state, event validation, as the page showed them to fieldsFrom) and the given ones.
        public HttpResponseMessage PostBack(string path, MultipartFormDataContent form, Site fieldsFrom = null) {
            HashSet<string> given = new HashSet<string>(form.Select(part => part.Headers.ContentDisposition.Name.Trim('"')));
            foreach (Match hidden in Regex.Matches((fieldsFrom ?? this).Page(path), "<input type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\"")) {
                if (!given.Contains(hidden.Groups[1].Value)) {
                    form.Add(new StringContent(WebUtility.HtmlDecode(hidden.Groups[2].Value)), hidden.Groups[1].Value);
                }
            }
            return http.PostAsync(path, form).Result;
        }

        // The text of an element with this id in a page's HTML.
        public static string Text(string html, string id) {
            return Regex.Match(html, "id=\"" + id + "\"[^>]*>([^<]*)<").Groups[1].Value;
        }

        // Saves an invoice through InsertInvoice, as the page's Save does; answers the number stored.
        public string NewInvoice(string preparedFor) {
            return Call("Invoice.aspx/InsertInvoice", new {
                invno = "", invdate = "2026-12-13", prefor = preparedFor, proname = "Shop site", prod = "Web", prodes = "Five pages", price = "1200",
                payamount = "200", dueamount = "1000", sname = "Sam", snri = "S1", scontno = "111", sdate = "2026-12-13", ssign = "images/staffA.png",
                cname = "Cal", cnri = "C1", ccontno = "222", cdate = "2026-12-13", csign = "images/custA.png"
            }).GetString();
        }

        public bool SignIn(string user, string password) {
            return Call("login.aspx/OrganaisationLogin", new { dorgusername = user, dpassword = password }).GetBoolean();
        }

        public static Site SignedIn() {
            Site site = new Site();
            Assert.True(site.SignIn("ADMIN_USERNAME_PLACEHOLDER", "ADMIN_PASSWORD_PLACEHOLDER"));
            return site;
        }

        // Runs SQL on the site's database as the machine's MariaDB root, as the README's SQL does.
        public static void Sql(string sql) {
            ProcessStartInfo start = new ProcessStartInfo("mysql", "invoicing") { RedirectStandardInput = true, RedirectStandardError = true };
            using (Process mysql = Process.Start(start)) {
                mysql.StandardInput.Write(sql);
                mysql.StandardInput.Close();
                string error = mysql.StandardError.ReadToEnd();
                mysql.WaitForExit();
                Assert.True(mysql.ExitCode == 0, error);
            }
        }
    }
}
