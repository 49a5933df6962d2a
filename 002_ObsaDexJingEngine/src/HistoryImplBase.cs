using System;
using System.Xml.XPath;
using System.Collections.ObjectModel;

namespace ObsaDex.Jing.Engine
{
	public abstract class HistoryImplBase : IHistoryImpl
	{
		public event EventHandler<HistoryItemEventArgs> ShareEvent = delegate { };
		public event EventHandler<DeleteItemEventArgs> DeleteEvent = delegate { };

		#region Fields

		private ObservableCollection<IHistoryItem> _historyItems;
		protected static IFileApi _fileApi;

		#endregion

		#region Constructor

		protected HistoryImplBase()
		{
		}

		static HistoryImplBase()
		{
			_fileApi = new FileApi();
		}

		#endregion Constructor

		public ObservableCollection<IHistoryItem> HistoryItems
		{
		  get 
			{
				return null;
			}
			set
			{
			}
		}

		public virtual bool ShowGoProExpander
		{
			get
			{
				return true;
			}
		}

		public void LoadHistoryItems(ObservableCollection<TargetButtonImpl> targetButtons)
		{
		}

		private void CleanUpHistoryFiles(string fileName)
		{
		}

		#region Trampoline Methods

		public void ShareEventPassThrough(object sender, HistoryItemEventArgs args)
		{
		}

		public void DeleteEventPassThrough(object sender, DeleteItemEventArgs args)
		{
		}

		#endregion
	}
}
