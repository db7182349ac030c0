<%@ Page Language="C#" Inherits="_Default" %>
<!DOCTYPE html>
<html>
<head><title>Invoicing</title></head>
<body>
    <form id="form1" runat="server"></form>
</body>
</html>
