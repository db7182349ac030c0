<%@ Application Language="C#" %>
<script runat="server">
    protected void Application_EndRequest(object sender, EventArgs e) {
        dbcon.closeall(Context);
    }
</script>
