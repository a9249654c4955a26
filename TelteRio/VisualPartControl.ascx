<%@ Control Language="C#" Inherits="TelteRio.VisualPartControl" %>
<asp:Button ID="Button1" runat="server" Text="Button1" OnClick="Button1_Click" />
<asp:Label ID="Label1" runat="server" />
<asp:Label ID="Label2" runat="server" />
