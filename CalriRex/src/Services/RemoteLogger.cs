/*
 * Sends log lines over HTTP: the constructor registers the instance with the logging service, and
 * each Debug or Info call posts the device name and message through the REST client, with the post
 * type choosing the level.
 */
using CalriRex.Data.Services;
using CalriRex.Models;
using CalriRex.Models.Queries;

namespace CalriRex.Services
{
	public class RemoteLogger: ILogger
	{
		private readonly string _baseAddress;
		private IAppSettings _appSettings;
		private IRestClient _restClient;

		public RemoteLogger(IAppSettings appSettings, IRestClient restClient)
		{
			// Registration happens on construction, so creating a RemoteLogger is enough for it to
			// receive log calls.
			Resolver.Resolve<ILoggingService> ().RegisterLogger (this);
			_baseAddress = "http://10.0.0.2:6868";
			_appSettings = appSettings;
			_restClient = restClient;
		}

		public void Debug(string message) {
			_restClient.Post<RemoteLoggingMessage, HttpResultModel> (new RemoteLogDebugPost
			{
				BaseAddress = _baseAddress,
				Model = new RemoteLoggingMessage {Device = _appSettings.GetDeviceName (), Message = message }
			});
		}

		public void Debug(string format, params object[] args) {
			// Builds the text with string.Format, then posts it like the plain overload.
			Debug (string.Format (format, args));
		}

		public void Info(string message) {
			_restClient.Post<RemoteLoggingMessage, HttpResultModel> (new RemoteLogInfoPost
				{
					BaseAddress = _baseAddress,
					Model = new RemoteLoggingMessage {Device = _appSettings.GetDeviceName (), Message = message }
				});
		}

		public void Info(string format, params object[] args) {
			Info (string.Format (format, args));
		}
	}
}
