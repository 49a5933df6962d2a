/*
 * Turns a finished share into a ShareInfo record holding the target, content type, share type,
 * media size and account status. It hands the record to the program's UsageData, which saves it
 * and starts an upload.
 */
using System;
using System.Xml.Serialization;
using ObsaDex.Jing.Engine;
using ContentType=ObsaDex.Jing.Engine.ContentType;

namespace ObsaDex.Jing.UI
{
	public static class UsageTracker
	{
		internal static void TrackHistoryItem(IHistoryItem historyItem)
		{
			var info = new ShareInfo();
			info.SharedTo = historyItem.ShareTarget.GetUsageDataTargetName();
			info.ShareDate = DateTime.Now;
			info.ShareFileType = historyItem.GetUsageDataContentType();
			info.ShareType = historyItem.ShareTarget.Credentials.GetUsageDataShareType();
			// Dimensions are narrowed to ushort to fit the fields ShareInfo stores and posts.
			info.ShareHeight = (ushort)historyItem.ContentDocument.MediaDimensions.Height;
			info.ShareWidth = (ushort)historyItem.ContentDocument.MediaDimensions.Width;
			info.ShareAccountStatus = Program.Instance.AccountStatusChecker.AccountStatus.ToString();

			Program.Instance.UsageData.Add(info);
		}

	}
}
