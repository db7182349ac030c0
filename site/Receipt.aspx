<%@ Page Language="C#" Inherits="Receipt" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>Receipts</title>
</head>
<body>
    <form id="form1" runat="server">
        <p><a href="Invoice.aspx">Back to the invoice</a></p>
        <h1>Receipts</h1>
        <table border="1">
            <tr><th>Invoice</th><th>Pay date</th><th>Paid</th><th>Due</th><th>Product</th><th>Project</th><th>Staff signature</th><th>Customer signature</th></tr>
            <asp:Repeater ID="Invoicesale" runat="server">
                <ItemTemplate>
                    <tr>
                        <td><%# Eval("invoiceno") %></td>
                        <td><%# Eval("paydate") %></td>
                        <td><%# Eval("payaomount") %></td>
                        <td><%# Eval("dueamount") %></td>
                        <td><%# Eval("productname") %></td>
                        <td><%# Eval("projectname") %></td>
                        <td><img src="<%# Eval("signature") %>" alt="" /></td>
                        <td><img src="<%# Eval("cussignature") %>" alt="" /></td>
                    </tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
    </form>
</body>
</html>
