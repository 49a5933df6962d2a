/*
 * The Flickr calls FlickrTarget makes.
 */
using System.IO;
using FlickrNet;

namespace ObsaDex.Jing.Engine {
	public interface IFlickrApi {
		event Flickr.UploadProgressHandler OnUploadProgress;
		void Flickr_PhotosDelete(string photoId);
		PhotoInfo Flickr_PhotosGetInfo(string photoId);
		/// <summary>
		/// Returns the new photo's id, which the info, photoset and delete calls take; isPublic,
		/// isFamily and isFriend are Flickr's 0-or-1 flags.
		/// </summary>
		string Flickr_UploadPicture(Stream stream, string title, string description, string tags, int isPublic, int isFamily, int isFriend, FlickrNet.ContentType contentType, SafetyLevel safetyLevel, HiddenFromSearch hiddenFromSearch);
		Auth Flickr_AuthCheckToken(string token);
		string GetWebUrlFromPhotoInfo(PhotoInfo info);
		/// <summary>
		/// Flickr's frob sign-in runs Flickr_AuthGetFrob, then Flickr_AuthCalcUrl for the page
		/// where the user approves, then Flickr_AuthGetToken with the same frob.
		/// </summary>
		Auth Flickr_AuthGetToken(string frob);
		string Flickr_AuthGetFrob();
		string Flickr_AuthCalcUrl(string frob, AuthLevel authLevel);
		Photosets Flickr_PhotosetsGetList();
		Photoset Flickr_PhotosetsCreate(string title, string primaryPhotoId);
		void Flickr_PhotosetsAddPhoto(string photosetId, string photoId);
		string GetUsernameFromAuth(Auth auth);
		void SetAuthToken(string token);
	}
}
