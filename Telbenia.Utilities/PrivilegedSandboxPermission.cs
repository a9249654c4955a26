/*
 * Defines a code access permission whose only state is one flag, unrestricted or not. The runtime
 * builds instances from a PermissionState, compares them through IsSubsetOf and Intersect, and
 * copies them. It round-trips them through XML via an Unrestricted attribute.
 */
using System;
using System.Text;
using System.Security;
using System.Security.Permissions;
using System.Runtime.CompilerServices;

namespace Telbenia.Utilities {
    [Serializable()]
    public sealed class PrivilegedSandboxPermission : CodeAccessPermission, IUnrestrictedPermission {
        /// <summary>
        /// This is the only state; the constructor, FromXml and Copy set it.
        /// </summary>
        private bool unrestricted;

        public PrivilegedSandboxPermission(PermissionState state) {
            if (PermissionState.Unrestricted == state) {
                this.unrestricted = true;
            } else {
                this.unrestricted = false;
            }
        }

        public bool IsUnrestricted() {
            return this.unrestricted;
        }

        public override IPermission Copy() {
            // Starts from the restricted state, then copies the flag across.
            PrivilegedSandboxPermission permission = new PrivilegedSandboxPermission(PermissionState.None);
            permission.unrestricted = this.IsUnrestricted();

            return permission;
        }

        /// <summary>
        /// An unrestricted target yields a copy of this, a restricted target is returned itself,
        /// null yields null, and a different permission type raises ArgumentException.
        /// </summary>
        public override IPermission Intersect(IPermission target) {
            if (null == target) {
                return null;
            }

            try {
                PrivilegedSandboxPermission targetPermission = (PrivilegedSandboxPermission)target;
                if (targetPermission.unrestricted) {
                    return this.Copy();
                }

                return target;
            }
            catch (InvalidCastException) {
                throw new ArgumentException("Argument_WrongType", this.GetType().FullName);
            }
        }

        /// <summary>
        /// With a null target, only a restricted permission counts as a subset. Otherwise it is a
        /// subset when it is restricted or the target is unrestricted.
        /// </summary>
        public override bool IsSubsetOf(IPermission target) {
            if (null == target) {
                return !this.unrestricted;
            }
            try {
                PrivilegedSandboxPermission targetPermission = (PrivilegedSandboxPermission)target;
                if (!this.unrestricted || targetPermission.unrestricted) {
                    return true;
                }
                return false;
            }
            catch (InvalidCastException) {
                throw new ArgumentException("Argument_WrongType", this.GetType().FullName);
            }
        }

        /// <summary>
        /// Leaves the flag unchanged when the attribute is missing or empty; a value other than
        /// True or False makes Convert.ToBoolean throw FormatException.
        /// </summary>
        public override void FromXml(SecurityElement element) {
            string parameter = element.Attribute("Unrestricted");
            if (!String.IsNullOrEmpty(parameter)){
                this.unrestricted = Convert.ToBoolean(parameter);
            }
        }

        public override SecurityElement ToXml() {
            SecurityElement element = new SecurityElement("IPermission");
            Type type = this.GetType();
            StringBuilder builder = new StringBuilder(type.Assembly.ToString());
            // SecurityElement.AddAttribute rejects values containing double quotes, so any in the
            // assembly display name become single quotes.
            builder.Replace('"', '\'');
            element.AddAttribute("class", type.FullName + ", " + builder);
            element.AddAttribute("version", "1");
            // Writes True or False, which FromXml reads back through Convert.ToBoolean.
            element.AddAttribute("Unrestricted", this.unrestricted.ToString());
            return element;
        }
    }

}
