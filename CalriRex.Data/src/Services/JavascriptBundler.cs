using System.Text;

namespace CalriRex.Data.Services
{
    /// <summary>
    /// Joins the scripts added by name, in the order added, into one bundle.
    /// </summary>
    public class JavascriptBundler : IJavascriptBundler
    {
        private ResourceLoader _loader;
        private StringBuilder _bundle = new StringBuilder();

        public JavascriptBundler(ResourceLoader loader)
        {
            _loader = loader;
        }

        public void AddScript(string name)
        {
            var script = _loader.LoadText(name);
            if (script != null)
            {
                _bundle.AppendLine(script);
            }
        }

        public string GetJsBundle()
        {
            return _bundle.ToString();
        }
    }
}
