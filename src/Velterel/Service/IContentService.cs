/*
 * Content contract; one call fetches and applies any newer server content.
 */
namespace Velterel.Service {
	public interface IContentService {
		void UpdateContentIfRequired();
	}
}
