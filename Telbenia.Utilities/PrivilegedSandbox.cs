/*
 * Loads an ASP.NET user control from a virtual path with elevated rights, but only for callers
 * holding the unrestricted PrivilegedSandboxPermission, which a link demand enforces; finally
 * blocks undo each elevation.
 */
using System;
using System.Security.Permissions;
using System.Security.Principal;
using System.Web;
using System.Web.UI;
using System.Security;
namespace Telbenia.Utilities
{
    [PrivilegedSandboxPermission(SecurityAction.LinkDemand, Unrestricted = true)]
    public class PrivilegedSandbox
    {
        public Control LoadControl(string virtualPath)
        {
            Control returnValue = null;
            try
            {
                UserControl tempControl = new UserControl();
                System.Security.PermissionSet ps = new System.Security.PermissionSet(PermissionState.Unrestricted);
                // The full-trust assert stops stack walks here, and the outer finally reverts it
                // on every exit.
                ps.Assert();
                WindowsImpersonationContext impersonationContext = null;
                try
                {
                    // A zero token switches to the process identity until Undo.
                    impersonationContext = WindowsIdentity.Impersonate(IntPtr.Zero);
                    returnValue = tempControl.LoadControl(virtualPath);
                }
                finally
                {
                    impersonationContext.Undo();
                }
            }
            finally
            {
                CodeAccessPermission.RevertAssert();
            }
            return returnValue;
        }

    }
}
