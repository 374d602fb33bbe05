/*
 * Builds an IResolver, the source of services looked up by type.
 */
namespace CalriRex.Data.Services
{
    public interface IResolverFactory
    {
        IResolver Create();
    }
}
