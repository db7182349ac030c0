<%@ Page Language="C#" Inherits="Invoice" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>Invoice</title>
    <style>
        canvas { border: 1px solid #888; touch-action: none; }
        .view .new, form:not(.view) .pay { display: none; }
    </style>
</head>
<body>
    <form id="form1" runat="server">
        <p>
            <a href="Invoice.aspx">New invoice</a> | <a href="sales.aspx">Sales</a> | <a href="Receipt.aspx">Receipts</a> | <a href="uploadinvoice.aspx">Upload an invoice</a>
            <asp:Button ID="Button1" runat="server" Text="Sign out" OnClick="Button1_Click" UseSubmitBehavior="false" />
        </p>
        <p>
            <input id="txtsearch" placeholder="Invoice number" />
            <button type="button" onclick="search(el('txtsearch').value)">Search</button>
        </p>
        <p id="status"></p>
        <h1>Invoice <span id="lblinv" runat="server"></span></h1>
        <p>Date: <span id="lblinvdate" runat="server"></span></p>
        <p class="new">Template: <select id="ddltemplate" onchange="pickTemplate()"></select></p>
        <table>
            <tr><th>Prepared for</th><td><span id="lblpre" runat="server"></span><input id="txtpre" class="new" /></td></tr>
            <tr><th>Project</th><td><span id="lblpro" runat="server"></span><input id="txtpro" class="new" /></td></tr>
            <tr><th>Product</th><td><span id="lblproduct" runat="server"></span><input id="txtproduct" class="new" /></td></tr>
            <tr><th>Description</th><td><span id="lbldec" runat="server"></span><textarea id="txtdec" class="new"></textarea></td></tr>
            <tr><th>Price</th><td><span id="lblprice" runat="server"></span></td></tr>
            <tr><th>Paid</th><td><span id="lblpay" runat="server"></span><input id="txtpay" class="new" oninput="due('txtpay', 'txtdue')" /></td></tr>
            <tr><th>Due</th><td><span id="txtdue" runat="server"></span></td></tr>
        </table>
        <h2>Staff</h2>
        <table>
            <tr><th>Name</th><td><span id="lblsname" runat="server"></span><input id="txtsname" class="new" /></td></tr>
            <tr><th>NRIC</th><td><span id="lblsnri" runat="server"></span><input id="txtsnri" class="new" /></td></tr>
            <tr><th>Contact no.</th><td><span id="lblsno" runat="server"></span><input id="txtsno" class="new" /></td></tr>
            <tr><th>Date</th><td><span id="lblsdate" runat="server"></span><input id="txtsdate" type="date" class="new" /></td></tr>
            <tr><th>Signature</th><td><img id="canvasimg1" runat="server" alt="" /><canvas id="padstaff" class="new" width="300" height="120"></canvas></td></tr>
        </table>
        <h2>Customer</h2>
        <table>
            <tr><th>Name</th><td><span id="lblcname" runat="server"></span><input id="txtcname" class="new" /></td></tr>
            <tr><th>NRIC</th><td><span id="lblcnri" runat="server"></span><input id="txtcnri" class="new" /></td></tr>
            <tr><th>Contact no.</th><td><span id="lblcno" runat="server"></span><input id="txtcno" class="new" /></td></tr>
            <tr><th>Date</th><td><span id="lblcdate" runat="server"></span><input id="txtcdate" type="date" class="new" /></td></tr>
            <tr><th>Signature</th><td><img id="canvasimg" runat="server" alt="" /><canvas id="padcust" class="new" width="300" height="120"></canvas></td></tr>
        </table>
        <p class="new"><button type="button" onclick="saveInvoice()">Save invoice</button></p>
        <div class="pay">
            <h2>Record a payment</h2>
            <p>Paid: <input id="txtpaid" oninput="due('txtpaid', 'txtpaydue')" /> Due: <span id="txtpaydue"></span> Pay date: <input id="txtpaydate" type="date" /></p>
            <p>Staff: <canvas id="padpaystaff" width="300" height="120"></canvas> <img id="staffsig" runat="server" alt="" /></p>
            <p>Customer: <canvas id="padpaycust" width="300" height="120"></canvas> <img id="cussig" runat="server" alt="" /></p>
            <p><button type="button" onclick="recordPayment()">Record payment</button></p>
        </div>
        <h2>Uploaded invoices</h2>
        <ul id="uploads"></ul>
    </form>
    <script>
        function el(id) { return document.getElementById(id); }
        function value(id) { return el(id).value; }
        function text(id) { return el(id).textContent; }
        function say(message) { el("status").textContent = message; }

        // A page method of this page: POST Invoice.aspx/Method with a JSON body, answer {"d": ...}.
        function call(method, args) {
            return fetch("Invoice.aspx/" + method, {
                method: "POST",
                headers: { "Content-Type": "application/json; charset=utf-8" },
                body: JSON.stringify(args || {})
            }).then(function (response) {
                return response.json().then(function (answer) {
                    if (!response.ok) { throw new Error(answer.Message); }
                    return answer.d;
                });
            });
        }

        function due(paidId, dueId) {
            var left = (Number(text("lblprice")) || 0) - (Number(value(paidId)) || 0);
            el(dueId).textContent = left;
        }

        // A signature pad: draws with the mouse, a finger or a pen.
        function pad(id) {
            var canvas = el(id), context = canvas.getContext("2d"), drawing = false;
            canvas.onpointerdown = function (e) { drawing = true; context.beginPath(); context.moveTo(e.offsetX, e.offsetY); };
            canvas.onpointermove = function (e) { if (drawing) { context.lineTo(e.offsetX, e.offsetY); context.stroke(); } };
            canvas.onpointerup = canvas.onpointerleave = function () { drawing = false; };
        }

        // Saves a pad's PNG under images/: "save" for the staff's, any other word for the customer's.
        function upload(padId, chos, invoi) {
            return call("UploadImage", { imageData: el(padId).toDataURL("image/png").split(",")[1], chos: chos, invoi: invoi });
        }

        // Saves the staff's and the customer's pads, shows the saved images, and answers both paths.
        function sign(staffPad, custPad, invoi, staffImg, custImg) {
            return Promise.all([upload(staffPad, "save", invoi), upload(custPad, "cust", invoi)]).then(function (paths) {
                el(staffImg).src = paths[0];
                el(custImg).src = paths[1];
                return paths;
            });
        }

        function pickTemplate() {
            call("GetTemplateData", { templatename: value("ddltemplate") }).then(function (t) {
                el("txtpro").value = t.ProjectName || "";
                el("txtdec").value = t.ProjectDec || "";
                el("lblprice").textContent = t.ProjectPrice;
                due("txtpay", "txtdue");
            });
        }

        function saveInvoice() {
            var invoi = text("lblinv");
            sign("padstaff", "padcust", invoi, "canvasimg1", "canvasimg").then(function (paths) {
                return call("InsertInvoice", {
                    invno: invoi, invdate: text("lblinvdate"), prefor: value("txtpre"), proname: value("txtpro"),
                    prod: value("txtproduct"), prodes: value("txtdec"), price: text("lblprice"),
                    payamount: value("txtpay"), dueamount: text("txtdue"),
                    sname: value("txtsname"), snri: value("txtsnri"), scontno: value("txtsno"), sdate: value("txtsdate"), ssign: paths[0],
                    cname: value("txtcname"), cnri: value("txtcnri"), ccontno: value("txtcno"), cdate: value("txtcdate"), csign: paths[1]
                });
            }).then(function (answer) {
                if (answer.indexOf("FENSAREN-INV-") == 0) {
                    search(answer, "Invoice " + answer + " is saved.");
                } else {
                    say(answer);
                }
            }).catch(function (error) { say(error.message); });
        }

        function search(number, message) {
            call("Searchinv", { SearchInv: number }).then(function (found) {
                if (found.length == 0) { say("No invoice has the number " + number + "."); return; }
                var inv = found[0], labels = {
                    lblinv: "Invoiceno", lblinvdate: "invoicedate", lblpre: "PrepareFor", lblpro: "Projectname",
                    lblproduct: "Product", lbldec: "productDes", lblprice: "price", lblpay: "payamount", txtdue: "dueamount",
                    lblsname: "sname", lblsnri: "snri", lblsno: "scontactno", lblsdate: "sdate",
                    lblcname: "cname", lblcnri: "cnri", lblcno: "ccontactno", lblcdate: "cdate"
                };
                for (var id in labels) { el(id).textContent = inv[labels[id]]; }
                el("canvasimg1").src = inv.ssignature;
                el("canvasimg").src = inv.csignature;
                el("form1").className = "view";
                say(message || "");
            }).catch(function (error) { say(error.message); });
        }

        function recordPayment() {
            var invno = text("lblinv");
            sign("padpaystaff", "padpaycust", invno + "-pay" + Date.now(), "staffsig", "cussig").then(function (paths) {
                return call("UpdateInvoice", {
                    invno: invno, payamount: value("txtpaid"), dueamount: text("txtpaydue"), paydate: value("txtpaydate"),
                    proname: text("lblproduct"), projname: text("lblpro"), recsign: paths[0], recCussign: paths[1]
                });
            }).then(function (answer) {
                search(invno, answer == "true" ? "The invoice is updated." : "The invoice was not updated.");
            }).catch(function (error) { say(error.message); });
        }

        ["padstaff", "padcust", "padpaystaff", "padpaycust"].forEach(pad);
        if (text("lblinvdate")) {
            el("form1").className = "view";
        } else {
            el("lblinvdate").textContent = new Date().toISOString().slice(0, 10);
        }
        call("GetTemplate").then(function (templates) {
            templates.forEach(function (t) { el("ddltemplate").add(new Option(t.Tempname, t.tempid)); });
        });
        call("UploadInvoiceImage").then(function (files) {
            files.forEach(function (f) {
                var link = document.createElement("a");
                link.href = "upinvoice/" + encodeURIComponent(f.invoice);
                link.textContent = f.invoice;
                el("uploads").appendChild(document.createElement("li")).appendChild(link);
            });
        });
    </script>
</body>
</html>
