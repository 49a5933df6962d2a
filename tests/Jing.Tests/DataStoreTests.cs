/*
 * Round-trips history items through the on-disk data store. Recorded writes a temporary recording,
 * wraps it in a VideoDocument and saves an item built from it. Items are then read back through
 * HistoryItemBase.LoadItem or FreeHistoryImpl.LoadHistoryItems. The data store directory is
 * shared, so titles carry a GUID tag to pick out this test's items.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using ObsaDex.Jing.Engine;
using Xunit;

namespace Jing.Tests
{
	public class DataStoreTests
	{
		/// <summary>
		/// The file is either the small MP4 built by Mp4FastStartTests or the title as UTF-8 bytes.
		/// After Save, the recording must no longer be in the temp directory.
		/// </summary>
		static T Recorded<T>(string extension, string title, Func<VideoDocument, T> makeItem) where T : HistoryItemBase
		{
			string recorded = Path.Combine(JingDefines.TempDirectory, Guid.NewGuid() + extension);
			File.WriteAllBytes(recorded, extension == ".mp4" ? Mp4FastStartTests.SlowStartMp4(out _, out _) : System.Text.Encoding.UTF8.GetBytes(title));
			T item = makeItem(new VideoDocument(recorded, 320, 240));
			item.Save();
			Assert.False(File.Exists(recorded));
			return item;
		}

		[Fact]
		public void VideoHistoryItemRoundTripsThroughTheDataStore()
		{
			MP4HistoryItem saved = Recorded(".mp4", "My video", doc => new MP4HistoryItem(null, "Screencast.com", doc, "My video"));
			// Saving a second time must store the server id set after the first save.
			saved.MediaIdOnServer = "m42";
			saved.Save();

			// The metadata file sits in the data store under the document's media id plus the
			// metadata extension.
			IHistoryItem loaded = HistoryItemBase.LoadItem(Path.Combine(HistoryItemBase.DataStoreDirectory, saved.ContentDocument.MediaIdInDataStore + MP4HistoryItem.MetadataFileExtension));

			Assert.IsType<MP4HistoryItem>(loaded);
			Assert.Equal(("My video", saved.DateCreated, "Screencast.com", "m42"), (loaded.Title, loaded.DateCreated, loaded.TargetButtonName, loaded.MediaIdOnServer));
			Assert.Equal(Mp4FastStartTests.SlowStartMp4(out _, out _).Length, new FileInfo(loaded.ContentDocument.FullPathToMediaFile).Length);
		}

		[Fact]
		public void HistoryListsNewestFirstAndDropsAnItemWhoseMediaIsGone()
		{
			string tag = Guid.NewGuid().ToString();
			IContentDocument broken = null;
			// Items are saved in this order; "2" is the only MP4 and the rest are SWF.
			foreach (string name in new[] { "0", "1", "broken", "2", "3" })
			{
				IContentDocument doc = name == "2"
					? Recorded(".mp4", tag + name, d => new MP4HistoryItem(null, "Save", d, tag + name)).ContentDocument
					: Recorded(".swf", tag + name, d => new SWFHistoryItem(null, "Save", d, tag + name)).ContentDocument;
				// Keeps the document of the item named "broken" so its media can be deleted
				// afterwards.
				broken = name == "broken" ? doc : broken;
			}
			File.Delete(broken.FullPathToMediaFile);

			FreeHistoryImpl history = new FreeHistoryImpl();
			history.LoadHistoryItems(new ObservableCollection<TargetButtonImpl>());

			// The expected order is newest first, 3, 2, 1, 0, with the broken item left out; other
			// items in the shared store are filtered out by the tag.
			Assert.Equal(new[] { "3", "2", "1", "0" }.Select(n => tag + n), history.HistoryItems.Select(i => i.Title).Where(t => t.StartsWith(tag)));
			Assert.IsType<MP4HistoryItem>(history.HistoryItems.Single(i => i.Title == tag + "2"));
			// Loading must also clear every data-store file carrying the broken item's media id,
			// not just skip it.
			Assert.Empty(Directory.GetFiles(HistoryItemBase.DataStoreDirectory, broken.MediaIdInDataStore + "*"));
		}
	}
}
