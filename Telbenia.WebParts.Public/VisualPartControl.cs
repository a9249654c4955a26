/*
 * A user control that writes the current time to Label1 on a button click and, before rendering,
 * shows its parent web part's PartProperty HTML-encoded in Label2.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telbenia.WebParts.Public
{
	public class VisualPartControl : UserControl
	{
		protected Button Button1;
		protected Label Label1;
		protected Label Label2;
		protected Label Label3;

		private string _controlProperty;
		public string ControlProperty
		{
			get
			{
				return _controlProperty;
			}
			set
			{
				_controlProperty = value;
			}
		}

		protected void Button1_Click(object sender, EventArgs e)
		{
			Label1.Text = DateTime.Now.ToString();
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			// Null if the parent is not a VisualPart.
			thisPart = this.Parent as VisualPart;
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			Label2.Text = Server.HtmlEncode(thisPart.PartProperty);
		}

		private VisualPart thisPart = null;
	}
}
