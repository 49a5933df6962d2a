namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// Switches a capture window between the screen and the webcam picture.
	/// </summary>
	public delegate void TransitionDelegate();
}
