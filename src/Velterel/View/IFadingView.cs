/*
 * Fade-in and fade-out-and-destroy, each with a duration and a delay, as FadingEventView provides
 * them.
 */
namespace Velterel.View
{
	public interface IFadingView
	{
		void FadeIn(float duration, float delay);
		void FadeOutAndDestroy(float duration, float delay);
	}
}
