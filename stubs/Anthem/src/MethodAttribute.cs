// Stand-in for Anthem.NET's Method attribute: marks the page methods that client script may call back.
using System;

namespace Anthem
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MethodAttribute : Attribute
    {
    }
}
