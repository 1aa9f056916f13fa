/*
 * Local notifications: set up, send retentions, resend cycles, drop a URL.
 */
namespace Velterel.Service {
	public interface ILocalNotificationsService {
		void Init();
		void SendRetentions();
		void ReSendCycles();
		void RemoveUrlFrom(string url);
	}
}
