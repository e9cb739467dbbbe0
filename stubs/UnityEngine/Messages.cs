// Stand-in for Unity: finds and calls script messages (Awake, Update, SendMessage targets, ...) by reflection, whatever their access level.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        /// <summary>
        /// The methods of that name with no or one parameter, declared on the type or its script base
        /// classes, most-derived first.
        /// </summary>
        static MethodInfo[] Candidates(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!s_Cache.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo[]>();
                s_Cache[type] = byName;
            }
            MethodInfo[] methods;
            if (!byName.TryGetValue(name, out methods))
            {
                List<MethodInfo> found = new List<MethodInfo>();
                for (Type t = type; t != null && t.Assembly != typeof(Messages).Assembly; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(Declared))
                    {
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                        {
                            found.Add(m);
                        }
                    }
                }
                methods = found.ToArray();
                byName[name] = methods;
            }
            return methods;
        }

        /// <summary>
        /// The receiver for a message: with a value, a method whose one parameter takes it or one without
        /// parameters; without a value, a method without parameters. Null when there is none.
        /// </summary>
        internal static MethodInfo Find(Type type, string name, object value, bool hasValue)
        {
            foreach (MethodInfo m in Candidates(type, name))
            {
                ParameterInfo[] parameters = m.GetParameters();
                if (parameters.Length == 0)
                {
                    return m;
                }
                if (hasValue && Accepts(parameters[0].ParameterType, value))
                {
                    return m;
                }
            }
            return null;
        }

        static bool Accepts(Type parameterType, object value)
        {
            if (parameterType.IsByRef)
            {
                return false;
            }
            if (value == null)
            {
                return !parameterType.IsValueType || Nullable.GetUnderlyingType(parameterType) != null;
            }
            return parameterType.IsInstanceOfType(value);
        }

        /// <summary>
        /// Calls the method; an exception it throws is logged, as the engine does, and null returned.
        /// </summary>
        internal static object Invoke(MonoBehaviour target, MethodInfo method, object value)
        {
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>
        /// Sends a message without a value; returns what the method returned (an IEnumerator for Start).
        /// </summary>
        internal static object Send(MonoBehaviour target, string name)
        {
            MethodInfo method = Find(target.GetType(), name, null, false);
            return method == null ? null : Invoke(target, method, null);
        }

        /// <summary>
        /// Sends a message with one value (or to a receiver without parameters).
        /// </summary>
        internal static object Send(MonoBehaviour target, string name, object value)
        {
            MethodInfo method = Find(target.GetType(), name, value, true);
            return method == null ? null : Invoke(target, method, value);
        }
    }
}
