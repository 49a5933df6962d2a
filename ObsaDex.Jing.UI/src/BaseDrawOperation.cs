/*
 * Adds the undo, redo and sizing behaviour shared by operations that draw a new object on the
 * canvas. Undo hides the object instead of removing it, so Redo can show the same instance again.
 * Both wrap the visibility change in OperationStarted and OperationEnded. RefreshBounds turns the
 * mouse-down point and the current point into a rectangle, and subclasses call it from Update
 * while the mouse drags.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObsaDex.Jing.UI
{
    /// <summary>
    /// Base draw operation class handling creation, modification and deletion of all drawing objects.
    /// </summary>
    public abstract class BaseDrawOperation : BaseOperation, IDrawOperation
    {
        /// <summary>
        /// Initializes a new instance of the BaseDrawOperation class.
        /// </summary>
        /// <param name="targetCanvas">PaintCanvasinstance that will receive this operation.</param>
        /// <param name="startPoint">Left-mouse button down point.</param>
        ///  
        protected BaseDrawOperation(PaintCanvas targetCanvas, Point startPoint) : base(targetCanvas, startPoint)
        {
        }

        /// <summary>
        /// Invoked when an operation starts.
        /// </summary>
        /// 
        public override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// Abstract method invoked when an operation gets updated.
        /// </summary>
        /// <param name="endPoint">Left-mouse button up point.</param>
        /// 
        public abstract override void Update(Point endPoint);

        /// <summary>
        /// Deletes the drawing object created by the operation.
        /// </summary>
        /// 
        public abstract void DeleteObject();

        /// <summary>
        /// Undoes the effect of an operation.
        /// </summary>
        /// 
        public override void Undo()
        {
            UIElement drawElement = _targetObject as UIElement;

            // Targets that are not UIElements, a null target included, are left untouched, so Undo
            // does nothing for them.
            if (drawElement != null)
            {
                _targetObject.OperationStarted();

                drawElement.Visibility = Visibility.Hidden;

                _targetObject.OperationEnded();
            }
        }

        /// <summary>
        /// Redoes the Undo operation.
        /// </summary>
        /// 
        public override void Redo()
        {
            UIElement drawElement = _targetObject as UIElement;

            if (drawElement != null)
            {
                _targetObject.OperationStarted();

                drawElement.Visibility = Visibility.Visible;

                _targetObject.OperationEnded();

                // The restored object is selected after OperationEnded, so it becomes the current
                // canvas selection again.
                _targetCanvas.SelectDrawObject(_targetObject);
            }
        }

        /// <summary>
        /// Refreshes the UIElement represented by an IDrawObject instance.
        /// </summary>
        /// <param name="endPoint">Left-mouse button up point.</param>
        /// 
        protected void RefreshBounds(Point endPoint)
        {
            FrameworkElement uiPrimitive = _targetObject as FrameworkElement;
            if(null == uiPrimitive)
            {
                return;
            }
            // Absolute differences keep the size positive when dragging up or left. For example,
            // start (100,50) and end (40,80) give width 60 and height 30.
            uiPrimitive.Width = System.Math.Abs(endPoint.X - _startPoint.X);
            uiPrimitive.Height = System.Math.Abs(endPoint.Y - _startPoint.Y);

            // The top-left corner takes the smaller coordinate on each axis. For the example
            // above, Left is 40 (the end X) and Top is 50 (the start Y). When both points share a
            // coordinate, the end value is used, which is the same number.
            if (endPoint.X > _startPoint.X)
            {
                Canvas.SetLeft(uiPrimitive, _startPoint.X);
            }
            else
            {
                Canvas.SetLeft(uiPrimitive, endPoint.X);
            }

            if (endPoint.Y > _startPoint.Y)
            {
                Canvas.SetTop(uiPrimitive, _startPoint.Y);
            }
            else
            {
                Canvas.SetTop(uiPrimitive, endPoint.Y);
            }
        }
    }
}
