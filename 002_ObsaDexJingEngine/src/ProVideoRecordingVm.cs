/*
 * View model for a recording view that pairs a selected screen area with a webcam image. It
 * reaches WPF bindings through INotifyPropertyChanged and the recorder through IVideoRecordingVm.
 * Every getter returns a fixed value: Visible, 0.0, true, null or an empty string. Every setter
 * drops its input, and the constructor and Kill have empty bodies, so the backing fields below
 * keep their defaults. The one call chain is OnWebCamClicked passing a name to OnPropertyChanged,
 * whose body is empty, so PropertyChanged is never raised from here.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ObsaDex.Jing.Engine;
using ObsaDex.Hyde;
using System.Windows.Automation;

namespace ObsaDex.Jing.Engine
{
	public class ProVideoRecordingVm : INotifyPropertyChanged, IVideoRecordingVm
	{
		/// <summary>
		/// The three arguments are not stored, so _webCamImpl and the two image source fields stay
		/// null.
		/// </summary>
		public ProVideoRecordingVm(WebCamImpl webCam, Rect selectedArea, ImageSource screenImageSource)
		{
		}

		#region IVideoRecordingVm properties

		public UIElement WebCamWin32WPFElement
		{
			get { return null; }
		}

		public void Kill()
		{
		}


		public event TransitionDelegate TransitionToWebCam;

		public event TransitionDelegate TransitionToScreen;

		public event ThreadStart ShowInitializingMessage;

		public event EventHandler<ErrorEventArgs> ErrorCaught;


		public Visibility WebCamVisibility
		{
			get { return Visibility.Visible; }
		}

		public Visibility WebCamButtonVisibility
		{
			get { return Visibility.Visible; }
			private set {}
		}

		public Visibility InitializingWebCamMessageVisibility { get { return Visibility.Visible; } protected set {} }

		public string WebCamButtonTip
		{
			get { return string.Empty; }
		}

		public double WebCamHeight
		{
			get { return 0.0; }
		}

		public double WebCamWidth
		{
			get { return 0.0; }
		}

		private void SetPropertiesThat_DONT_Change(Rect selectedArea)
		{
		}


		public double SelectionHeight { get { return 0.0; } private set {} }

		public double SelectionWidth { get { return 0.0; } private set {} }

		public double ScreenOffsetLeft { get { return 0.0; } private set {} }

		public double ScreenOffsetTop { get { return 0.0; } private set {} }


		public ImageSource WebCamImageSource
		{
			get { return null; }	set {}
		}

		public ImageSource ScreenImageSource
		{
			get { return null; }	set {}
		}

		public bool IsWebCamShowing
		{
			get { return true; }
		}

		public ICommand WebCamClickedCommand
		{
			get { return null;}
		}

		/// <summary>
		/// The name passed is not a property of this class, so it acts as a message that a
		/// PropertyChanged handler can tell apart from ordinary property updates.
		/// </summary>
		private void OnWebCamClicked()
		{
			// Do NOT start the webcam just because we got focus.
			// Instead, relay it to the parent, who will start the webcam during normal flow control.
			OnPropertyChanged("SetKeyboardFocusAfterClick");		}

		protected virtual void StartWebCamAndTransitionOnUIThread()
		{
		}

		protected void StartWebCamAndTransition()
		{
		}
			

		#endregion


		private void TellViewToUpdateBindings()
		{
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(string propertyName)
		{
		}

		#region Member variables

		private WebCamImpl _webCamImpl;
		private Visibility _initializingWebCamMessageVisibility;
		private ImageSource _webCamImageSource;
		private ImageSource _screenImageSource;
		private RelayCommand _webCamClickedCommand;
		#endregion


		private Visibility _webCamButtonVisibility;
		private double _selectionHeight;
		private double _selectionWidth;
		private double _screenOffsetLeft;
		private double _screenOffsetTop;


		/// <summary>
		/// The object parameter matches the Action&lt;object&gt; signature that RelayCommand takes,
		/// so this overload can be wrapped as a command without a lambda.
		/// </summary>
		private void StartWebCamAndTransition(object unusedParam)
		{
		}
	}
}
