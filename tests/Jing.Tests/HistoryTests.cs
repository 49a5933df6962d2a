using System;
using System.Collections.Generic;
using ObsaDex.Jing.Engine;
using ObsaDex.Jing.UI;
using Xunit;

namespace Jing.Tests
{
	public class HistoryTests
	{
		/// <summary>
		/// The history window's share and delete go through the history implementation's
		/// pass-throughs to the program (and on to Program's share and delete handlers).
		/// </summary>
		[Fact]
		public void ShareAndDeleteFromTheHistoryReachTheProgram()
		{
			ProgramImpl program = new ProgramImpl(null, null);
			List<EventArgs> received = new List<EventArgs>();
			program.ShareEvent += (sender, args) => received.Add(args);
			program.DeleteEvent += (sender, args) => received.Add(args);

			HistoryItemEventArgs share = new HistoryItemEventArgs(null);
			DeleteItemEventArgs delete = new DeleteItemEventArgs(new List<IHistoryItem>());
			program.HistoryImpl.ShareEventPassThrough(this, share);
			program.HistoryImpl.DeleteEventPassThrough(this, delete);

			Assert.Equal(new EventArgs[] { share, delete }, received);
		}
	}
}
