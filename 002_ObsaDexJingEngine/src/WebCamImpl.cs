/*
 * The program's webcam, driven through IWebCam.
 */
namespace ObsaDex.Jing.Engine
{
	public class WebCamImpl
	{
		private IWebCam _webCam;

		public WebCamImpl(IWebCam webCam)
		{
			_webCam = webCam;
		}
	}
}
