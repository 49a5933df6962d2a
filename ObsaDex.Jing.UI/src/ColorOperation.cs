/*
 * Records a color change on one existing draw object so the change can be undone and redone. The
 * constructor stores the object and both colors. Start applies the new color before the base start
 * notification. Undo and Redo reapply the stored color inside OperationStarted and OperationEnded
 * and then select the object on the canvas.
 */
using System.Windows.Media;

namespace ObsaDex.Jing.UI
{
    /// <summary>
    /// Color Operation class handling changes of color of a IDrawObject instance.
    /// </summary>
    /// 
    class ColorOperation : BaseOperation
    {
        /// <summary>
        /// The colors before and after the change. Both are fixed at construction and never
        /// reassigned.
        /// </summary>
        private Color _initialColor;
        private Color _resultColor;

        /// <summary>
        /// Initializes a new instance of the ColorOperation class.
        /// </summary>
        /// <param name="targetCanvas">PaintCanvas instance.</param>
        /// <param name="targetElement">IDrawObject target element.</param>
        /// <param name="initialColor">Initial color.</param>
        /// <param name="resultColor">Result color.</param>
        ///  
        public ColorOperation(PaintCanvas targetCanvas, IDrawObject targetElement, Color initialColor, Color resultColor)
            : base(targetCanvas)
        {
            _targetObject = targetElement;
            _initialColor = initialColor;
            _resultColor = resultColor;
        }

        /// <summary>
        /// Invoked when a Color operation is started.
        /// </summary>
        /// 
        public override void Start()
        {
            // Start uses _targetObject without a null check, so the constructor must receive a
            // non-null target.
            _targetObject.ChangeColor(_resultColor);
            base.Start();
        }

        /// <summary>
        /// Undoes the effects of a Color operation.
        /// </summary>
        /// 
        public override void Undo()
        {
            _targetObject.OperationStarted();
            _targetObject.ChangeColor(_initialColor);
            _targetObject.OperationEnded();
            
            _targetCanvas.SelectDrawObject(_targetObject);
        }

        /// <summary>
        /// Redoes the effects of a Color operation.
        /// </summary>
        /// 
        public override void Redo()
        {
            _targetObject.OperationStarted();
            _targetObject.ChangeColor(_resultColor);
            _targetObject.OperationEnded();
            
            _targetCanvas.SelectDrawObject(_targetObject);
        }

        /// <summary>
        /// Called when a Color operation ends. 
        /// Refreshes a IDrawObject instance target of this Color operation when color has changed.
        /// </summary>
        /// <returns>True if the color has changed.</returns>
        /// 
        public override bool End()
        {
            // The operation counts as successful only if the target accepts the end and the color
            // actually differs. Picking the same color returns false even though ChangeColor
            // already ran.
            return base.End() && (_resultColor != _initialColor);
        }
    }
}
