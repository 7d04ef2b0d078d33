// Stand-in for UnityEngine.Serialization and UnityEngine.SocialPlatforms.Impl: the namespaces the scripts name.
using System;

namespace UnityEngine.Serialization
{
    /// <summary>Names a field's former name in saved data; nothing reads it here.</summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
        public string oldName { get; }
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    /// <summary>A player of the social platform (none is signed in here).</summary>
    public class UserProfile
    {
        public string userName { get; set; }
        public string id { get; set; }
    }
}
