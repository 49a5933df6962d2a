/*
 * Draws twelve ray shapes around the launcher's center, one every 30 degrees, and lengthens the
 * ones that face the edge the launcher would dock to. On Loaded, DrawSunRays builds each ray as a
 * DrawingVisual with a scale-then-rotate transform and records its angle and attracted edge as
 * read-only attached properties. AdjustRays asks DockManager for the zone with the most overlap
 * and turns that overlap into a magnitude. AdjustRay converts the magnitude into a RayLength for
 * each ray. Setting RayLength runs OnRayLengthChanged, which clamps the value and sets the ray's
 * ScaleY, so rays resize only after they become children of this element.
 */
using System;
using System.Windows;
using System.Windows.Media;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	/// <summary>
	/// A collection of sun ray graphics that reside at the
	/// 12 major positions on a clock face - North, East, South, and West.
	/// There are three rays in each of the four cardinal directions.
	/// The middle ray of a direction is longer than those beside it.
	/// </summary>
	public class SunRays : FrameworkElement
	{
		/// <summary>
		/// The lower bound for ray length, and also the length each ray is shown with when it is
		/// drawn, so it must be set before Loaded.
		/// </summary>
		private double _minRayLength;
		
		#region Attached Properties
		/// <summary>
		/// Gets the width/height of a sun ray given the ray is contained in this panel.
		/// </summary>
		/// <param name="sunray">The sun ray whos width/height is to be retrieved.</param>
		/// <returns>The width/height of the ray.</returns>
		public static double GetRayLength(DrawingVisual sunray)
		{
			return (double)sunray.GetValue(RayLengthProperty);
		}

		/// <summary>
		/// Sets the width/height of a sun ray given the ray is contained in this panel.
		/// The value is clamped between MinRayLength and MaxRayLength
		/// which is half the height of the SunRay panel.
		/// </summary>
		/// <param name="sunray">The sun ray whos width/height is to be set.</param>
		public static void SetRayLength(DrawingVisual sunray, double length)
		{
			// Stores the raw value. The clamp between MinRayLength and MaxRayLength is applied
			// only when OnRayLengthChanged turns the value into a scale, so GetRayLength can
			// return a value outside that range.
			sunray.SetValue(RayLengthProperty, length);
		}

		/// <summary>
		/// Gets the angle of a sun ray given the ray is contained in this panel.
		/// </summary>
		/// <param name="sunray">The sun ray whos angle is to be retrieved.</param>
		/// <returns>The angle of the ray relative to 12 o'clock being 0 degrees.</returns>
		internal static double GetAngle(DrawingVisual sunray)
		{
			return (double)sunray.GetValue(AngleProperty);
		}

		/// <summary>
		/// Sets the angle of a sun ray given the the ray is contained in this panel.
		/// </summary>
		/// <param name="sunray">The sun ray given to have its angle set.</param>
		/// <param name="angle">The angle relative to 12 o'clock being 0 degrees.</param>
		private static void SetAngle(DrawingVisual sunray, double angle)
		{
			// Angle is a read-only attached property, so it can be written only through
			// AnglePropertyKey.
			sunray.SetValue(AnglePropertyKey, angle);
		}

		/// <summary>
		/// Gets the edge that the given sunray is pointing towards.
		/// </summary>
		/// <param name="sunray">The sun ray whos attracted edge is to be retrieved.</param>
		/// <returns>The docking edge that this sun ray is pointing towards.</returns>
		internal static DockSite GetAttractedEdge(DrawingVisual sunray)
		{
			return (DockSite)sunray.GetValue(AttractedEdgeProperty);	// ok to do this here and not use DependencyPropertyKey because it is read only.
		}
		private static void SetAttractedEdge(DrawingVisual sunray, DockSite edge)
		{
			sunray.SetValue(AttractedEdgePropertyKey, edge);
		}
		#endregion
		
		#region Dependency Properties
		/// <summary>
		/// Gets/sets the total background fill for the sun rays.
		/// </summary>
		/// <remarks>This is bound to the launcher's LauncherBackground property.</remarks>
		internal Brush Background
		{
			get { return _background; }
			set { _background = value; }
		}
		/// <summary>
		/// Gets/sets the minimum height of all rays in the panel.
		/// </summary>
		/// <remarks>This is bound to the launcher's background panel's SunRayMinLength property.</remarks>
		internal double MinRayLength
		{
			get { return _minRayLength; }
			set { _minRayLength = value; }
		}

		/// <summary>
		/// Gets the maximum length that any ray can have.
		/// </summary>
		internal double MaxRayLength
		{
			// Half the element's Height, which is the distance from the center to the top edge;
			// ray lengths are therefore measured against the Height set on this element.
			get { return Height / 2; }
		}

		/// <summary>
		/// Read only attached property that defines the edge of the 
		/// launcher/screen that this ray is "pointing" too
		/// </summary>
		private static readonly DependencyPropertyKey AttractedEdgePropertyKey = DependencyProperty.RegisterAttachedReadOnly("AttractedEdge", typeof(DockSite), typeof(SunRays), new PropertyMetadata());
		private static readonly DependencyProperty AttractedEdgeProperty = AttractedEdgePropertyKey.DependencyProperty;
		
		/// <summary>
		/// AffectsRender causes a redraw, and OnRayLengthChanged turns each new length into the
		/// ray's vertical scale.
		/// </summary>
		private static readonly DependencyProperty RayLengthProperty = DependencyProperty.RegisterAttached("RayLength", typeof(double), typeof(SunRays),
															 new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender, OnRayLengthChanged));

		internal static readonly DependencyPropertyKey AnglePropertyKey = DependencyProperty.RegisterAttachedReadOnly("Angle", typeof(double), typeof(SunRays), new PropertyMetadata());
		internal static readonly DependencyProperty AngleProperty = AnglePropertyKey.DependencyProperty;
		#endregion

		/// <summary>
		/// DrawSunRays reads this brush once, at load. The Background setter only stores the value,
		/// so a later change does not repaint existing rays.
		/// </summary>
		private Brush _background = Brushes.Orange;

		/// <summary>
		/// Default Constructor.  Just runs stuff after the primitives are ready.
		/// </summary>
		public SunRays()
			: base()
		{
			// Owning the rays through a VisualCollection makes each DrawingVisual a visual child
			// of this element, which gives it the Parent that OnRayLengthChanged looks up.
			_sunrays = new VisualCollection(this);
			// Drawing waits for Loaded because DrawSunRays uses Width, Height and MinRayLength,
			// and these must be set by then.
			this.Loaded += new RoutedEventHandler(OnLoaded);
		}
		
		/// <summary>
		/// Derived classes can use this to get one of its
		/// children in the drawing visual tree, since it's private.
		/// </summary>
		public VisualCollection Rays
		{
			get
			{
				return _sunrays;
			}
		}
		private VisualCollection _sunrays;
		
		/// <summary>
		/// Puts the rays in the visual tree.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void OnLoaded(object sender, RoutedEventArgs e)
		{
			DrawingVisual[] sunRays = this.DrawSunRays();
			// The rays become children here. Before this point a RayLength change on them does
			// nothing, because they have no SunRays parent.
			foreach (DrawingVisual ray in sunRays) _sunrays.Add(ray);
		}

		private static void OnRayLengthChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
		{
			DrawingVisual ray = o as DrawingVisual;
			if (ray != null)
			{
				SunRays rays = ray.Parent as SunRays;
				if (rays != null)
				{
					// Clamps to the range from MinRayLength to MaxRayLength, then scales relative
					// to the maximum. Example: Height 100 gives a maximum of 50. With a minimum of
					// 10, a length of 30 sets ScaleY to 0.6, 80 is cut to 50 for 1.0, and 5 is
					// raised to 10 for 0.2.
					double newHeight = (double)args.NewValue;
					if (newHeight > rays.MaxRayLength) newHeight = rays.MaxRayLength;
					if (newHeight < rays.MinRayLength) newHeight = rays.MinRayLength;
					
					TransformGroup tg = ray.Transform as TransformGroup;
					// Children[0] is the ScaleTransform because DrawSunRays adds it before the
					// rotation; reordering that group would break this cast.
					ScaleTransform st = tg.Children[0] as ScaleTransform;
					st.ScaleY = newHeight / rays.MaxRayLength;
				}
			}
		}

		/// <summary>
		/// Draws the sun rays around the center of the panel.
		/// </summary>
		private DrawingVisual[] DrawSunRays()
		{
			Point center = new Point(this.Width / 2, this.Height / 2);
			// Each ray is built pointing straight up, with its base centered on the center point
			// and its tip MaxRayLength above it; the initial scale shows it at MinRayLength.
			Point outer = new Point(this.Width / 2, this.Height / 2 - MaxRayLength);
			// Half the width of a ray's base: a 70-wide element gives 10, so each base is 20 wide.
			double nudge = this.Width / 7;
			var rays = new System.Collections.Generic.List<DrawingVisual>();
			for (int i = 0; i < 12; i++)
			{
				DrawingVisual dv = new DrawingVisual();
				using (DrawingContext dc = dv.RenderOpen())
				{
					// define the sunray path...

					System.Collections.Generic.List<PathFigure> figures = new System.Collections.Generic.List<PathFigure>();
					figures.Add(new PathFigure());
					figures[0].StartPoint = new Point(center.X - nudge, center.Y);

					QuadraticBezierSegment left = new QuadraticBezierSegment();
					// Both curves share one control point halfway between the center and the tip,
					// which gives a pointed spike.
					Point control = new Point(0.5 * (center.X + outer.X), 0.5 * (center.Y + outer.Y));
					left.Point1 = control;
					left.Point2 = outer;
					QuadraticBezierSegment right = new QuadraticBezierSegment();
					right.Point1 = control;
					right.Point2 = new Point(center.X + nudge, center.Y);

					figures[0].Segments.Add(left);
					figures[0].Segments.Add(right);

					// deterimine the launcher edge that this ray should help direct...

					if (i == 11 || i < 2)
					{
						// With 30-degree steps, rays 11, 0 and 1 (330, 0 and 30 degrees) face Top.
						// Rays 2 to 4 (60 to 120) face Right, 5 to 7 (150 to 210) face Bottom, and
						// 8 to 10 (240 to 300) face Left.
						SetAttractedEdge(dv, DockSite.Top);
					}
					else if (i >= 2 && i <= 4)
					{
						SetAttractedEdge(dv, DockSite.Right);
					}
					else if (i >= 5 && i <= 7)
					{
						SetAttractedEdge(dv, DockSite.Bottom);
					}
					else if (i >= 8 && i <= 10)
					{
						SetAttractedEdge(dv, DockSite.Left);
					}

					// transform the visual...

					TransformGroup tg = new TransformGroup();
					// The scale comes first and is centered on the element's center, so ScaleY
					// stretches the upright ray along its own length before the rotation turns it.
					ScaleTransform st = new ScaleTransform(1.0, MinRayLength / MaxRayLength, this.Width / 2, this.Height / 2);
					tg.Children.Add(st);
					// Ray i is turned i times 30 degrees clockwise about the center, so ray 3 at
					// 90 points right and ray 6 at 180 points down. The exact angle is stored for
					// AdjustRay's equality tests.
					RotateTransform rt = new RotateTransform((double)(i * 30), this.Width / 2, this.Height / 2);
					SetAngle(dv, rt.Angle);
					tg.Children.Add(rt);

					// finally fill-in the visual...

					PathGeometry path = new PathGeometry(figures);
					dv.Transform = tg;
					// The ray is filled with Background and has no outline; the geometry is drawn
					// upright, and the visual's Transform moves it into place.
					dc.DrawGeometry(this.Background, null, path);
				}

				rays.Add(dv);
			}

			return rays.ToArray();
		}

		protected override int VisualChildrenCount
		{
			// These two overrides are how WPF layout and rendering find the rays held in the
			// private collection.
			get { return _sunrays.Count; }
		}

		protected override Visual GetVisualChild(int index)
		{
			if (index < 0 || index > _sunrays.Count)
			{
				throw new IndexOutOfRangeException("index");
			}

			return _sunrays[index];
		}

		internal void AdjustRays(Rect launcherPosition)
		{
			DragZone mostIntersectingDragZone = null; 
			try
			{
				// A failed lookup of this kind leaves the rays as they were, and so does a null
				// result.
				mostIntersectingDragZone = DockManager.GetMostIntersectingDragZone(launcherPosition);
			}
			catch (OutOfDesktopBoundsException )
			{
				// Launcher must be completly outside the Desktop knowledge of this application
				// So simply ignore this exception and continue
			}

			if (mostIntersectingDragZone != null)
			{
				//Since the drag zones have size and the way we define the sun ray visuals, we can't calculate the magnitude of a ray's length
				// relative to the dock zone its intersecting with so simply do that here in this loop and give that number to the AdjustRay method
				Rect dock = new Rect(mostIntersectingDragZone.Left, mostIntersectingDragZone.Top, mostIntersectingDragZone.Width, mostIntersectingDragZone.Height);

				foreach (DrawingVisual ray in _sunrays)
				{
					Rect rayRect = dock;
					rayRect.Intersect(launcherPosition);
					double rayArea = rayRect.Width * rayRect.Height;
					double launcherArea = launcherPosition.Width * launcherPosition.Height;

					// Twice the share of the launcher's area that lies inside the zone. Example: a
					// 50x50 launcher (2500) with 1250 inside the zone gives 0.5 x 2 = 1.0, so half
					// overlap already means full length. AdjustRay caps any value above 1.
					double magnitude = rayArea / launcherArea * 2;

					this.AdjustRay(ray, mostIntersectingDragZone.Edge, magnitude);
				}
			}
		}

		/// <summary>
		/// Adjust the ray lengths so that they point towards certain edges
		/// of the screen and indicate the launcher is docked to that
		/// edge (if applicable, for example when the mouse button is up).
		/// </summary>
		/// <param name="ray">The DrawingVisual ray to adjust, given that this is
		/// properly set up by the DrawSunRays method to be one of four main cardinal
		/// direction.</param>
		/// <param name="edge">The screen edge the ray should point towards relative the cardinal
		/// direction it resides in.</param>
		private void AdjustRay(DrawingVisual ray, DockSite edge, double scaleFactor)
		{
			// have max of 1...
			scaleFactor = scaleFactor > 1 ? 1 : scaleFactor;
			
			// start with all rays at the min...

			double length = MinRayLength;

			// determine which edge the ray will point towars, if any...

			double angle = GetAngle(ray);
			// The nudge is one tenth of the span between the minimum and maximum. Example: minimum
			// 10, maximum 50 and scale 1 give a nudge of 4, a center ray of 50, neighbors of 50 -
			// 12 = 38, and the next pair 50 - 24 = 26. At scale 0.5 the values are 25, 13 and 1,
			// and OnRayLengthChanged raises the 1 to 10.
			double nudge = (MaxRayLength - MinRayLength) / 10;
			double raylength = scaleFactor * MaxRayLength;
			double innerraylength = raylength - 3 * nudge; // should be 30% or 3/10ths less than the length of the outside ray
			double outerraylength = raylength - 6 * nudge; // should be 60% or 6/10ths less than the length of the outside ray

			switch (edge)
			{
				// For each edge, the ray aimed straight at it gets the full length. The two rays
				// 30 degrees off get the inner length and the two 60 degrees off get the outer
				// length. Every other ray keeps MinRayLength.
				case DockSite.Top:
					if (angle == 0)
					{
						length = raylength;
					}
					else if (angle == 30 || angle == 330)
					{
						length = innerraylength;
					}
					else if (angle == 60 || angle == 300)
					{
						length = outerraylength;
					}
					break;
				case DockSite.Bottom:
					if (angle == 180)
					{
						length = raylength;
					}
					else if (angle == 150 || angle == 210)
					{
						length = innerraylength;
					}
					else if (angle == 120 || angle == 240)
					{
						length = outerraylength;
					}
					break;
				case DockSite.Left:
					if (angle == 270)
					{
						length = raylength;
					}
					else if (angle == 240 || angle == 300)
					{
						length = innerraylength;
					}
					else if (angle == 210 || angle == 330)
					{
						length = outerraylength;
					}
					break;
				case DockSite.Right:
					if (angle == 90)
					{
						length = raylength;
					}
					else if (angle == 60 || angle == 120)
					{
						length = innerraylength;
					}
					else if (angle == 30 || angle == 150)
					{
						length = outerraylength;
					}
					break;
			}
			
			// OnRayLengthChanged runs only when the new value differs from the stored one, and it
			// then updates the ray's scale.
			SetRayLength(ray, length);
		}
	}
}
