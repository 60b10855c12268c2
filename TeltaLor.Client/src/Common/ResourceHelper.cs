/*
 * Reads embedded manifest resources as text or bytes, either from a given assembly or, by default,
 * from the assembly that contains this code.
 */
using System;
using System.IO;
using System.Reflection;
using TeltaLor.Client.Extensions;
namespace TeltaLor.Client.Common {
    public class ResourceHelper {
        public static string ReadEmbeddedResource(Type t) {
            // The resource name is the type's full name, looked up in that type's own assembly.
            return ReadEmbeddedResource(t.FullName, t.Assembly);
        }

        public static string ReadEmbeddedResource(string resourceName) {
            // GetExecutingAssembly is the assembly holding this helper, not the caller's, so
            // resources in other assemblies need the overload that takes an Assembly.
            var assembly = Assembly.GetExecutingAssembly();
            return ReadEmbeddedResource(resourceName, assembly);
        }

        public static string ReadEmbeddedResource(string resourceName, Assembly assembly) {
            string retval = "";
            using (Stream stream = assembly.GetManifestResourceStream(resourceName)) {
                // When the resource is missing the stream is null, and StreamReader then throws
                // ArgumentNullException.
                using (StreamReader reader = new StreamReader(stream)) {
                    retval = reader.ReadToEnd();
                }
            }
            return retval;
        }//end

        public static byte[] ReadEmbeddedResourceBytes(string resourceName) {
            var assembly = Assembly.GetExecutingAssembly();
            return ReadEmbeddedResourceBytes(resourceName, assembly);
        }

        /// <summary>
        /// A missing resource gives a null stream.
        /// </summary>
        public static byte[] ReadEmbeddedResourceBytes(string resourceName, Assembly assembly) {
            using (Stream stream = assembly.GetManifestResourceStream(resourceName)) {
                // The stream is disposed only after ToByteArray returns, so the conversion reads
                // from an open stream.
                return stream.ToByteArray();
            }
        }//end
    }//end class
}
