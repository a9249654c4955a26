/*
 * User control that shows the parent web part's text in Label2, and in Label1 either its own
 * initial text or the time of the last button click.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace TelteRio
{
    public class VisualPartControl : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label Label2;

        /// <summary>
        /// A plain field not kept in view state, so it is false again on each request.
        /// </summary>
        private bool clicked = false;
        private VisualPart thisPart = null;

        private string controlProp;
        public string ControlProperty
        {
            get { return controlProp; }
            set { controlProp = value; }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // get a reference to the parent WebPart control:
            thisPart = this.Parent as VisualPart;
        }

        /// <summary>
        /// On a postback this runs before rendering; setting clicked keeps RenderControl from
        /// overwriting the timestamp.
        /// </summary>
        protected void Button1_Click(object sender, EventArgs e)
        {
            clicked = true;
            Label1.Text = DateTime.Now.ToString();
        }

        public override void RenderControl(HtmlTextWriter writer)
        {
            if (!clicked)
                Label1.Text = ControlProperty;

            // thisPart is null unless the control is a direct child of VisualPart; HtmlEncode
            // escapes the user-entered text.
            Label2.Text = Server.HtmlEncode(thisPart.PartProperty); // Pass Web Part property value into child control
            base.RenderControl(writer);
        }
    }
}
