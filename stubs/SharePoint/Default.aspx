<%@ Page Language="C#" Trace="true" %>
<%-- Stands in for a SharePoint web part page: a tool pane that sets "Part Property Text", and a
     zone holding the application's web part, which its Web.config registers as WebPart:VisualPart. --%>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        Part1.PartProperty = PartPropertyText.Text;
        // Mono's WebPart cannot render itself, so the zone renders the part's child controls.
        Zone.SetRenderMethodDelegate(delegate(HtmlTextWriter writer, Control zone) {
            foreach (Control child in ((Control)Part1).Controls)
                child.RenderControl(writer);
        });
    }
</script>
<html>
<body>
<form runat="server">
    <p>Part Property Text <asp:TextBox ID="PartPropertyText" runat="server" />
        <asp:Button ID="Apply" runat="server" Text="Apply" /></p>
    <asp:PlaceHolder ID="Zone" runat="server"><WebPart:VisualPart ID="Part1" runat="server" /></asp:PlaceHolder>
</form>
</body>
</html>
