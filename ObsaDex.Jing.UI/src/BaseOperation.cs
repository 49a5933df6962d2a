/*
 * Defines the lifecycle shared by canvas editing operations. The constructors bind the target
 * canvas and, optionally, the mouse-down point. Start tells the target draw object that an
 * operation begins, and End reports whether that object accepted the change. Update, Undo and Redo
 * do nothing here until a subclass overrides them. A subclass must assign _targetObject before
 * calling base Start or base End, because both skip the notification while it is null.
 */
using System.Windows;

namespace ObsaDex.Jing.UI
{
    /// <summary>
    /// Base operation class handling UI Operations: creation, edition, etc of IDrawObjects.
    /// </summary>
    public abstract class BaseOperation : IOperation
    {
        /// <summary>
        /// The drawing object the operation acts on. It stays null until a subclass assigns it, and
        /// every notification in this class is skipped while it is null.
        /// </summary>
        protected IDrawObject _targetObject;
        protected PaintCanvas _targetCanvas;
        /// <summary>
        /// Mouse-down point in canvas coordinates. The one-argument constructor leaves it at (0,0).
        /// </summary>
        protected Point _startPoint;

        /// <summary>
        /// Gets the IDrawObject instance that is targeted by the operation.
        /// </summary>
        /// 
        public virtual IDrawObject TargetDrawObject
        {
            get {
                return _targetObject;
            }
        }

        /// <summary>
        /// Initializes a new instance of the BaseOperation class.
        /// </summary>
        /// <param name="targetCanvas">PaintCanvas instance that will receive this operation.</param>
        /// 
        protected BaseOperation(PaintCanvas targetCanvas)
        {
            _targetCanvas = targetCanvas;
        }

        /// <summary>
        /// Initializes a new instance of the BaseOperation class.
        /// </summary>
        /// <param name="targetCanvas">PaintCanvas instance that will receive this operation.</param>
        /// <param name="startPoint">Left-mouse button down point.</param>
        /// 
        protected BaseOperation(PaintCanvas targetCanvas, Point startPoint)
        {
            _targetCanvas = targetCanvas;
            _startPoint = startPoint;
        }

        /// <summary>
        /// Invoked when an operation starts.
        /// </summary>
        /// 
        public virtual void Start()
        {
            if (_targetObject != null)
            {
                _targetObject.OperationStarted();
            }
        }

        /// <summary>
        /// Invoked when an operation gets updated.
        /// </summary>
        /// <param name="endPoint">Left-mouse button up point.</param>
        /// 
        public virtual void Update(Point endPoint)
        {
        }

        /// <summary>
        /// Undoes the effect of an operation.
        /// </summary>
        /// 
        public virtual void Undo()
        {
        }

        /// <summary>
        /// Redoes the effect of an operation.
        /// </summary>
        /// 
        public virtual void Redo()
        {
        }

        /// <summary>
        /// Called when the operation ends.
        /// </summary>
        /// <returns>True if the operation success.</returns>
        /// 
        public virtual bool End()
        {
            // End returns false when there is no target, so an operation that never received an
            // object reports no change. Otherwise the result of OperationEnded is passed through
            // as it is.
            bool endedResult = false;

            if (_targetObject != null)
            {
                endedResult = _targetObject.OperationEnded();
            }

            return endedResult;
        }
    }
}
