namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// The kinds of content a share target can take.
	/// </summary>
	public enum ContentType
	{
		Image,
		Video
	}
}
