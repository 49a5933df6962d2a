/*
 * Fills a toast body with a header, message, icon and up to two buttons. The header and buttons
 * start hidden in the markup and appear when their text is set; the first button raises the base
 * class's OK event and the second its cancel event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ObsaDex.Jing.UI {
	public partial class SimpleWarningToastContent : ToastDialogContentBase {
		public SimpleWarningToastContent( ) {
			InitializeComponent();
		}

		public string MessageHeader {
			set {
				_messageHeader.Inlines.Clear();
				_messageHeader.Inlines.Add(value);
				_messageHeader.Visibility = Visibility.Visible;
			}
		}

		public string MessageText {
			set {
				_messageText.Inlines.Clear();
				_messageText.Inlines.Add(value);
			}
		}

		public Brush IconBrushResourceName {
			set {
				_messageIcon.Fill = value;
			}
		}

		public string FirstButtonText {
			set {
				// A null or empty label hides the first button, leaving a single-button toast.
				if( !String.IsNullOrEmpty(value) ) {
					_firstButton.Content = value;
					_firstButton.Visibility = Visibility.Visible;
				} else {
					_firstButton.Content = "";
					_firstButton.Visibility = Visibility.Hidden;				
				}
			}
		}

		public string SecondButtonText {
			set {
				_secondButton.Content = value;
				_secondButton.Visibility = Visibility.Visible;
			}
		}

		private void OnFirstButtonClicked( object sender, RoutedEventArgs e ) {
			OnFireOKEvent();
		}

		private void OnSecondButtonClicked( object sender, RoutedEventArgs e ) {
			OnFireCancelEvent();
		}
	}
}
