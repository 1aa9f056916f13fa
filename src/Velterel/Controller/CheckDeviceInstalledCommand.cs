/*
 * A strange EventCommand whose Execute only calls CheckDeviceInstalledAndUpdate on the
 * ContentModel injected before execution.
 */
using strange.extensions.command.impl;
using Velterel.Model;
using Velterel.Service;

namespace Velterel.Controller
{
	public class CheckDeviceInstalledCommand : EventCommand
	{
		[Inject]
		public IContentModel ContentModel {get;set;}

		public CheckDeviceInstalledCommand()
		{

		}

		public override void Execute()
		{
            ContentModel.CheckDeviceInstalledAndUpdate();
		}
	}
}
