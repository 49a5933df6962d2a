/*
 * Namespaces that program files name in using lines only; each marker makes its namespace exist.
 */
namespace ObsaDex.Jing.Util
{
	internal static class NamespaceMarker
	{
	}
}

namespace ObsaDex.Jing.Recorder
{
	internal static class NamespaceMarker
	{
	}
}

namespace ObsaDex.Jing.Presentation
{
	internal static class NamespaceMarker
	{
	}
}

namespace ObsaDex.Jing.Dialog
{
	internal static class NamespaceMarker
	{
	}
}

namespace ObsaDex.Jing.UI.Metrics
{
	internal static class NamespaceMarker
	{
	}
}

namespace ObsaDex.Jing.UI.FlickrShare
{
	internal static class NamespaceMarker
	{
	}
}
