/*
 * Small wrappers that read, write or call members by name through reflection, building
 * BindingFlags from public/non-public and static/instance choices. A lookup that finds no member
 * returns null, so the following call throws NullReferenceException rather than a descriptive
 * error.
 */
using System;
using System.Reflection;

namespace Dravobex.Ocr
{
    /// <summary>
    /// This class is used to hide away some reflection acrobatics used when wrapping IronOCR that the consumer of
    /// this library doesn't need to care about.
    /// </summary>
    internal static class ReflectionHelper
    {
        public static void SetNonPublicPropertyByName(object o, string propertyName, object value)
        {
            // Looks up and sets a non-public instance field named propertyName on the runtime type
            // of o.
            o.GetType().GetField(propertyName, BindingFlags.Instance|BindingFlags.NonPublic).SetValue(o, value);
        }

        public static T GetNonPublicProperty<T>(object target, string propertyName, bool isStatic)
        {
            BindingFlags flags = GetBindingFlags(false, isStatic);
            return (T)target.GetType().GetProperty(propertyName, flags).GetValue(target);
        }

        public static T GetPublicField<T>(object target, string fieldName, bool isStatic)
        {
            BindingFlags flags = GetBindingFlags(true, isStatic);
            return (T)target.GetType().GetField(fieldName, flags).GetValue(target);
        }

        internal static T InvokeNonPublicMethod<T>(object targetOrType, string methodName, bool isStatic, params object[] p)
        {
            BindingFlags flags = GetBindingFlags(false, isStatic);
            // For static calls, targetOrType must be a Type, which the cast enforces; instance
            // calls search the runtime type of the object. Exceptions thrown by the called method
            // arrive wrapped in TargetInvocationException.
            MethodInfo mi = (isStatic ? (Type)targetOrType : targetOrType.GetType()).GetMethod(methodName, flags);
            object target = isStatic ? null : targetOrType;
            return (T)mi.Invoke(target, p);
        }

        internal static T InvokePublicMethod<T>(object targetOrType, string methodName, bool isStatic, params object[] p)
        {
            BindingFlags flags = GetBindingFlags(true, isStatic);
            MethodInfo mi = (isStatic ? (Type)targetOrType : targetOrType.GetType()).GetMethod(methodName, flags);
            object target = isStatic ? null : targetOrType;
            return (T)mi.Invoke(target, p);
        }

        private static BindingFlags GetBindingFlags(bool isPublic, bool isStatic)
        {
            // (false, true) yields NonPublic | Static, and (true, false) yields Public | Instance.
            return (BindingFlags)((isPublic ? BindingFlags.Public : BindingFlags.NonPublic) |
                    (isStatic ? BindingFlags.Static : BindingFlags.Instance));
        }
    }
}
