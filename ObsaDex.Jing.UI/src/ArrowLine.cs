/*
 * Draws an arrow whose outline is rebuilt from four endpoint coordinates each time WPF asks for
 * DefiningGeometry, as one closed path that runs from a round tail along a tapered shaft to a
 * barbed head and back. Changing any coordinate invalidates measure, so Translate and the resize
 * adorner reshape the arrow just by setting X1, Y1, X2 and Y2. OnSelected creates the adorner once
 * and then only toggles its visibility. OperationStarted and OperationEnded are called as a pair
 * around an edit: the first removes the shadow, the second restores it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Media.Effects;
using System.Windows.Shapes;

namespace ObsaDex.Jing.UI
{
	/// <summary>
	/// This works pretty much like the MS Line class. 
	/// </summary>
	public class ArrowLine : Shape, IDrawObject
	{
		/// <summary>
		/// Stays null until the first selection and is reused afterwards; OnDeselected relies on
		/// the null check.
		/// </summary>
		private LineResizingAdorner _resizeAdorner;

		#region properties
		/// <summary>
		/// Each coordinate defaults to 0 and triggers a new measure when changed, which makes WPF
		/// read DefiningGeometry again.
		/// </summary>
		public static readonly DependencyProperty X1Property =
			DependencyProperty.Register("X1", typeof(double), typeof(ArrowLine),
			new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsMeasure));

		public static readonly DependencyProperty Y1Property =
			DependencyProperty.Register("Y1", typeof(double), typeof(ArrowLine),
			new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsMeasure));
		public static readonly DependencyProperty X2Property =
			DependencyProperty.Register("X2", typeof(double), typeof(ArrowLine),
			new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsMeasure));
		public static readonly DependencyProperty Y2Property =
			DependencyProperty.Register("Y2", typeof(double), typeof(ArrowLine),
			new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsMeasure));
		public double X1
		{
			get
			{
				return (double)GetValue(X1Property);
			}
			set
			{
				SetValue(X1Property, value);
			}
		}
		public double Y1
		{
			get
			{
				return (double)GetValue(Y1Property);
			}
			set
			{
				SetValue(Y1Property, value);
			}
		}
		public double X2
		{
			get
			{
				return (double)GetValue(X2Property);
			}
			set
			{
				SetValue(X2Property, value);
			}
		}
		public double Y2
		{
			get
			{
				return (double)GetValue(Y2Property);
			}
			set
			{
				SetValue(Y2Property, value);
			}
		}
		#endregion properties

		#region rendering
		/// <summary>
		/// Worked example for an arrow from (0,0) to (100,0): dx=1, dy=0, so the tail arc starts at
		/// (-4.5,0), the shaft meets the head at (86.5,3), the barbs sit at (82,12) and (82,-12),
		/// and the tip is (100,0).
		/// </summary>
		protected override Geometry DefiningGeometry
		{
			get
			{
				PathGeometry geometry = new PathGeometry();
				PathFigure figure = new PathFigure();
				figure.IsClosed = true;

				//anchor point
				Point arrowStart = new Point(X1, Y1);
				//end of the arrow
				Point arrowEnd = new Point(X2, Y2);

				//do some math, which hopefully does not involve basic trigonometry...
				double dx = arrowEnd.X - arrowStart.X;
				// When both points coincide, length is 0, so the division is skipped and dx and dy
				// stay 0; every derived point then collapses onto the endpoints.
				double dy = arrowEnd.Y - arrowStart.Y;
				double length = Math.Sqrt(dx * dx + dy * dy);
				if (length > 0)
				{
					dy /= length;
					dx /= length;
				}
				//line width 
				double lineWidth = 0.75;
				// Every size is scaled by lineWidth: the tail radius is 6*0.75=4.5, the shaft
				// half-width at the head is 3, the head length is 13.5, and the barbs lie 18 back
				// and 12 to the side.
				double width = 6;
				double widthEnd = 4;
				double headLen = 18;
				double headWidth = 24;
				double  inset = 16;

				//points to form the semi circle at start of the arrow
				// the back of the bend, behind the anchor point
				Point bendAStart = new Point(arrowStart.X - width * lineWidth * dx,
											 arrowStart.Y - width * lineWidth * dy);
				// one side of the bend
				Point bendAEnd = new Point(arrowStart.X - width * lineWidth * dy,
										   arrowStart.Y + width * lineWidth * dx);

				//starting point of the arrow head
				Point headStart = new Point(arrowEnd.X - headLen * lineWidth * dx - widthEnd * lineWidth * dy,
											arrowEnd.Y - headLen * lineWidth * dy + widthEnd * lineWidth * dx);
					
				//create path for the arrow
				//outer curve from beginning of the arrowhead.
				if (length > lineWidth * headLen) // only do this if there is a reasonable gap between start and finish
				{
					// need to pull these points in for nice tapered ends
					Point headLeft = new Point(bendAEnd.X + 20 * lineWidth * dx, bendAEnd.Y + 20 * lineWidth * dy);
					// These Bezier control points sit 15 units (20*0.75) along the shaft from each
					// end, which gives the shaft its taper from the wide tail to the narrower
					// head.
					Point headBack = new Point(headStart.X - 20 * lineWidth * dx, headStart.Y - 20 * lineWidth * dy);
					//and setup path for arrow proper
					figure.StartPoint = bendAStart;
					// The tail is drawn only when length exceeds 13.5; otherwise the figure starts
					// at headStart and only the head is drawn.
					ArcSegment arcS = new ArcSegment(bendAEnd, new Size(width * lineWidth, width * lineWidth), 0, false, SweepDirection.Counterclockwise, true);
					figure.Segments.Add(arcS);
					//curve into line to the arrow head
					BezierSegment bezierS = new BezierSegment(headLeft, headBack, headStart, true);
					figure.Segments.Add(bezierS);
				}
				else
					figure.StartPoint = headStart;
				//the point of the main cap
				Point headLow = new Point(arrowEnd.X - headWidth * lineWidth * dx - inset * lineWidth * dy,
											arrowEnd.Y - headWidth * lineWidth * dy + inset * lineWidth * dx);
					
				//create ends of the arrowhead
				// points to control the curves at the end of the cap
				Point curveLeft = new Point(arrowEnd.X - 0.5 * lineWidth * dx - lineWidth * dy,
											arrowEnd.Y - 0.5 * lineWidth * dy + lineWidth * dx);
				// These points sit 0.375 behind the tip and 0.75 to either side of it, at
				// (99.625,0.75) and (99.625,-0.75) in the example, so the point has a small base.
				Point curveRight = new Point(arrowEnd.X - 0.5 * lineWidth * dx + lineWidth * dy,
											 arrowEnd.Y - 0.5 * lineWidth * dy - lineWidth * dx);

				// Both control points are at headLow, so the curve swings out to the barb before
				// it returns to the tip.
				BezierSegment bez1 = new BezierSegment(headLow, headLow, curveLeft, true);
				figure.Segments.Add(bez1);

				//create the cap:
				// two lines which meet at the end of the arrow
				LineSegment s2 = new LineSegment(arrowEnd, true);
				// Two straight lines meet exactly at (X2,Y2), which forms the sharp tip.
				figure.Segments.Add(s2);
				LineSegment s3 = new LineSegment(curveRight, true);
				figure.Segments.Add(s3);
				//but these will pull in again to the point on the arrow head
				Point headLowright = new Point(arrowEnd.X - headWidth * lineWidth * dx + inset * lineWidth * dy,
												arrowEnd.Y - headWidth * lineWidth * dy - inset * lineWidth * dx);

				Point headRight = new Point(arrowEnd.X - headLen * lineWidth * dx + widthEnd * lineWidth * dy,
											arrowEnd.Y - headLen * lineWidth * dy - widthEnd * lineWidth * dx);
				// This mirrors the first barb on the other side and ends where the shaft leaves
				// the head, at (86.5,-3) in the example.
				BezierSegment bez2 = new BezierSegment(headLowright, headLowright, headRight, true);
				figure.Segments.Add(bez2);

				//now setup return path, near side of the arrowhead
				if (length > lineWidth * headLen)  //but only if there is a reasonable gap
				{
					// returnBendS is the opposite side of the tail circle, at (0,-4.5) in the
					// example, and the curve toward it mirrors the outgoing side.
					Point returnBendS = new Point(arrowStart.X + width * lineWidth * dy,
											  arrowStart.Y - width * lineWidth * dx);
					Point returnHeadTo = new Point(headRight.X - 20 * lineWidth * dx, headRight.Y - 20 * lineWidth * dy);
					Point returnHeadFrom = new Point(returnBendS.X + 20 * lineWidth * dx, returnBendS.Y + 20 * lineWidth * dy);
					BezierSegment retBez = new BezierSegment(returnHeadTo, returnHeadFrom, returnBendS, true);
					figure.Segments.Add(retBez);

					//and the return half circle
					ArcSegment bend2 = new ArcSegment(bendAStart, new Size(width * lineWidth, width * lineWidth), 0, false, SweepDirection.Counterclockwise, true);
					figure.Segments.Add(bend2);

					LineSegment closeIt = new LineSegment(bendAStart, true);
					figure.Segments.Add(closeIt);
				}
				else
				{
					//otherwise just close the figure
					LineSegment closeIt = new LineSegment(headStart, true);
					// For a short arrow the outline returns to headStart, so the figure is just
					// the head.
					figure.Segments.Add(closeIt);
				}

				geometry.Figures.Add(figure);
				return (geometry);
			}
		}
		#endregion rendering

		/// <summary>
		/// The shadow is removed while the shape is being edited; OperationEnded adds it back.
		/// </summary>
		public void OperationStarted()
		{
			Effect = null;
		}

		/// <summary>
		/// This returns true only when the endpoints differ by more than 3 in X or in Y. For
		/// example, (0,0) to (2,2) returns false and gets no shadow.
		/// </summary>
		public bool OperationEnded()
		{
			bool res = false;
			// only if we moved a bit
			if (Math.Abs(X1 - X2) > 3 || Math.Abs(Y1 - Y2) > 3)
			{
				// Add the bitmap effect.
				DropShadowEffect shadow = new DropShadowEffect();
				shadow.ShadowDepth = 3;
				Effect = shadow;
				res = true;
			}
			return res;
		}


		public void OnSelected()
		{
			// Add the Resize adorner.
			if (_resizeAdorner == null)
			{
				// The adorner layer is looked up through the parent visual, so the shape must
				// already be placed in a tree that has an adorner layer.
				_resizeAdorner = new LineResizingAdorner(this);
				AdornerLayer layer = AdornerLayer.GetAdornerLayer(VisualTreeHelper.GetParent(this) as Visual);
				layer.Add(_resizeAdorner);
			}
			_resizeAdorner.Visibility = Visibility.Visible;
		}

		public void OnDeselected()
		{
			// Hide the Resize adorner.
			if (_resizeAdorner != null)
			{
				// The adorner is hidden rather than removed, so the next selection reuses it.
				_resizeAdorner.Visibility = Visibility.Hidden;
			}
		}

		/// <summary>
		/// Shifting both endpoints by the same offset moves the arrow without changing its length
		/// or direction.
		/// </summary>
		public void Translate(Point offset)
		{
			X1 += offset.X;
			X2 += offset.X;
			Y1 += offset.Y;
			Y2 += offset.Y;
		}

		public void HideObject()
		{
			// The adorner lives on its own layer, so it has to be hidden separately, or its
			// handles would stay on screen.
			OnDeselected();
			Visibility = Visibility.Hidden;
		}

		public void ShowObject()
		{
			Visibility = Visibility.Visible;
		}

		/// <summary>
		/// Change the color of this object
		/// Fill and outline both get a solid brush of the color
		/// </summary>
		/// <param name="color"></param>
		public void ChangeColor(Color color)
		{
			SolidColorBrush brush = new SolidColorBrush(color);
			this.Fill = brush;
			this.Stroke = brush;
		}

		public Color PaintColor
		{
			get
			{
				// This depends on Fill being a SolidColorBrush, as ChangeColor sets it; with any
				// other fill, or none, the cast gives null and reading Color throws.
				return (Fill as SolidColorBrush).Color;
			}
		}
	}
}
