/*
 * Languages numbered from Unknown = 0; ContentService's video loop covers English_US through
 * SpanishLatam only.
 */
namespace Velterel.Model
{
	public enum LocalizationLanguage
	{
		Unknown = 0,
		English_US,
		English_UK,
		French,
		German,
		Italian,
		Portuguese,
		Spanish,
		SpanishLatam
	}
}
