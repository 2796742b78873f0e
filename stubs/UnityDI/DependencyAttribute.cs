// Stand-in for UnityDI, the dependency container library: marks a field the container fills.
using System;

namespace UnityDI
{
    [AttributeUsage(AttributeTargets.Field)]
    public class DependencyAttribute : Attribute
    {
    }
}
