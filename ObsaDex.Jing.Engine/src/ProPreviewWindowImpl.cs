/*
 * Preview windows of a Pro account: the base behaviour, which shows no Go Pro offer.
 */
namespace ObsaDex.Jing.Engine
{
	public class ProPreviewWindowImpl : PreviewWindowImplBase
	{
	}
}
