/*
 * View model of the selection window for Pro accounts: the free selection plus the webcam.
 */
namespace ObsaDex.Jing.Engine
{
	public class ProSelectionVm : FreeSelectionVm
	{
		private WebCamImpl _webCamImpl;

		public ProSelectionVm(WebCamImpl webCamImpl)
		{
			_webCamImpl = webCamImpl;
		}
	}
}
