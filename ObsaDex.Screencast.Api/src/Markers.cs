/*
 * The engine names these namespaces of the maker's API library in using lines only; each marker
 * makes its namespace exist.
 */
namespace ObsaDex.Screencast.Api.AlbumGallery
{
	internal static class NamespaceMarker
	{
	}
}

namespace ObsaDex.Screencast.Api.Comment
{
	internal static class NamespaceMarker
	{
	}
}
