<%@ Page Language="C#" Inherits="login" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>Sign in</title>
</head>
<body>
    <h1>Sign in</h1>
    <form id="slicklogin" runat="server" onsubmit="signin(); return false;">
        <p><label>User name <input type="text" id="txtusername" runat="server" /></label></p>
        <p><label>Password <input type="password" id="txtpassword" runat="server" /></label></p>
        <p><button type="submit">Sign in</button></p>
        <p id="message"></p>
    </form>
    <script>
        function signin() {
            var body = JSON.stringify({
                dorgusername: document.getElementById("txtusername").value,
                dpassword: document.getElementById("txtpassword").value
            });
            fetch("login.aspx/OrganaisationLogin", {
                method: "POST",
                headers: { "Content-Type": "application/json; charset=utf-8" },
                body: body
            }).then(function (response) {
                return response.json();
            }).then(function (answer) {
                if (answer.d) {
                    window.location = "Invoice.aspx";
                } else {
                    document.getElementById("message").textContent = "The sign-in failed: wrong user name or password.";
                }
            });
        }
    </script>
</body>
</html>
