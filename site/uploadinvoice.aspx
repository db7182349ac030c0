<%@ Page Language="C#" Inherits="uploadinvoice" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>Upload an invoice</title>
</head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <p><a href="Invoice.aspx">Back to the invoice</a></p>
        <h1>Upload an invoice</h1>
        <p>
            <asp:FileUpload ID="FileUpload1" runat="server" />
            <asp:Button ID="Button2" runat="server" Text="Upload" OnClick="Button2_Click" />
        </p>
    </form>
</body>
</html>
