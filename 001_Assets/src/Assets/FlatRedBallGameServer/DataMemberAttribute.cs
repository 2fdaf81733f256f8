using System;

namespace MF1ServerOperations
{
    /// <summary>
    /// Marks a property (or field) of an operation or event as a parameter sent under the byte key Code.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class DataMemberAttribute : Attribute
    {
        public byte Code { get; set; }

        public bool IsOptional { get; set; }
    }
}
