// Stand-in for UnityEngine.Serialization and UnityEngine.SocialPlatforms.Impl: the namespaces the scripts name.
using System;

namespace UnityEngine.Serialization
{
    /// <summary>Names a field's former name in saved data (the scripts only name the namespace).</summary>
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    /// <summary>A player of the social platform (the scripts only name the namespace).</summary>
    public class UserProfile { }
}
