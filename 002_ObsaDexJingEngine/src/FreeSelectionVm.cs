using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.IO;

namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// This is the View Model for the Selection window.
	/// </summary>
	public class FreeSelectionVm : System.ComponentModel.INotifyPropertyChanged, ISelectionVm
	{
		public event EventHandler UpdateToolTip = delegate {};
		public event TransitionDelegate TransitionToWebCam = delegate { };
		public event TransitionDelegate TransitionToScreen = delegate { };
		public event EventHandler<ErrorEventArgs> ErrorCaught = delegate { };

		private System.Windows.Input.Cursor _cursor;
		private double _selectionWidth;
		private double _selectionHeight;

		#region Public API

		public FreeSelectionVm()
		{
		}

		public void neverUsed() { }

		public System.Windows.UIElement WebCamWin32WPFElement { get { return null; } }

		public System.Windows.Input.Cursor SelectionWindowCursor
		{
		  get
			{
				return _cursor;
			}
			set
			{
				_cursor = value;
				OnPropertyChanged("SelectionWindowCursor");
			}
		}

		public void AdjustWebCamButtonVisibility()
		{
		}

		public void ResetOnWebCamError()
		{
		}

		public void Reset()
		{
		}

		public void ResetWithoutStoppingWebcam()
		{
		}

		public Point CheckSelectionPointsForWebCam(Rect selection, Point mousePoint, SelectionModifyDirection initialDirection, double aspectRatio)
		{
			// No webcam picture to keep clear of: the drag goes where the mouse is.
			return mousePoint;
		}

		public string WebCamButtonTip
		{
		  get
			{
				return "";
			}
		}

		public Visibility WebCamButtonVisibility
		{
		  get
			{
				return Visibility.Collapsed;
			}
		}

		public Visibility InitializingWebCamMessageVisibility
		{
		  get
			{
				return Visibility.Visible;
			}
		}

		public string WebCamFirstMessage
		{
		  get
			{
				return "";
			}
		}

		public bool WebCamButtonEnabled
		{
		  get
			{
				return true;
			}
		}

		/// <summary>
		/// Its size, in whole pixels, is what the selection window shows beside the mouse.
		/// </summary>
		public Rect SelectedArea
		{
			set
			{
				_selectionWidth = Math.Round(value.Width);
				_selectionHeight = Math.Round(value.Height);
				OnPropertyChanged("SelectionWidth");
				OnPropertyChanged("SelectionHeight");
			}
		}

		public double SelectionWidth
		{
		  get 
			{
				return _selectionWidth;
			}
		}
        public double SelectionHeight
		{
		  get 
			{
				return _selectionHeight;
			}
		}

		public double ScreenOffsetLeft
		{
		  get
			{
				return 0;
			}
			set
			{
			}
		}

		public double ScreenOffsetTop
		{
		  get
			{
				return 0;
			}
			set
			{
			}
		}

		public bool IsWebCamShowing
		{
		  get
			{
				return false;
			}
		}


        #endregion

        #region Commands and binding helpers

        public ICommand WebCamClickedCommand
		{
			get
			{
				return null;
			}
        }

		#endregion

		#region INotifyPropertyChanged Members

		public ImageSource ScreenImageSource
		{
		  get
			{
				return null;
			}
			set
			{
			}
		}

		public ImageSource WebCamImageSource
		{
		  get
			{
				return null;
			}
		}

		public Visibility OverlayVisibility
		{
		  get
			{
				return Visibility.Collapsed;
			}
		}

		public double OverlayLeft
		{
		  get
			{
				return 0;
			}
		}

        public double OverlayTop
		{
		  get
			{
				return 0;
			}
		}

		public double WebCamWidth { get { return 0; } }
        public double WebCamHeight { get { return 0; } }

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged = delegate { };

		#endregion

		#region Implementation details

		private void OnPropertyChanged(string propertyName)
		{
			PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

		#endregion
	}
}
