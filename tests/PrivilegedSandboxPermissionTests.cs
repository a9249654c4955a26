/*
 * Checks with xUnit how PrivilegedSandboxPermission behaves as a code-access permission: copying,
 * intersection, subset tests, XML round trips and the attribute that builds it. The tests see its
 * state only through IsUnrestricted. Each fact gets fresh instances from the two factory helpers,
 * so no test changes an object another one uses. OtherType is a permission of a foreign type, used
 * to show that Intersect and IsSubsetOf throw ArgumentException for it.
 */
using System;
using System.Security;
using System.Security.Permissions;
using Telbenia.Utilities;
using Xunit;

namespace Telbenia.Tests
{
    public class PrivilegedSandboxPermissionTests
    {
        static PrivilegedSandboxPermission Unrestricted() { return new PrivilegedSandboxPermission(PermissionState.Unrestricted); }
        static PrivilegedSandboxPermission Restricted() { return new PrivilegedSandboxPermission(PermissionState.None); }
        /// <summary>
        /// SecurityPermission is a different IPermission type, so passing it where a
        /// PrivilegedSandboxPermission is expected must raise ArgumentException.
        /// </summary>
        static readonly IPermission OtherType = new SecurityPermission(PermissionState.None);

        [Fact]
        public void CopyIsANewPermissionWithTheSameFlag()
        {
            PrivilegedSandboxPermission original = Unrestricted();
            IPermission copy = original.Copy();
            // NotSame proves Copy returns a new object rather than this.
            Assert.NotSame(original, copy);
            Assert.True(((PrivilegedSandboxPermission)copy).IsUnrestricted());
            Assert.False(((PrivilegedSandboxPermission)Restricted().Copy()).IsUnrestricted());
        }

        [Fact]
        public void IntersectGivesNullForNullACopyOfThisForAnUnrestrictedTargetElseTheTarget()
        {
            PrivilegedSandboxPermission restricted = Restricted(), target = Restricted(), unrestricted = Unrestricted();
            Assert.Null(restricted.Intersect(null));
            // A restricted receiver with an unrestricted target gives a new restricted permission,
            // not the receiver itself.
            IPermission withUnrestricted = restricted.Intersect(unrestricted);
            Assert.NotSame(restricted, withUnrestricted);
            Assert.False(((PrivilegedSandboxPermission)withUnrestricted).IsUnrestricted());
            // With an unrestricted receiver the very target object comes back, not a copy, which
            // is the reverse of the restricted case above.
            Assert.Same(target, unrestricted.Intersect(target));
            Assert.Throws<ArgumentException>(() => restricted.Intersect(OtherType));
        }

        [Fact]
        public void IsSubsetOfNullHoldsOnlyForARestrictedPermission()
        {
            // A null target counts as the empty permission, so only a restricted permission is a
            // subset of it.
            Assert.True(Restricted().IsSubsetOf(null));
            Assert.False(Unrestricted().IsSubsetOf(null));
        }

        [Fact]
        public void IsSubsetOfHoldsUnlessOnlyThisIsUnrestricted()
        {
            Assert.True(Restricted().IsSubsetOf(Restricted()));
            Assert.True(Unrestricted().IsSubsetOf(Unrestricted()));
            Assert.True(Restricted().IsSubsetOf(Unrestricted()));
            // This is the only false case: an unrestricted permission is not within a restricted
            // one.
            Assert.False(Unrestricted().IsSubsetOf(Restricted()));
            Assert.Throws<ArgumentException>(() => Restricted().IsSubsetOf(OtherType));
        }

        [Fact]
        public void ToXmlWritesTheClassVersionAndFlagThatFromXmlReadsBack()
        {
            SecurityElement element = Unrestricted().ToXml();
            Assert.Equal("IPermission", element.Tag);
            // StartsWith leaves room for the rest of the assembly-qualified name after the
            // assembly name, and a double quote in the value would break the XML attribute.
            Assert.StartsWith(typeof(PrivilegedSandboxPermission).FullName + ", Telbenia.Utilities", element.Attribute("class"));
            Assert.DoesNotContain("\"", element.Attribute("class"));
            Assert.Equal("1", element.Attribute("version"));
            // The flag is written as Boolean text, so true appears as "True".
            Assert.Equal("True", element.Attribute("Unrestricted"));

            PrivilegedSandboxPermission read = Restricted();
            // Reading into a restricted permission shows that FromXml sets the flag rather than
            // leaving it as it was.
            read.FromXml(element);
            Assert.True(read.IsUnrestricted());
            // A restricted element read back clears the flag, so FromXml overwrites it in both
            // directions.
            read.FromXml(Restricted().ToXml());
            Assert.False(read.IsUnrestricted());
        }

        [Fact]
        public void FromXmlKeepsTheFlagWithoutTheAttributeAndRefusesANonBoolean()
        {
            PrivilegedSandboxPermission permission = Unrestricted();
            // An element with no Unrestricted attribute leaves the existing true flag unchanged
            // instead of resetting it.
            permission.FromXml(new SecurityElement("IPermission"));
            Assert.True(permission.IsUnrestricted());

            SecurityElement element = new SecurityElement("IPermission");
            element.AddAttribute("Unrestricted", "yes");
            // "yes" is not a Boolean literal, so parsing it raises FormatException.
            Assert.Throws<FormatException>(() => permission.FromXml(element));
        }

        [Fact]
        public void AttributeCreatesAnUnrestrictedPermissionOnlyWhenAskedTo()
        {
            PrivilegedSandboxPermissionAttribute attribute = new PrivilegedSandboxPermissionAttribute(SecurityAction.LinkDemand);
            // A new attribute has Unrestricted false, which gives a restricted permission.
            Assert.False(((PrivilegedSandboxPermission)attribute.CreatePermission()).IsUnrestricted());
            attribute.Unrestricted = true;
            Assert.True(((PrivilegedSandboxPermission)attribute.CreatePermission()).IsUnrestricted());
        }
    }
}
