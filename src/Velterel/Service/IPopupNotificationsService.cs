/*
 * Popup notifications: set up, and drop an opened store URL from the cycle.
 */
namespace Velterel.Service {
	public interface IPopupNotificationsService {
		void Init();
		void RemoveUrlFromCycle(string url);
	}
}
