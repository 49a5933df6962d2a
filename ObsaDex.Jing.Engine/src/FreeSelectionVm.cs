/*
 * Backs the selection window's bindings in the Free version, where the webcam members are virtual
 * and return collapsed, disabled, empty, null or zero values, so the webcam button stays hidden
 * and the overlay has no size. The state that can change is the cursor, the selected rectangle,
 * the screen image and two screen offsets. Setting the cursor, the rectangle or the screen image
 * raises PropertyChanged so bound views refresh; the offsets change silently. The overlay position
 * is computed from the selected rectangle and the webcam size on every read rather than stored.
 * Protected helpers let a derived class raise the class's events, and every event starts with an
 * empty handler, so raising one needs no null check.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.IO;

namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// This is the View Model for the Selection window. The Free version has no webcam: its button stays
	/// collapsed and the selection is never held back by a webcam picture.
	/// </summary>
	public class FreeSelectionVm : System.ComponentModel.INotifyPropertyChanged, ISelectionVm
	{
		public event EventHandler UpdateToolTip = delegate {};
		public event TransitionDelegate TransitionToWebCam = delegate { };
		public event TransitionDelegate TransitionToScreen = delegate { };
		public event EventHandler<ErrorEventArgs> ErrorCaught = delegate { };

		/// <summary>
		/// Starts with no cursor shown until the window assigns one; each later assignment notifies
		/// the binding.
		/// </summary>
		private System.Windows.Input.Cursor _cursor = System.Windows.Input.Cursors.None;
		private Rect _selectedArea;
		private double _screenOffsetLeft;
		private double _screenOffsetTop;
		private ImageSource _screenImageSource;

		#region Public API

		public FreeSelectionVm()
		{
		}

		public void neverUsed() { }

		/// <summary>
		/// Null here, as the Free version hosts no webcam control; a derived class may override it
		/// to supply one.
		/// </summary>
		public virtual System.Windows.UIElement WebCamWin32WPFElement { get { return null; } }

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

		/// <summary>
		/// This method and the three reset methods below do nothing here; they are virtual so a
		/// derived class with a webcam can act on them.
		/// </summary>
		public virtual void AdjustWebCamButtonVisibility()
		{
		}

		public virtual void ResetOnWebCamError()
		{
		}

		public virtual void Reset()
		{
		}

		public virtual void ResetWithoutStoppingWebcam()
		{
		}

		/// <summary>
		/// Nothing on the screen holds the selection back, so the drag goes where the mouse is.
		/// </summary>
		public Point CheckSelectionPointsForWebCam(Rect selection, Point mousePoint, SelectionModifyDirection initialDirection, double aspectRatio)
		{
			return mousePoint;
		}

		public virtual string WebCamButtonTip
		{
		  get
			{
				return "";
			}
		}

		public virtual Visibility WebCamButtonVisibility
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
				return Visibility.Collapsed;
			}
		}

		public virtual string WebCamFirstMessage
		{
		  get
			{
				return "";
			}
		}

		public virtual bool WebCamButtonEnabled
		{
		  get
			{
				return false;
			}
		}

		/// <summary>
		/// The window's size label reads it back.
		/// </summary>
		public Rect SelectedArea
		{
			get
			{
				return _selectedArea;
			}
			set
			{
				_selectedArea = value;
				OnPropertyChanged("SelectedArea");
				// Both overlay coordinates are computed from this rectangle, so their change is
				// announced together with it.
				OnPropertyChanged("OverlayLeft");
				OnPropertyChanged("OverlayTop");
			}
		}

		public double SelectionWidth
		{
		  get 
			{
				return _selectedArea.Width;
			}
		}
        public double SelectionHeight
		{
		  get 
			{
				return _selectedArea.Height;
			}
		}

		/// <summary>
		/// Stored without change notification, unlike SelectedArea.
		/// </summary>
		public double ScreenOffsetLeft
		{
		  get
			{
				return _screenOffsetLeft;
			}
			set
			{
				_screenOffsetLeft = value;
			}
		}

		public double ScreenOffsetTop
		{
		  get
			{
				return _screenOffsetTop;
			}
			set
			{
				_screenOffsetTop = value;
			}
		}

		public virtual bool IsWebCamShowing
		{
		  get
			{
				return false;
			}
		}


        #endregion

        #region Commands and binding helpers

        public virtual ICommand WebCamClickedCommand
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
				return _screenImageSource;
			}
			set
			{
				_screenImageSource = value;
				OnPropertyChanged("ScreenImageSource");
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
				// IsWebCamShowing is false here, so the overlay stays Collapsed unless a derived
				// class overrides it.
				return IsWebCamShowing ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		/// <summary>
		/// The webcam picture sits in the selection's lower right corner.
		/// </summary>
		public double OverlayLeft
		{
		  get
			{
				// With WebCamWidth 0 this is the rectangle's right edge: a selection at X 100 with
				// width 300 gives 400.
				return _selectedArea.Right - WebCamWidth;
			}
		}

        public double OverlayTop
		{
		  get
			{
				return _selectedArea.Bottom - WebCamHeight;
			}
		}

		public virtual double WebCamWidth { get { return 0; } }
        public virtual double WebCamHeight { get { return 0; } }

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged = delegate { };

		#endregion

		#region Implementation details

		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

		protected void OnUpdateToolTip()
		{
			UpdateToolTip(this, EventArgs.Empty);
		}

		/// <summary>
		/// Raises exactly one of the two transition events: true goes to the webcam, false to the
		/// screen.
		/// </summary>
		protected void OnTransition(bool toWebCam)
		{
			if (toWebCam)
				TransitionToWebCam();
			else
				TransitionToScreen();
		}

		protected void OnErrorCaught(ErrorEventArgs e)
		{
			ErrorCaught(this, e);
		}

		#endregion
	}
}
