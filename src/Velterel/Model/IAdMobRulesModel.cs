/*
 * Ad rules model: set up, then count song and piano openings.
 */
namespace Velterel.Model
{
	public interface IAdMobRulesModel
	{
		void Init();
		void IncrementOpenSong();
		void IncrementOpenPiano();
	}
}
