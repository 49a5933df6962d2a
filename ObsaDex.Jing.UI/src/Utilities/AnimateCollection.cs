/*
 * Pops each element of a panel's children into view with a staggered scale animation. Every
 * element is shrunk to nothing, made visible, grown past full size and then settled back. Start
 * times step by a fixed number of seconds per index, and an optional handler fires when the last
 * element's animation ends.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls;


namespace ObsaDex.Jing.UI.Utilities
{
	public static class AnimateCollection
	{
		/// <summary>
		/// Same as the overload below, with no completion handler.
		/// </summary>
		public static void SequentiallyGrow(UIElementCollection ElementsToAnimate, TimeSpan ScaleUpTime, TimeSpan ScaleDownTime, double TimeBetweenElements)
		{
			SequentiallyGrow(ElementsToAnimate, ScaleUpTime, ScaleDownTime, TimeBetweenElements, null);
		}
		public static void SequentiallyGrow(UIElementCollection ElementsToAnimate, TimeSpan ScaleUpTime, TimeSpan ScaleDownTime, double TimeBetweenElements, EventHandler CompletedEvent)
		{
			for (int i = ElementsToAnimate.Count - 1; i >= 0; --i)
			{
				//Create two animations and attach them to the element being animated
				var widthAnimation = new DoubleAnimationUsingKeyFrames();
				var heightAnimation = new DoubleAnimationUsingKeyFrames();

				widthAnimation.KeyFrames.Add(new SplineDoubleKeyFrame(0, KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0)), new KeySpline(0.5, 0.5, 0.5, 0.5)));
				// Key times are offsets from the begin time, so ScaleDownTime must come after
				// ScaleUpTime: the scale overshoots to 1.1 at ScaleUpTime and settles at 1.0 at
				// ScaleDownTime.
				widthAnimation.KeyFrames.Add(new SplineDoubleKeyFrame(1.1, KeyTime.FromTimeSpan(ScaleUpTime), new KeySpline(0.5, 0.5, 0.5, 0.5)));
				widthAnimation.KeyFrames.Add(new SplineDoubleKeyFrame(1.0, KeyTime.FromTimeSpan(ScaleDownTime), new KeySpline(0.5, 0.5, 0.5, 0.5)));

				heightAnimation.KeyFrames.Add(new SplineDoubleKeyFrame(0, KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0)), new KeySpline(0.5, 0.5, 0.5, 0.5)));
				heightAnimation.KeyFrames.Add(new SplineDoubleKeyFrame(1.1, KeyTime.FromTimeSpan(ScaleUpTime), new KeySpline(0.5, 0.5, 0.5, 0.5)));
				heightAnimation.KeyFrames.Add(new SplineDoubleKeyFrame(1.0, KeyTime.FromTimeSpan(ScaleDownTime), new KeySpline(0.5, 0.5, 0.5, 0.5)));

				// Example: with TimeBetweenElements 0.1 and three elements, they begin at 0, 0.1
				// and 0.2 seconds; with ScaleDownTime of 0.3 s the last one ends at 0.5 s.
				heightAnimation.BeginTime = TimeSpan.FromSeconds(i * TimeBetweenElements);
				widthAnimation.BeginTime = TimeSpan.FromSeconds(i * TimeBetweenElements);
				// The highest index starts last and every element has the same durations, so its
				// animation is the last to finish.
				if (CompletedEvent != null && i == ElementsToAnimate.Count - 1)
				{
					heightAnimation.Completed += CompletedEvent.Invoke;
				}

				var element = ElementsToAnimate[i];
				var scaleTransform = new ScaleTransform();
				element.RenderTransformOrigin = new Point(0.5, 0.5);
				// Any existing RenderTransform is replaced; the centred origin makes the element
				// grow from its middle.
				element.RenderTransform = scaleTransform;

				// Starting at zero keeps the element unseen until its delayed animation begins,
				// though it is made visible at once below.
				scaleTransform.ScaleX = 0;
				scaleTransform.ScaleY = 0;
				scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, widthAnimation);
				scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, heightAnimation);

				element.Visibility = Visibility.Visible;
			}
		}
	}
}
