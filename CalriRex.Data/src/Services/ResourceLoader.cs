using System.IO;
using System.Reflection;

namespace CalriRex.Data.Services
{
    /// <summary>
    /// Reads the text of resources embedded in an assembly under a name prefix.
    /// </summary>
    public class ResourceLoader
    {
        private Assembly _assembly;
        private string _prefix;

        public ResourceLoader(Assembly assembly, string prefix)
        {
            _assembly = assembly;
            _prefix = prefix;
        }

        /// <summary>
        /// Returns null when the assembly holds no resource of that name.
        /// </summary>
        public string LoadText(string name)
        {
            using (var stream = _assembly.GetManifestResourceStream(_prefix + "." + name))
            {
                if (stream == null)
                {
                    return null;
                }
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
