/*
 * Declarative form of PrivilegedSandboxPermission, as used for the link demand on
 * PrivilegedSandbox; the runtime calls CreatePermission to turn the Unrestricted flag into the
 * matching permission.
 */
using System;
using System.Security.Permissions;

namespace Telbenia.Utilities {
    [AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false)]
    public class PrivilegedSandboxPermissionAttribute : CodeAccessSecurityAttribute {
        /// <summary>
        /// Stays false unless set, so leaving out Unrestricted yields a restricted permission.
        /// </summary>
        private bool _unrestricted;

        public bool Unrestricted {
            get { return this._unrestricted; }
            set { this._unrestricted = value; }
        }

        public PrivilegedSandboxPermissionAttribute(SecurityAction action)
            : base(action) {
        }

        public override System.Security.IPermission CreatePermission() {
            if (this.Unrestricted) {
                return new PrivilegedSandboxPermission(PermissionState.Unrestricted);
            }
            else {
                return new PrivilegedSandboxPermission(PermissionState.None);
            }

        }

    }
}
