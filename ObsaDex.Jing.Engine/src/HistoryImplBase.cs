using System;
using System.Collections.Generic;
using System.IO;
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
				return _historyItems;
			}
			set
			{
				_historyItems = value;
			}
		}

		public virtual bool ShowGoProExpander
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Lists every item of the data store, newest first, each bound to its target button; a
		/// corrupt item is left out and its files removed.
		/// </summary>
		public void LoadHistoryItems(ObservableCollection<TargetButtonImpl> targetButtons)
		{
			List<IHistoryItem> items = new List<IHistoryItem>();
			foreach (string file in _fileApi.GetMetadataFilesFromDirectory(HistoryItemBase.DataStoreDirectory))
			{
				try
				{
					IHistoryItem item = HistoryItemBase.LoadItem(file);
					item.MatchShareTarget(targetButtons);
					items.Add(item);
				}
				catch (CorruptHistoryItemException)
				{
					CleanUpHistoryFiles(file);
				}
			}
			items.Sort(delegate(IHistoryItem a, IHistoryItem b) { return b.DateCreated.CompareTo(a.DateCreated); });
			_historyItems = _historyItems ?? new ObservableCollection<IHistoryItem>();
			_historyItems.Clear();
			foreach (IHistoryItem item in items)
			{
				_historyItems.Add(item);
			}
		}

		/// <summary>
		/// Deletes every file of the item whose metadata file is given: they all start with its id.
		/// </summary>
		private void CleanUpHistoryFiles(string fileName)
		{
			string name = Path.GetFileName(fileName);
			foreach (string file in _fileApi.GetHistoryFilesFromDirectory(Path.GetDirectoryName(fileName), name.Substring(0, name.IndexOf('.'))))
			{
				_fileApi.File_Delete(file);
			}
		}

		#region Trampoline Methods

		public void ShareEventPassThrough(object sender, HistoryItemEventArgs args)
		{
			ShareEvent(sender, args);
		}

		public void DeleteEventPassThrough(object sender, DeleteItemEventArgs args)
		{
			DeleteEvent(sender, args);
		}

		#endregion
	}
}
