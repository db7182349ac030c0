/*
 * Checks sign-in through the login page's OrganaisationLogin page method. Before sign-in, pages
 * redirect to login.aspx; after it, the root and Default.aspx redirect to Invoice.aspx.
 */
using System.Net;
using System.Net.Http;
using Xunit;

namespace Invoicing.Tests {

    public class LoginTests {

        /// <summary>
        /// Asserts a 302 and returns its target, so each call both checks and reads the redirect.
        /// </summary>
        private static string Location(HttpResponseMessage response) {
            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            return response.Headers.Location.OriginalString;
        }

        [Fact]
        public void SiteRootLeadsToSignInThenToInvoice() {
            Site site = new Site();
            // Before signing in, both the root and the invoice page send the visitor to
            // login.aspx.
            Assert.EndsWith("login.aspx", Location(site.Get("")));
            Assert.EndsWith("login.aspx", Location(site.Get("Invoice.aspx")));
            Assert.True(site.SignIn("ADMIN_USERNAME_PLACEHOLDER", "ADMIN_PASSWORD_PLACEHOLDER"));
            Assert.EndsWith("Invoice.aspx", Location(site.Get("")));
        }

        [Fact]
        public void WrongPasswordIsRefusedAndRightOneSignsIn() {
            Site site = new Site();
            string page = site.Page("login.aspx");
            Assert.Contains("id=\"txtusername\"", page);
            Assert.Contains("OrganaisationLogin", page);
            // A wrong password answers false and leaves the session signed out, so Default.aspx
            // still redirects to login.aspx.
            Assert.False(site.SignIn("ADMIN_USERNAME_PLACEHOLDER", "wrong"));
            Assert.EndsWith("login.aspx", Location(site.Get("Default.aspx")));
            Assert.True(site.SignIn("ADMIN_USERNAME_PLACEHOLDER", "ADMIN_PASSWORD_PLACEHOLDER"));
            Assert.EndsWith("Invoice.aspx", Location(site.Get("Default.aspx")));
        }
    }
}
