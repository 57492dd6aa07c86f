<%@ Page Language="C#" %>
<%@ Register TagPrefix="lv" Namespace="LorraVan.Net.MessageBox" Assembly="MessageBox" %>
<script runat="server">
    void Page_Load(object sender, EventArgs e)
    {
        MessageBox.Show.MsgBox(this, "Say \"hi\"");
        MessageBox.Show.JavaScript(this, "document.title = 'Shown';");
    }
</script>
<html>
<body>
    <form runat="server">
        <lv:AlertBox runat="server" Text="It's here" />
        <lv:AlertBox runat="server" />
    </form>
</body>
</html>
