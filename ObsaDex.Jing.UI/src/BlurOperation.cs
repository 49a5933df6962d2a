/*
 * Creates a blur rectangle on the canvas by dragging. Start builds a BlurObject from the canvas
 * BackgroundImage with zero size at the mouse-down point, adds it to the canvas children and then
 * runs the base start notification. Update resizes the object through RefreshBounds. DeleteObject
 * removes it from the canvas, while Undo only hides it.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObsaDex.Jing.UI
{
    /// <summary>
    /// Blur operation class.
    /// </summary>
    public class BlurOperation : BaseDrawOperation
    {
        /// <summary>
        /// Initializes a new instance of the BlurOperation class.
        /// </summary>
        /// <param name="targetCanvas">PaintCanvasinstance that will receive this operation.</param>
        /// <param name="startPoint">Left-mouse button down point.</param>
        /// 
        public BlurOperation(PaintCanvas targetCanvas, Point startPoint) :
            base(targetCanvas, startPoint)
        {
        }

        /// <summary>
        /// Invoked when an operation starts: the BlurObject instance is created.
        /// </summary>
        /// 
        public override void Start()
        {
            // The object must exist and be on the canvas before base.Start, because the base call
            // notifies _targetObject and does nothing when it is null.
            _targetObject = CreateBlurObject(_startPoint);
            _targetCanvas.Children.Add(_targetObject as UIElement);

            base.Start();
        }

        /// <summary>
        /// Invoked when an operation gets updated.
        /// </summary>
        /// <param name="endPoint">Left-mouse button up point.</param>
        /// 
        public override void Update(Point endPoint)
        {
            RefreshBounds(endPoint);
        }

        /// <summary>
        /// Deletes a blur graphics in the blur operation.
        /// </summary>
        /// 
        public override void DeleteObject()
        {
            _targetCanvas.Children.Remove(_targetObject as UIElement);
        }

        /// <summary>
        /// Creates a BlurObject instance.
        /// </summary>
        /// <param name="startPoint">Start point.</param>
        /// <returns>The created BlurObject instance.</returns>
        /// 
        private BlurObject CreateBlurObject(Point startPoint)
        {
            BlurObject rectangle = new BlurObject(_targetCanvas.BackgroundImage);
            // With zero size, a click without dragging leaves an empty rectangle; Update gives it
            // the dragged extent.
            rectangle.Width = 0;
            rectangle.Height = 0;

            Canvas.SetTop(rectangle, startPoint.Y);            
            Canvas.SetLeft(rectangle, startPoint.X);            

            return rectangle;
        }
    }
}
