/*
 * Marker attribute with no members, applicable only to classes.
 */
using System;

namespace Lordatec.Serialization
{
    [AttributeUsage(AttributeTargets.Class)]
    public class JsonSerializableAttribute : Attribute
    {

    }
}
