/*
 * Popup kinds that PopupSystem.Show maps to UI or game prefab paths.
 */
namespace Velterel.View
{
	public enum PopupType
	{
		ParentalGate,
		AboutUs,
		CrossAppOffer
	}
}
