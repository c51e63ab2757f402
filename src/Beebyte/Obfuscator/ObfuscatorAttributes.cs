using System;

namespace Beebyte.Obfuscator
{
    public enum MessageCode
    {
        UnityReflectionMethodNotFound
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class DoNotFakeAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method)]
    public class ObfuscateLiteralsAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Delegate)]
    public class RenameAttribute : Attribute
    {
        private readonly string target;

        private RenameAttribute()
        {
        }

        public RenameAttribute(string target)
        {
            this.target = target;
        }

        public string GetTarget()
        {
            return this.target;
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate)]
    public class ReplaceLiteralsWithNameAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Parameter | AttributeTargets.Delegate)]
    public class SkipAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Parameter | AttributeTargets.Delegate)]
    public class SkipRenameAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class SuppressLogAttribute : Attribute
    {
        private readonly MessageCode _messageCode;

        private SuppressLogAttribute()
        {
        }

        public SuppressLogAttribute(MessageCode messageCode)
        {
            _messageCode = messageCode;
        }
    }
}
