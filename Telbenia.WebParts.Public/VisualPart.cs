/*
 * Builds a web part that shows a panel of fixed text plus a user control loaded from a template
 * path and given a fixed string; any exception replaces all children with its message.
 * PartProperty is stored per user and read by that control.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Telbenia.WebParts.Public
{
	public class VisualPart : WebPart
	{
		private string _partProperty;

		[System.ComponentModel.Category("Web Part")]
		[WebBrowsable(true)]
		[WebDisplayName("Part Property Text")]
		[Personalizable(PersonalizationScope.User)]
		[WebDescription("Part Property Tooltip")]
		public string PartProperty
		{
			get
			{
				return _partProperty;
			}
			set
			{
				_partProperty = value;
			}
		}

		protected override void CreateChildControls()
		{
			try
			{
				Panel pnl = new Panel();
				pnl.Controls.Add(new LiteralControl("Full Trust Web Part"));
				Controls.Add(pnl);
				// A loaded control of another type gives null here, so the next line throws into
				// the catch.
				VisualPartControl partControl = this.Page.LoadControl("~/_controltemplates/Custom/VisualPartControl.ascx") as VisualPartControl;

				// set a control property
				partControl.ControlProperty = "From Web Part";

				// add the control to the web part
				Controls.Add(partControl);
			}
			catch (Exception ex)
			{
				// Drops the panel already added, so only the message is shown.
				Controls.Clear();
				// Display a message
				Controls.Add(new LiteralControl("Message: " + ex.Message));
			}
			finally
			{
				base.CreateChildControls();
			}
		}
	}
}
