/*
 * Collects scripts by name and returns them joined as one bundle.
 */
namespace CalriRex.Data.Services
{
    public interface IJavascriptBundler
    {
        void AddScript(string name);

        string GetJsBundle();
    }
}
