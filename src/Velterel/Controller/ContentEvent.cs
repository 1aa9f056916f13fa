/*
 * Content events; ApplicationResumed is bound to the device-installed check in AppContext.
 */
namespace Velterel.Controller
{
	public enum ContentEvent
	{
		ApplicationResumed
	}
}
