/*
 * Model class with no members; code can refer to it only as a type.
 */
namespace CalriRex.Models
{
    public class HttpResultModel
    {
    }
}
