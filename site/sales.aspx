<%@ Page Language="C#" Inherits="sales" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>Sales</title>
</head>
<body>
    <form id="form1" runat="server">
        <p><a href="Invoice.aspx">Back to the invoice</a></p>
        <h1>Sales</h1>
        <table border="1">
            <tr><th>Invoice</th><th>Date</th><th>Prepared for</th><th>Project</th><th>Price</th><th>Paid</th><th>Due</th></tr>
            <asp:Repeater ID="Invoicesale" runat="server">
                <ItemTemplate>
                    <tr>
                        <td><a href="Invoice.aspx?ID=<%# Eval("Invoiceno") %>"><%# Eval("Invoiceno") %></a></td>
                        <td><%# Eval("invoicedate") %></td>
                        <td><%# Eval("PrepareFor") %></td>
                        <td><%# Eval("Projectname") %></td>
                        <td><%# Eval("price") %></td>
                        <td><%# Eval("payamount") %></td>
                        <td><%# Eval("dueamount") %></td>
                    </tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
    </form>
</body>
</html>
