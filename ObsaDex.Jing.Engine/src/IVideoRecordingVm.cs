/*
 * View model for the recording window, showing webcam and screen images and raising events to
 * switch between them, show an initializing message or report errors; Kill ends it.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace ObsaDex.Jing.Engine {
	public interface IVideoRecordingVm {
		event TransitionDelegate TransitionToWebCam;
		event TransitionDelegate TransitionToScreen;
		event ThreadStart ShowInitializingMessage;
		event EventHandler<ErrorEventArgs> ErrorCaught;
		UIElement WebCamWin32WPFElement { get; }
		Visibility WebCamVisibility { get; }
		Visibility WebCamButtonVisibility { get; }
		Visibility InitializingWebCamMessageVisibility { get; }
		double WebCamHeight { get; }
		double WebCamWidth { get; }
		double SelectionHeight { get; }
		double SelectionWidth { get; }
		ImageSource WebCamImageSource { get; set; }
		ImageSource ScreenImageSource { get; set; }
		bool IsWebCamShowing { get; }
		ICommand WebCamClickedCommand { get; }

		void Kill();
	}
}
