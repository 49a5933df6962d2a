/*
 * View model for the capture selection window. It tracks the selected area, screen offsets, an
 * overlay position and the webcam image and button state. It raises events to switch between
 * webcam and screen, to refresh the tooltip or to report errors. Reset, ResetWithoutStoppingWebcam
 * and ResetOnWebCamError are three separate ways to clear it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace ObsaDex.Jing.Engine {
	public interface ISelectionVm {
		event EventHandler UpdateToolTip;
		event TransitionDelegate TransitionToWebCam;
		event TransitionDelegate TransitionToScreen;
		event EventHandler<ErrorEventArgs> ErrorCaught;

		UIElement WebCamWin32WPFElement { get; }

		Cursor SelectionWindowCursor { get; set; }

		void AdjustWebCamButtonVisibility();
		void ResetOnWebCamError();
		void Reset();
		void ResetWithoutStoppingWebcam();
		/// <summary>
		/// Takes the current selection, mouse point, the drag direction from
		/// SelectionModifyDirection and an aspect ratio, and returns a point for the webcam case.
		/// </summary>
		Point CheckSelectionPointsForWebCam(Rect selection, Point mousePoint, SelectionModifyDirection initialDirection, double aspectRatio);
		string WebCamButtonTip { get; }
		Visibility WebCamButtonVisibility { get; }
		Visibility InitializingWebCamMessageVisibility { get; }
		string WebCamFirstMessage { get; }
		bool WebCamButtonEnabled { get; }
		Rect SelectedArea { set; }
		double SelectionWidth { get; }
		double SelectionHeight { get; }
		double ScreenOffsetLeft { get; set; }
		double ScreenOffsetTop { get; set; }
		bool IsWebCamShowing { get; }
		ICommand WebCamClickedCommand { get; }
		ImageSource ScreenImageSource { get; set; }
		ImageSource WebCamImageSource { get; }
		Visibility OverlayVisibility { get; }
		double OverlayLeft { get; }
		double OverlayTop { get; }
		double WebCamWidth { get; }
		double WebCamHeight { get; }

	}
}
