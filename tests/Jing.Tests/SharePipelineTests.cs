/*
 * Drives CommunicationManager through saving to disk, a canceled credentials prompt, a failed
 * upload and a partly refused delete. Recorded writes the title as the recording's text and wraps
 * it in an SWF history item, and Share runs one share and waits for its completion event;
 * ScreencastTargetTests reuses both. FailingTarget is a CopyTarget whose upload and delete always
 * throw, so failures can be checked without a network.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ObsaDex.Jing.Engine;
using Xunit;

namespace Jing.Tests
{
	public class SharePipelineTests
	{
		/// <summary>
		/// Upload fails with a NetworkException and delete with an IOException, each with a fixed
		/// message the tests compare against.
		/// </summary>
		class FailingTarget : CopyTarget
		{
			public override void UploadItem(IHistoryItem item) => throw new NetworkException("The server is down.");
			public override void DeleteItem(string mediaId) => throw new IOException("The file is in use.");
		}

		internal static SWFHistoryItem Recorded(string title, IShareTarget target)
		{
			string recorded = Path.Combine(JingDefines.TempDirectory, Guid.NewGuid() + ".swf");
			File.WriteAllText(recorded, title);
			// The button name comes from the target's own default.
			return new SWFHistoryItem(target, target.GetDefaultButtonName(), new VideoDocument(recorded, 320, 240), title);
		}

		/// <summary>
		/// The handler is attached before ShareAsync so a fast completion is not missed, and
		/// detached afterwards because a second SetResult on the same source would throw. Up to 30
		/// seconds are allowed before the assertion fails.
		/// </summary>
		internal static ShareCompletedEventArgs Share(CommunicationManager commMgr, IHistoryItem item)
		{
			TaskCompletionSource<ShareCompletedEventArgs> completed = new TaskCompletionSource<ShareCompletedEventArgs>();
			EventHandler<ShareCompletedEventArgs> handler = (sender, args) => completed.SetResult(args);
			commMgr.ShareCompletedEvent += handler;
			commMgr.ShareAsync(item);
			Assert.True(completed.Task.Wait(TimeSpan.FromSeconds(30)));
			commMgr.ShareCompletedEvent -= handler;
			return completed.Task.Result;
		}

		[Fact]
		public void AVideoSavedTwiceUnderOneNameLandsInTheFolderAskedForUnderUniqueNames()
		{
			string folder = Directory.CreateTempSubdirectory("JingSave").FullName;
			SaveTarget target = new SaveTarget();
			((SaveCredentials)target.Credentials).SaveDirectory = Path.Combine(folder, "gone");
			CommunicationManager commMgr = new CommunicationManager();
			int prompts = 0;
			commMgr.CredentialsRequiredEvent += (sender, args) =>
			{
				prompts++;
				((SaveCredentials)args.ShareTarget.Credentials).SaveDirectory = folder;
				args.Canceled = false;
			};

			SWFHistoryItem first = Recorded("MyClip", target);
			ShareCompletedEventArgs firstDone = Share(commMgr, first);
			// A clone of the same target; the assertions expect just one prompt, so this share
			// reaches the folder chosen during the first one.
			SWFHistoryItem second = Recorded("MyClip", target.Clone());
			ShareCompletedEventArgs secondDone = Share(commMgr, second);

			Assert.Equal(new IHistoryItem[] { first, second }, new[] { firstDone.Item, secondDone.Item });
			Assert.Equal((null, null, 1), (firstDone.Error, secondDone.Error, prompts));
			Assert.Equal(Path.Combine(folder, "MyClip.swf"), first.MediaIdOnServer);
			// The same title lands beside the first file with " (2)" added instead of overwriting
			// it.
			Assert.Equal(Path.Combine(folder, "MyClip (2).swf"), second.MediaIdOnServer);
			Assert.Equal("MyClip", File.ReadAllText(second.MediaIdOnServer));
		}

		[Fact]
		public void AFolderNobodyGivesCancelsTheShareAndANetworkFailureComesBackAsItsError()
		{
			CommunicationManager commMgr = new CommunicationManager();
			SaveTarget nowhere = new SaveTarget();
			((SaveCredentials)nowhere.Credentials).SaveDirectory = Path.Combine(JingDefines.TempDirectory, Guid.NewGuid().ToString());
			commMgr.CredentialsRequiredEvent += (sender, args) => args.Canceled = true;

			// A canceled prompt throws from ShareAsync itself rather than arriving as a completion
			// error.
			Assert.Throws<AuthenticationException>(() => commMgr.ShareAsync(Recorded("Lost", nowhere)));
			// An upload failure is not thrown; it is reported as the Error of the completion
			// event.
			Assert.IsType<NetworkException>(Share(commMgr, Recorded("Offline", new FailingTarget())).Error);
		}

		[Fact]
		public void ADeleteATargetRefusesComesBackAsAnUndeletableItem()
		{
			string folder = Directory.CreateTempSubdirectory("JingSave").FullName;
			SaveTarget target = new SaveTarget();
			((SaveCredentials)target.Credentials).SaveDirectory = folder;
			CommunicationManager commMgr = new CommunicationManager();
			SWFHistoryItem saved = Recorded("Saved", target);
			Share(commMgr, saved);
			SWFHistoryItem refused = Recorded("Refused", new FailingTarget());
			// The refused item was never uploaded, so it is given a media id by hand for Delete to
			// act on.
			refused.MediaIdOnServer = "m1";
			DeleteCompletedEventArgs done = null;
			commMgr.DeleteCompletedEvent += (sender, args) => done = args;

			// done is read right after this call, so the delete completion event is expected
			// before Delete returns.
			commMgr.Delete(new List<IHistoryItem> { saved, refused });

			Assert.Equal(new IHistoryItem[] { saved }, done.ItemsDeleted);
			Assert.False(File.Exists(saved.MediaIdOnServer));
			UndeletableItem undeleted = Assert.Single(done.ItemsNotDeleted);
			// The reason reported is the IOException's message.
			Assert.Equal(((IHistoryItem)refused, "The file is in use."), (undeleted.Item, undeleted.ReasonForNotBeingDeleted));
		}
	}
}
