/*
 * Reflection utilities. Merge copies public instance property values by name from one object onto
 * another. GetPropValue walks a dot-separated property path and returns null as soon as any step
 * is null or missing.
 */
using System;
using System.Reflection;
using System.Linq;

namespace CSCore
{
    public static class ReflectionHelper
    {
        public static T Merge<T>(T source, dynamic values)
        {
            // The runtime type is used, so properties declared on derived classes are included.
            Type targetType = source.GetType();
            var props1 = targetType.GetProperties(BindingFlags.Public | BindingFlags.Instance);

            Type dynType = values.GetType();

            var props2 = dynType.GetProperties(BindingFlags.Public | BindingFlags.Instance);

            // Only names present on both objects are copied. A same-named property with an
            // incompatible type or no setter makes SetValue throw.
            foreach (var prop in props2)
            {
                var val = prop.GetValue(values);
                var targetProp = props1.FirstOrDefault(p => p.Name == prop.Name);

                if (targetProp != null)
                {
                    targetProp.SetValue(source, val);
                }
            }

            return source;
        }

        public static object GetPropValue(this object obj, string name)
        {
            // For example, "A.B" reads property A from obj and then property B from that value.
            foreach (string part in name.Split('.'))
            {
                if (obj == null) { return null; }

                Type type = obj.GetType();
                PropertyInfo info = type.GetProperty(part);
                if (info == null) { return null; }

                obj = info.GetValue(obj, null);
            }
            return obj;
        }

        public static T GetPropValue<T>(this object obj, string name)
        {
            object retval = GetPropValue(obj, name);
            // A null or missing path gives default(T), for example 0 for int.
            if (retval == null) { return default(T); }

            // throws InvalidCastException if types are incompatible
            return (T)retval;
        }

    }
}
