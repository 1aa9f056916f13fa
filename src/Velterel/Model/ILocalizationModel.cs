/*
 * Localization model; ContentService reruns Init after storing a new localization file.
 */
namespace Velterel.Model
{
	public interface ILocalizationModel
	{
		void Init ();
		void Save ();
	}
}
