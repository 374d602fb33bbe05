using System.Threading.Tasks;
using CalriRex.Models;

namespace CalriRex.Services
{
    public interface IRepository
    {
        /// <summary>
        /// Gets the version of the DEAPI web service
        /// </summary>
        /// <returns>VersionModel of result</returns>
        Task<VersionModel> GetVersionInfoAsync();

        /// <summary>
        /// Gets company information for provided identifier
        /// </summary>
        /// <param name="companyId">The unique identifer of the company</param>
        /// <returns>CompanyModel of result</returns>
        Task<CompanyModel> GetCompanyAsync(int companyId);

        /// <summary>
        /// Gets menu items for application menu
        /// </summary>
        /// <returns>MenuModel of results</returns>
        Task<MenuModel> GetMenuItemsAsync();

        /// <summary>
        /// Mutes notifications for a given device
        /// </summary>
        /// <param name="deviceId">Device identifier to uniquely identify a device</param>
        /// <param name="duration">Amount of time in minutes to mute notifications</param>
        /// <returns>HttpResultModel</returns>
        Task<HttpResultModel> PostMuteNotificationsAsync(string deviceId, int duration);
    }
}
