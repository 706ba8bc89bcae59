// Stand-in for Unity Interception (Microsoft.Practices.Unity.InterceptionExtension): TagAttribute only. Plain: it
// names a member for a tag-matching policy; no interception is configured.
using System;

namespace Microsoft.Practices.Unity.InterceptionExtension
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = true, Inherited = false)]
    public sealed class TagAttribute : Attribute
    {
        public TagAttribute(string tag)
        {
            Tag = tag;
        }

        public string Tag { get; private set; }
    }
}
