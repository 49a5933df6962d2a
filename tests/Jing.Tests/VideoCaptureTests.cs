/*
 * Records short screen captures with the pro and free capturers and checks the files and events
 * they produce. Record attaches handlers to CaptureCompleted and CaptureCanceled, sets up a 64×48
 * region, starts capturing and runs the test's ending action, returning whichever event arguments
 * arrived, with null for an event that was not raised. The pro test first sets the static master
 * login and runs AccountStatusChecker with PaidRecordQuery; the class shares the "Screencast"
 * collection with ScreencastTargetTests, so they never run at the same time.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using ObsaDex.Jing.Engine;
using ObsaDex.ScreenRecorder;
using Xunit;

namespace Jing.Tests
{
	[Collection("Screencast")]
	public class VideoCaptureTests
	{
		/// <summary>
		/// Returns a record for whatever user is asked about, dated ten days ago, with no record
		/// location.
		/// </summary>
		internal class PaidRecordQuery : IPurchaseRecordQuery
		{
			public Uri RecordLocation { get { return null; } }
			public PurchaseRecord GetLatestRecord(string userId) { return new PurchaseRecord(userId, false, DateTime.UtcNow.AddDays(-10)); }
		}

		private static (HistoryItemEventArgs completed, RecorderErrorEventArgs canceled) Record(VideoCapturerBase capturer, Action<VideoCapturerBase> end)
		{
			HistoryItemEventArgs completed = null;
			RecorderErrorEventArgs canceled = null;
			capturer.CaptureCompleted += (sender, args) => completed = args;
			capturer.CaptureCanceled += (sender, args) => canceled = (RecorderErrorEventArgs)args;
			// Passes no window handle.
			capturer.Initialize(new Rectangle(0, 0, 64, 48), IntPtr.Zero);
			capturer.Capture();
			end(capturer);
			return (completed, canceled);
		}

		[Fact]
		public void ProCaptureEndsInAFastStartMp4WhoseChunkOffsetsStillHitTheirSamples()
		{
			ScreencastCredentials.MasterEmail = "master@example.com";
			ScreencastCredentials.MasterAuthCode = "code";
			// The status check runs before recording, with the master login set just above.
			new AccountStatusChecker(new PaidRecordQuery()).CheckStatus();

			var (completed, _) = Record(new ProVideoCapturer(new VideoRecorderSettings { OutputFormat = OutputFormat.Mp4 }), capturer =>
			{
				// Recording for 350 ms gives the file more than one chunk, which the offset check
				// below requires.
				Thread.Sleep(350);
				capturer.Stop();
			});

			MP4HistoryItem item = Assert.IsType<MP4HistoryItem>(completed.HistoryItem);
			byte[] file = File.ReadAllBytes(item.ContentDocument.FullPathToMediaFile);
			// moov placed before mdat is the fast-start layout.
			Assert.Equal(new[] { "ftyp", "moov", "mdat" }, Mp4FastStartTests.TopLevelTypes(file));
			uint[] offsets = Mp4FastStartTests.ChunkOffsets(file);
			Assert.True(offsets.Length > 1);
			// Chunk i is expected to begin with i as four big-endian bytes, so after the move each
			// stored offset must still land on its own chunk; chunk 2, for example, reads 00 00 00
			// 02.
			for (int i = 0; i < offsets.Length; i++)
				Assert.Equal(Mp4FastStartTests.BigEndian((uint)i), file.Skip((int)offsets[i]).Take(4).ToArray());
		}

		[Fact]
		public void FreeCaptureRecordsAnSwfWhateverFormatIsChosen()
		{
			// MP4 is requested, yet the free capturer is expected to produce an SWF.
			var (completed, canceled) = Record(new FreeVideoCapturer(new VideoRecorderSettings { OutputFormat = OutputFormat.Mp4 }), capturer => capturer.Stop());

			SWFHistoryItem item = Assert.IsType<SWFHistoryItem>(completed.HistoryItem);
			Assert.Equal("FWS", Encoding.ASCII.GetString(File.ReadAllBytes(item.ContentDocument.FullPathToMediaFile), 0, 3));
			Assert.Null(canceled);
		}

		[Fact]
		public void CancelledCaptureLeavesNoHistoryItemNorRecording()
		{
			// Abort raises CaptureCanceled with NoError and no CaptureCompleted, and the recording
			// file is removed.
			var (completed, canceled) = Record(new FreeVideoCapturer(new VideoRecorderSettings()), capturer => capturer.Abort());

			Assert.Null(completed);
			Assert.Equal(RecorderError.NoError, canceled.Error);
			Assert.False(File.Exists(Path.Combine(JingDefines.TempDirectory, "Recording.swf")));
		}

		[Fact]
		public void RecorderErrorReachesCaptureCanceled()
		{
			// A directory with the recording's file name stops the output file from being created.
			string blocked = Path.Combine(JingDefines.TempDirectory, "Recording.swf");
			Directory.CreateDirectory(blocked);
			try
			{
				// The empty ending action still yields the error, so CaptureCanceled is expected
				// to be raised before Record returns.
				var (completed, canceled) = Record(new FreeVideoCapturer(new VideoRecorderSettings()), capturer => { });

				Assert.Null(completed);
				Assert.Equal(RecorderError.CannotCreateOutputFile, canceled.Error);
			}
			finally
			{
				// Removes the blocking directory so later captures can write Recording.swf.
				Directory.Delete(blocked);
			}
		}
	}
}
