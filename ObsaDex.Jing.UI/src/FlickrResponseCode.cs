namespace ObsaDex.Jing.UI
{
	/// <summary>
	/// Flickr API error codes that the authorisation dialog tells apart.
	/// </summary>
	public enum FlickrResponseCode
	{
		RemovedAuthorizationException = 98,
		DidntAuthorizeException = 108
	}
}
