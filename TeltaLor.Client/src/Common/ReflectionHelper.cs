/*
 * Reflection helpers that copy same-named public properties from one object onto another and read
 * values along dotted property paths.
 */
using System;
using System.Linq;
using System.Reflection;
namespace TeltaLor.Client.Common {
    public static class ReflectionHelper {
        /// <summary>
        /// Copies each public instance property of values onto the source property with the same
        /// name, skips names the source lacks, and returns the same source instance.
        /// </summary>
        public static T Merge<T>(T source, dynamic values) {
            var iType = source.GetType();
            var cType = ((object)values).GetType();
            var props = iType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            var cProps = cType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (var prop in cProps) {
                var value = prop.GetValue(values, null);
                var sourceProp = props.FirstOrDefault(p => p.Name == prop.Name);
                if (sourceProp != null) {
                    sourceProp.SetValue(source, value);
                }
            }
            return source;
        }//end

        public static object GetPropValue(this object obj, string name) {
            // Walks the path one segment at a time, so "Address.City" reads Address and then City
            // on that result; a null value or an unknown name along the way returns null.
            foreach (string part in name.Split('.')) {
                if (obj == null) { return null; }
                var type = obj.GetType();
                var info = type.GetProperty(part);
                if (info == null) { return null; }
                obj = info.GetValue(obj, null);
            }
            return obj;
        }//end

        public static T GetPropValue<T>(this object obj, string name) {
            object retval = GetPropValue(obj, name);
            // A null result gives default(T), and a value of another type makes the cast throw
            // InvalidCastException.
            if (retval == null) { return default(T); } return (T)retval; }
    }
}
