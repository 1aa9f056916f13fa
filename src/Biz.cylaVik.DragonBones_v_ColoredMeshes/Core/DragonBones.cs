/*
 * Holds library-wide data-format and runtime version constants; the class has no behavior.
 */
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Display;
namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Core
{
	public class DragonBones
	{
		public const string DATA_VERSION = "2.3";
		public const string VERSION = "2.4";

		public const int VERSION_NUMBER = 2400;


		public DragonBones ()
		{
		}
	}
}
