/*
 * Builds a web part whose only content is a user control loaded from a fixed .ascx path. The part
 * gives the control its initial text and exposes a per-user string that the control reads back
 * through its parent when it renders. Any exception while loading replaces the content with the
 * error details.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.ComponentModel;
using System.Security.Permissions;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Telbenia.Utilities;

namespace TelteRio
{
    public class VisualPart : System.Web.UI.WebControls.WebParts.WebPart
    {
        // Web Part Display:
        private string sPartProp;
        /// <summary>
        /// These attributes make the value editable in the tool pane and stored separately for each
        /// user; it is null until a user sets it.
        /// </summary>
        [WebBrowsable(true),
        Personalizable(PersonalizationScope.User),
        Category("Web Part"),
        WebDisplayName("Part Property Text"),
        WebDescription("Part Property Tooltip")
        ]
        public string PartProperty
        {
            get { return sPartProp; }
            set { sPartProp= value; }
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls ();

            // Stays null when tracing is off, so the End trace write and the error text then carry
            // no method name.
            string sMethod = null;

            try
            {
                // Tracing:                
                if (Context.Trace.IsEnabled)
                {
                    // Frame 0 is the running method, so this yields CreateChildControls.
                    sMethod = new StackTrace().GetFrame(0).GetMethod().Name;
                    Context.Trace.Write(this.GetType().Name, String.Concat("Begin ", sMethod));
                }

                PrivilegedSandbox sandbox = new PrivilegedSandbox();
                // The as cast gives null if the loaded control is another type; the next line then
                // throws, and the catch block renders the error.
                VisualPartControl childControl = sandbox.LoadControl("~/_controltemplates/Custom/VisualPartControl.ascx") 
                                            as VisualPartControl;
                childControl.ControlProperty = "Control Property: Initially set from Web Part class";
                Controls.Add(childControl);

                // Tracing:
                Context.Trace.Write(this.GetType().Name, String.Concat("End ", sMethod));
            }
            catch (Exception ex)
            {
                Context.Trace.Warn(this.GetType().Name, String.Format("{0} Error: {1}", sMethod, ex.Message));
                // Removes any child already added, so only the error details are shown.
                Controls.Clear();
                Controls.Add(new LiteralControl("Message: " + ex.Message));
                Controls.Add(new LiteralControl("<p>Source: " + ex.Source));
                Controls.Add(new LiteralControl("<p>InnerException: " + ex.InnerException));
                Controls.Add(new LiteralControl("<p>StackTrace: " + ex.StackTrace));
                Controls.Add(new LiteralControl("<p>TargetSite: " + ex.TargetSite));
            }
        }
    }
}
