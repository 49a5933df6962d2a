/*
 * Holds the capture engine's account, sharing and storage logic. AccountStatusChecker turns the
 * master Screencast account's latest purchase record into a static account status. When the store
 * cannot be reached, it falls back to an expiration file in the settings directory.
 * CommunicationManager uploads one history item at a time through its target on a BackgroundWorker
 * and deletes items on the caller's thread. Target buttons and their credentials round-trip
 * through XmlWriter and XPathNavigator elements, each carrying a Version attribute.
 * ContentDocumentBase stores each capture as files named after a GUID in the data store, and
 * RuntimeProtection.Initialize hands this assembly's path and load address to a native library.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.XPath;
using Google.GData.YouTube;
using ObsaDex.Jing.Engine;
using ObsaDex.ScreenRecorder;

/// <summary>
/// Static holders for values of engine and WPF types. The static constructor assigns nothing, so
/// each field keeps its type's zero value (null, 0, an all-zero struct or the enum's 0) until code
/// elsewhere writes it.
/// </summary>
internal class DefaultValues
{
	static DefaultValues()
	{
		return;
	}
	
	internal static Dictionary<string, int> FirstStringIndex;
	
	internal static Dictionary<string, int> SecondStringIndex;

	internal static AccountStatus AccountStatusValue;
	internal static DateTime DateTimeValue;
	internal static Visibility VisibilityValue;
	internal static Point PointValue;
	internal static double DoubleValue;
	internal static Rect RectValue;
	internal static AsyncTaskId.TaskType TaskTypeValue;
	internal static RecorderCaptureState CaptureStateValue;
	internal static Size SizeValue;
	internal static DockSite DockSiteValue;
	internal static Color ColorValue;
	internal static ShareReturnType ShareReturnTypeValue;
	internal static UpdateChecker.UpdateDownloadStatus DownloadStatusValue;
	internal static OutputFormat OutputFormatValue;
	internal static IntPtr PointerValue;
	internal static HandleRef HandleRefValue;
}

/// <summary>
/// Startup helper that finds this assembly's module in the current process and passes the module's
/// path and base address to a native entry point. If that library is missing it tries a second
/// entry point, and if that is missing too it shows a message box and exits the application.
/// </summary>
internal class RuntimeProtection
{
	private static bool _unusedFlag;
	
	/// <summary>
	/// Both loaders take the assembly path, marshalled as a BSTR, and the module base address as an
	/// int. Initialize calls this one only after LoadNative has thrown DllNotFoundException.
	/// </summary>
	internal static extern bool LoadNativeAlternate([MarshalAs(UnmanagedType.BStr)] string p0, int p1);

	internal static extern bool LoadNative([MarshalAs(UnmanagedType.BStr)] string p0, int p1);

	internal static extern void NativeNotify([MarshalAs(UnmanagedType.BStr)] string p0);
	
	internal static void Noop(bool e)
	{
	}

	/// <summary>
	/// Replaces each character c with (char)(255 - (byte)c): 'A' (65) becomes (char)190. Only the
	/// low byte of each character is used, so a character above 255 loses its high byte, and only
	/// characters below 256 come back unchanged when the method is applied twice.
	/// </summary>
	internal static string InvertChars(string e)
	{
		string p = "";
		int x;
		for (x = 0; x < e.Length; x++)
		{
			p = string.Concat(p, (char)(255 - (byte)e[x]));
		}
		string y = p;
		return y;
	}

	/// <summary>
	/// Base64 text to bytes, then those bytes read as UTF-16 little-endian text (two bytes per
	/// character). Input that is not valid Base64 throws FormatException.
	/// </summary>
	internal static string DecodeBase64Unicode(string e)
	{
		byte[] p = System.Convert.FromBase64String(e);
		string x = System.Text.Encoding.Unicode.GetString(p, 0, p.Length);
		return x;
	}

	private static bool _reservedFlag1 = false;

	private static bool _reservedFlag2 = false;

	/// <summary>
	/// Guards Initialize so its body runs once per process. It is set before the work starts, so a
	/// first run that fails partway is not retried.
	/// </summary>
	private static bool _initialized = false;

	internal static int ReturnZero()
	{
		return 0;
	}

	internal static object ReturnNull()
	{
		return null;
	}

	internal static void DoNothing()
	{
	}

	/// <summary>
	/// Needs to be called early, before anything relies on the native side having been told about
	/// this assembly.
	/// </summary>
	internal static void Initialize()
	{
		if (!_initialized)
		{
			_initialized = true;
			// The full path of the loaded assembly file; each process module's FileName is
			// compared with it to find the module whose base address is passed on.
			string e = typeof(RuntimeProtection).Assembly.Location.ToString();
			int p = 0;
			Process x = Process.GetCurrentProcess();
			for (int y = 0; y < x.Modules.Count; y++)
			{
				try
				{
					// The comparison is exact and case-sensitive, so a module path that differs
					// only in letter case is not matched and no native call is made.
					if (x.Modules[y].FileName.ToString() == e.ToString())
					{
						// ToInt32 throws OverflowException in a 64-bit process when the base
						// address does not fit in 32 bits; the catch below only handles
						// DllNotFoundException, so that exception leaves Initialize.
						p = x.Modules[y].BaseAddress.ToInt32();
						bool loaded;
						try
						{
							// DllNotFoundException means the native library file could not be
							// located; any other exception from the call propagates to the caller
							// of Initialize.
							loaded = LoadNative(e, p);
						}
						catch (DllNotFoundException)
						{
							try
							{
								bool loadedAlternate = LoadNativeAlternate(e, p);
							}
							catch (DllNotFoundException)
							{
								try
								{
									// Last resort once both entry points failed to load: the user
									// is told, the WinForms message loops are asked to close, and
									// DoEvents lets the pending messages run. The empty catch
									// keeps a failure to show the box from escaping Initialize.
									System.Windows.Forms.MessageBox.Show("Can't find native library!  Please install the  native library to your local directory or to your system(32) directory.", "'JingEngine_nat.dll' not found!");
									System.Windows.Forms.Application.Exit();
									System.Windows.Forms.Application.DoEvents();
								}
								catch
								{
								}
							}
						}
						// Only the first module whose path matches is used; the loop stops here
						// whatever the native calls returned.
						break;
					}
				}
				catch (DllNotFoundException)
				{
				}
			}
		}
	}
}
namespace ObsaDex.Jing.Engine
{

	/// <summary>
	/// Read-only pair of the status before and after a change, handed to AccountStatusChanged
	/// handlers; both values are fixed by the constructor.
	/// </summary>
	public class AccountStatusChangedArgs : System.EventArgs
	{
		private AccountStatus _oldValue;
		private AccountStatus _newValue;
		
		public AccountStatusChangedArgs(AccountStatus oldValue, AccountStatus newValue)
		{
			_oldValue = oldValue;
			_newValue = newValue;
		}

		public AccountStatus OldValue
		{
			get
			{
				return _oldValue;
			}
		}

		public AccountStatus NewValue
		{
			get
			{
				return _newValue;
			}
		}
		
		static AccountStatusChangedArgs()
		{
			return;
		}
	}

	/// <summary>
	/// Finds the account status from the master Screencast account's latest purchase record in the
	/// store. While the store can't be reached, the expiration date cached from the last record
	/// answers; without it the account is Free.
	/// </summary>
	public class AccountStatusChecker
	{

		/// <summary>
		/// Uses the real file system; the protected constructor lets a derived class supply another
		/// IFileApi for the cache file.
		/// </summary>
		public AccountStatusChecker(IPurchaseRecordQuery query) : this(query, new FileApi())
		{
		}

		protected AccountStatusChecker(IPurchaseRecordQuery query, IFileApi fileApi)
		{
			_purchaseRecordQuery = query;
			_fileApi = fileApi;
		}
		
		/// <summary>
		/// The cache path is built with string.Format from a format string and a file name, both
		/// decoded from Base64, around JingDefines.SettingsDirectory. The status starts as Free;
		/// because it is static, every checker and IsPro share one value.
		/// </summary>
		static AccountStatusChecker()
		{
			FullPathToExpirationCache = string.Format(RuntimeProtection.DecodeBase64Unicode("ewAwAH0AXAB7ADEAfQA="), JingDefines.SettingsDirectory, RuntimeProtection.DecodeBase64Unicode("LgBBAGMAYwB0AFMAdABhAHQAdQBzAA=="));
			_accountStatus = ObsaDex.Jing.Engine.AccountStatus.Free;
			return;
		}

		/// <summary>
		/// The Synchronized accessors lock the instance while the delegate is combined or removed,
		/// so concurrent subscriptions do not lose each other.
		/// </summary>
		public event AccountStatusChangedDelegate AccountStatusChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_accountStatusChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_accountStatusChanged -= value;
			}
		}

		/// <summary>
		/// Static, so it reports whatever the last CheckStatus of any checker set; before any check
		/// it is Free.
		/// </summary>
		public static bool IsPro()
		{
			return _accountStatus == AccountStatus.Pro;
		}

		public AccountStatus AccountStatus
		{
			get
			{
				return _accountStatus;
			}
			// Raises AccountStatusChanged only when the value really changes, so repeated checks
			// with the same result stay silent. The field is static but the handler list is per
			// instance, so only the checker that set the value notifies.
			private set
			{
				AccountStatus oldValue = _accountStatus;
				_accountStatus = value;
				if (oldValue != value)
				{
					OnFireAccountStatusChanged(oldValue, value);
				}
			}
		}
		
		/// <summary>
		/// Length of a Pro term counted from the purchase's DateEntered: a record entered 369 days
		/// ago is still Pro, one entered 371 days ago is Expired.
		/// </summary>
		private const double _daysInProStatus = 370d;

		/// <summary>
		/// Throws AuthenticationException when there is no master Screencast login to check with.
		/// </summary>
		public void CheckStatus()
		{
			// Both the e-mail and the auth code must be present; the store query and the cache
			// check are both keyed by the e-mail.
			if (string.IsNullOrEmpty(ScreencastCredentials.MasterEmail) || string.IsNullOrEmpty(ScreencastCredentials.MasterAuthCode))
			{
				throw new AuthenticationException("No Screencast account is signed in.");
			}
			// The store is tried first and its answer is final, even when it returns no record.
			// Only a NetworkException lets the cache answer, and only when the cache also gives
			// nothing does the status become Free.
			if (!TryUpdateStatusFromWebStore() && !TryUpdateStatusFromLocalCache())
			{
				UpdateStatusWithDefaultValue();
			}
		}

		/// <summary>
		/// Only NetworkException counts as the store being unreachable; any other exception from
		/// the query leaves CheckStatus.
		/// </summary>
		private bool TryUpdateStatusFromWebStore()
		{
			PurchaseRecord record;
			try
			{
				record = GetLatestPurchaseRecord();
			}
			catch (NetworkException)
			{
				return false;
			}
			UpdateStatusFromRecord(record);
			return true;
		}

		/// <summary>
		/// A cache file that cannot be parsed is deleted so it is not read again. A cache written
		/// for a different e-mail is ignored but left on disk.
		/// </summary>
		private bool TryUpdateStatusFromLocalCache()
		{
			ExpirationInfo info;
			try
			{
				info = GetLocalExpirationInfo();
			}
			catch (BadXmlExpirationInfoException)
			{
				DeleteExpirationCache();
				return false;
			}
			if (info == null || info.Email != ScreencastCredentials.MasterEmail)
			{
				return false;
			}
			UpdateStatusFromLocalCache(info);
			return true;
		}

		private PurchaseRecord GetLatestPurchaseRecord()
		{
			return _purchaseRecordQuery.GetLatestRecord(ScreencastCredentials.MasterEmail);
		}

		/// <summary>
		/// No record means never bought (Free); a refund means Kicked. Both remove the cache so
		/// that a later offline check cannot find an old expiration. For any other record the cache
		/// is rewritten first, so even an Expired record leaves a cache that later reads as
		/// Expired.
		/// </summary>
		private void UpdateStatusFromRecord(PurchaseRecord record)
		{
			if (record == null)
			{
				DeleteExpirationCache();
				AccountStatus = AccountStatus.Free;
			}
			else if (record.IsRefund)
			{
				DeleteExpirationCache();
				AccountStatus = AccountStatus.Kicked;
			}
			else
			{
				WriteExpirationCache(record);
				// Compares the ticks of DateEntered plus 370 days with DateTime.UtcNow; the Kind
				// of DateEntered is not looked at.
				AccountStatus = record.DateEntered.AddDays(_daysInProStatus) > DateTime.UtcNow ? AccountStatus.Pro : AccountStatus.Expired;
			}
		}

		private void UpdateStatusWithDefaultValue()
		{
			AccountStatus = AccountStatus.Free;
		}

		private void DeleteExpirationCache()
		{
			if (_fileApi.File_Exists(FullPathToExpirationCache))
			{
				_fileApi.File_Delete(FullPathToExpirationCache);
			}
		}

		/// <summary>
		/// Stores the expiry date (DateEntered plus 370 days) rather than the purchase date.
		/// File_Create replaces an existing cache, and the nested using blocks dispose the writer
		/// first, flushing it before the stream closes.
		/// </summary>
		private void WriteExpirationCache(PurchaseRecord record)
		{
			ExpirationInfo info = new ExpirationInfo(ScreencastCredentials.MasterEmail, record.DateEntered.AddDays(_daysInProStatus));
			using (Stream stream = _fileApi.File_Create(FullPathToExpirationCache))
			using (XmlWriter writer = XmlWriter.Create(stream))
			{
				ExpirationInfo.ToXml(info, writer);
			}
		}

		/// <summary>
		/// Null when there is no file. A malformed file surfaces as BadXmlExpirationInfoException
		/// from FromXml, which TryUpdateStatusFromLocalCache turns into a deleted cache.
		/// </summary>
		private ExpirationInfo GetLocalExpirationInfo()
		{
			if (!_fileApi.File_Exists(FullPathToExpirationCache))
			{
				return null;
			}
			using (Stream stream = _fileApi.File_Read(FullPathToExpirationCache))
			using (XmlReader reader = XmlReader.Create(stream))
			{
				return ExpirationInfo.FromXml(reader);
			}
		}

		private void UpdateStatusFromLocalCache(ExpirationInfo info)
		{
			// Same rule as for a live record: a cached expiry later than now is Pro, anything else
			// Expired.
			AccountStatus = info.ExpirationDate > DateTime.UtcNow ? AccountStatus.Pro : AccountStatus.Expired;
		}

		/// <summary>
		/// The delegate is copied to a local first so that a handler removed on another thread
		/// between the null check and the call cannot make the call fail.
		/// </summary>
		private void OnFireAccountStatusChanged(AccountStatus oldValue, AccountStatus newValue)
		{
			AccountStatusChangedDelegate handler = _accountStatusChanged;
			if (handler != null)
			{
				handler(this, new AccountStatusChangedArgs(oldValue, newValue));
			}
		}

		private AccountStatusChangedDelegate _accountStatusChanged;

		private IPurchaseRecordQuery _purchaseRecordQuery;

		protected IFileApi _fileApi;

		public static readonly string FullPathToExpirationCache;

		protected static AccountStatus _accountStatus;
	}

	/// <summary>
	/// Colour of the arrow tool, red until loaded otherwise, saved as the DrawColor attribute of an
	/// ArrowSettings element.
	/// </summary>
	public class ArrowSettings
	{
		
		public ArrowSettings()
		{
		}

		public Color DrawColor
		{
			get
			{
				return _drawColor;
			}
			set
			{
				_drawColor = value;
			}
		}

		public void SaveSettings(XmlWriter writer)
		{
			writer.WriteStartElement("ArrowSettings");
			writer.WriteAttributeString("DrawColor", PaintToolSettings.ColorToString(_drawColor));
			writer.WriteEndElement();
		}

		/// <summary>
		/// Passes the current colour along with the attribute name, so that ReadColor has a value
		/// to return when it does not take one from the element.
		/// </summary>
		public void LoadSettings(XPathNavigator navigator)
		{
			_drawColor = PaintToolSettings.ReadColor(navigator, "DrawColor", _drawColor);
		}
		
		private Color _drawColor = Colors.Red;
		
		static ArrowSettings()
		{
			return;
		}
	}

	/// <summary>
	/// Pairs a YouTube entry with the kind of work done on it; Upload is the only kind the enum
	/// has.
	/// </summary>
	public class AsyncTaskId
	{

		internal AsyncTaskId(YouTubeEntry entry, AsyncTaskId.TaskType task)
		{
			_youTubeEntry = entry;
			_task = task;
		}

		public YouTubeEntry Entry
		{
			get
			{
				return _youTubeEntry;
			}
		}

		public TaskType Task
		{
			get
			{
				return _task;
			}
		}
		
		static AsyncTaskId()
		{
			return;
		}

		private YouTubeEntry _youTubeEntry;

		private AsyncTaskId.TaskType _task;

		public enum TaskType
		{
			Upload
		}
	}

	/// <summary>
	/// Thrown by AccountStatusChecker.CheckStatus when no master login exists;
	/// CommunicationManager.ShareAsync catches it from a target's HardValidateCredentials to ask
	/// for a login. It has the serialization constructor that [Serializable] exceptions need.
	/// </summary>
	[Serializable]
	public class AuthenticationException : System.Exception
	{

		public AuthenticationException()
		{
		}

		public AuthenticationException(string message) : base(message)
		{
		}

		public AuthenticationException(string message, System.Exception inner) : base(message, inner)
		{
		}

		protected AuthenticationException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		
		static AuthenticationException()
		{
			return;
		}
	}

	/// <summary>
	/// Carries a value of type T next to the wrapped exception, in the public field ExceptionData.
	/// </summary>
	public class BackgroundThreadException<T> : System.Exception
	{
		
		public BackgroundThreadException(string message, System.Exception innerException, T exceptionData) : base(message, innerException)
		{
			
			this.ExceptionData = exceptionData;
			return;
		}
		
		public T ExceptionData;
		
		static BackgroundThreadException()
		{
			return;
		}
	}

	public class BadCipherException : Exception
	{
		
		public BadCipherException(string message, Exception innerException) : base(message, innerException)
		{
		}
		
		static BadCipherException()
		{
			return;
		}
	}

	/// <summary>
	/// Thrown by ExpirationInfo.FromXml for a cache that is not a well-formed ExpirationInfo
	/// element; AccountStatusChecker deletes the cache file when it sees it.
	/// </summary>
	public class BadXmlExpirationInfoException : System.Exception
	{

		public BadXmlExpirationInfoException()
		{
		}

		public BadXmlExpirationInfoException(string message) : base(message)
		{
		}

		public BadXmlExpirationInfoException(string message, System.Exception innerException) : base(message, innerException)
		{
		}
		
		static BadXmlExpirationInfoException()
		{
			return;
		}
	}

	/// <summary>
	/// Edits the target-button list it is given in place, so the caller's collection and anything
	/// bound to it see every change. After each add or remove, the UI's CanAddButton is set to
	/// whether fewer than MAX_BUTTONS buttons remain.
	/// </summary>
	public class ButtonBarSetupImpl : IButtonBarSetupImpl
	{

		public ButtonBarSetupImpl(IButtonBarSetupUI ui, ObservableCollection<TargetButtonImpl> targetButtonList)
		{
			_ui = ui;
			_buttons = targetButtonList;
			// The list may arrive already full, so the UI flag is computed at once.
			CheckMaxButtons();
		}

		/// <summary>
		/// Add does not refuse a ninth button itself; only CanAddButton, recomputed afterwards,
		/// reflects the limit.
		/// </summary>
		private void Add(TargetButtonImpl targetButton)
		{
			_buttons.Add(targetButton);
			CheckMaxButtons();
		}

		private void CheckMaxButtons()
		{
			_ui.CanAddButton = _buttons.Count < MAX_BUTTONS;
		}

		/// <summary>
		/// The count does not change, so the limit is not rechecked. If toBeReplaced is not in the
		/// list, IndexOf returns -1 and the indexer throws ArgumentOutOfRangeException.
		/// </summary>
		private void Replace(TargetButtonImpl toBeReplaced, TargetButtonImpl newTargetButton)
		{
			_buttons[IndexOf(toBeReplaced)] = newTargetButton;
		}

		private void RemoveAt(int index)
		{
			_buttons.RemoveAt(index);
			CheckMaxButtons();
		}

		/// <summary>
		/// By reference: two buttons may be equal (same name and target) and still be two entries.
		/// </summary>
		private int IndexOf(TargetButtonImpl targetButton)
		{
			for (int i = 0; i < _buttons.Count; i++)
			{
				if (ReferenceEquals(_buttons[i], targetButton))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// ObservableCollection.Move raises a single Move notification; the count is unchanged.
		/// Indices outside the list throw ArgumentOutOfRangeException.
		/// </summary>
		public void MoveButton(int from, int to)
		{
			_buttons.Move(from, to);
		}

		public void Delete(TargetButtonImpl targetButton)
		{
			// Deletes only when the confirmation returns true; false or null (closed without
			// choosing) keeps the button.
			if (_ui.CreateDeleteButtonConfirmation().ShowDialog() == true)
			{
				RemoveAt(IndexOf(targetButton));
			}
		}

		public void Edit(TargetButtonImpl targetButton)
		{
			IEditTargetButtonDlg dialog = _ui.CreateEditTargetButtonDlg(targetButton);
			// The dialog returns a new button object, which replaces the old one at the same
			// position by reference; a cancelled dialog leaves the list untouched.
			if (dialog.ShowDialog() == true)
			{
				Replace(targetButton, dialog.TargetButton);
			}
		}

		public void New()
		{
			// Null tells the dialog there is no existing button to start from.
			IEditTargetButtonDlg dialog = _ui.CreateEditTargetButtonDlg(null);
			if (dialog.ShowDialog() == true)
			{
				Add(dialog.TargetButton);
			}
		}
		
		/// <summary>
		/// With seven buttons CanAddButton is true; adding the eighth makes it false, and deleting
		/// any one makes it true again.
		/// </summary>
		protected const int MAX_BUTTONS = 8;
		
		protected IButtonBarSetupUI _ui;
		
		protected ObservableCollection<TargetButtonImpl> _buttons;
		
		static ButtonBarSetupImpl()
		{
			return;
		}
	}

	/// <summary>
	/// The WPF clipboard; a clipboard another program holds throws ExternalException.
	/// </summary>
	public class ClipboardPutter : IClipboardPutter
	{
		public ClipboardPutter()
		{
		}
		
		public void SetText(string text)
		{
			Clipboard.SetText(text);
		}

		public void SetImage(BitmapSource image)
		{
			Clipboard.SetImage(image);
		}

		/// <summary>
		/// The path goes on the clipboard as a one-entry file drop list, so the clipboard carries
		/// the file itself rather than its path as text.
		/// </summary>
		public void SetFile(string path)
		{
			System.Collections.Specialized.StringCollection files = new System.Collections.Specialized.StringCollection();
			files.Add(path);
			Clipboard.SetFileDropList(files);
		}
		
		static ClipboardPutter()
		{
			return;
		}
	}

	/// <summary>
	/// Shares history items to their targets on a background worker, one at a time, and deletes them
	/// from their targets on the caller's thread. The share events come on the thread that called
	/// ShareAsync when it has a SynchronizationContext (the UI thread), on a pool thread otherwise.
	/// </summary>
	public class CommunicationManager
	{
		public CommunicationManager()
		{
			// Sharing starts enabled. One worker is reused for every upload, which is why
			// ShareAsync can refuse a second upload through IsBusy.
			_isSharingEnabled = true;
			_uploadBackgroundWorker = new BackgroundWorker();
			_uploadBackgroundWorker.WorkerReportsProgress = true;
			_uploadBackgroundWorker.DoWork += BackgroundShareDoWork;
			_uploadBackgroundWorker.ProgressChanged += BackgroundShareProgressChanged;
			_uploadBackgroundWorker.RunWorkerCompleted += BackgroundShareCompleted;
		}
		
		static CommunicationManager()
		{
			// Version written by SaveSettings; LoadSettings refuses a saved Version greater than
			// this one.
			CommunicationManager._currentVersion = 1u;
			return;
		}

		/// <summary>
		/// After the servers refused this version: ShareAsync throws InvalidVersionException from now on.
		/// </summary>
		public void DisableSharing()
		{
			_isSharingEnabled = false;
		}

		/// <summary>
		/// The upload stops at the target's next progress report, and completes with ShareCanceledException.
		/// </summary>
		public void CancelUpload()
		{
			_cancelCurrentUpload = true;
		}

		/// <summary>
		/// On the worker: stops a canceled upload, else hands the progress to ShareProgressEvent.
		/// </summary>
		protected void TargetProgressChangedHandler(object sender, TransferProgressEventArgs e)
		{
			// Thrown on the worker thread from inside the target's upload, so it ends the upload
			// and reaches BackgroundShareCompleted as e.Error.
			if (_cancelCurrentUpload)
			{
				throw new ShareCanceledException("The upload was canceled.");
			}
			// Multiplying before dividing keeps the integer division from rounding to zero: 512 of
			// 2048 bytes gives 51200 / 2048 = 25. A total of 0 gives 0 instead of a division by
			// zero.
			int percent = e.TotalBytesToTransfer > 0 ? (int)(100 * e.BytesTransfered / e.TotalBytesToTransfer) : 0;
			// ReportProgress passes the event args as UserState to BackgroundShareProgressChanged,
			// which the worker raises on the thread that started it.
			_uploadBackgroundWorker.ReportProgress(percent, e);
		}

		private void BackgroundShareProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			if (ShareProgressEvent != null)
			{
				// _itemBeingShared is set before the worker starts and only replaced by the next
				// ShareAsync, so during an upload it is the item being uploaded.
				ShareProgressEvent(_itemBeingShared.ShareTarget, (TransferProgressEventArgs)e.UserState);
			}
		}

		/// <summary>
		/// True once the master Screencast account has an auth code.
		/// </summary>
		public bool HasJingAccount
		{
			get
			{
				return !string.IsNullOrEmpty(ScreencastCredentials.MasterAuthCode);
			}
		}

		public bool HasShared
		{
			get
			{
				return _hasShared;
			}
			set
			{
				_hasShared = value;
			}
		}

		/// <summary>
		/// Asks for the target's login through CredentialsRequiredEvent; throws origException when
		/// nobody asks or the user canceled.
		/// </summary>
		protected void PromptForLoginCredentials(IShareTarget shareTarget, System.Exception origException)
		{
			// Canceled starts true, so with no handler, or a handler that leaves it unchanged, the
			// original exception is rethrown. A handler has to set it to false for ShareAsync to
			// validate the credentials again.
			CredentialsRequiredEventArgs args = new CredentialsRequiredEventArgs(shareTarget);
			args.Canceled = true;
			if (CredentialsRequiredEvent != null)
			{
				CredentialsRequiredEvent(this, args);
			}
			if (args.Canceled)
			{
				// ExceptionDispatchInfo.Throw rethrows the caught exception with its original
				// stack trace intact.
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(origException);
			}
		}

		/// <summary>
		/// Checks the target's login (asking for it until it is good or the user cancels: then
		/// AuthenticationException), then uploads the item on the worker; ShareCompletedEvent tells
		/// how it ended. Throws InvalidOperationException while another upload runs.
		/// </summary>
		public void ShareAsync(IHistoryItem item)
		{
			// A version refusal is reported before the busy check, so callers see
			// InvalidVersionException even while an upload is running.
			if (!_isSharingEnabled)
			{
				throw new InvalidVersionException("Sharing is disabled until this version is updated.");
			}
			if (_uploadBackgroundWorker.IsBusy)
			{
				throw new InvalidOperationException("Another capture is being shared.");
			}
			IShareTarget target = item.ShareTarget;
			// Repeats until HardValidateCredentials passes. Only AuthenticationException leads to
			// a prompt; any other exception from the validation leaves ShareAsync before anything
			// starts.
			while (true)
			{
				try
				{
					target.HardValidateCredentials();
					break;
				}
				catch (AuthenticationException ex)
				{
					PromptForLoginCredentials(target, ex);
				}
			}
			// Both are set before RunWorkerAsync, so the progress and completion handlers find the
			// item. Resetting the flag keeps a cancel aimed at an earlier upload from stopping
			// this one.
			_itemBeingShared = item;
			_cancelCurrentUpload = false;
			// Subscribed for each upload and removed in BackgroundShareCompleted, so a target
			// shared several times does not report progress more than once.
			target.ProgressChanged += TargetProgressChangedHandler;
			_uploadBackgroundWorker.RunWorkerAsync(item);
		}

		/// <summary>
		/// Runs on a pool thread. Anything Share throws, including ShareCanceledException from the
		/// progress handler, becomes e.Error in BackgroundShareCompleted.
		/// </summary>
		private void BackgroundShareDoWork(object sender, DoWorkEventArgs e)
		{
			((IHistoryItem)e.Argument).Share();
		}

		private void BackgroundShareCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			IHistoryItem item = _itemBeingShared;
			// Unsubscribed before anything else, also for failed and canceled uploads.
			item.ShareTarget.ProgressChanged -= TargetProgressChangedHandler;
			// A version refusal from one upload disables every later ShareAsync, not just this
			// item.
			if (e.Error is InvalidVersionException)
			{
				DisableSharing();
			}
			if (ShareCompletedEvent != null)
			{
				ShareCompletedEventArgs args = new ShareCompletedEventArgs();
				args.Item = item;
				args.Error = e.Error;
				ShareCompletedEvent(this, args);
			}
		}

		/// <summary>
		/// Deletes each item from its target; an item a target refused comes back as an
		/// UndeletableItem with the reason. A network or version error stops the deletes (and is
		/// thrown) after DeleteCompletedEvent told those done.
		/// </summary>
		public void Delete(List<IHistoryItem> historyItemsToDelete)
		{
			DeleteCompletedEventArgs args = new DeleteCompletedEventArgs();
			try
			{
				foreach (IHistoryItem item in historyItemsToDelete)
				{
					try
					{
						item.DeleteFromTarget();
						args.ItemsDeleted.Add(item);
					}
					catch (Exception ex) when (!(ex is NetworkException || ex is InvalidVersionException))
					{
						args.ItemsNotDeleted.Add(new UndeletableItem(item, ex.Message));
					}
				}
			}
			finally
			{
				if (DeleteCompletedEvent != null)
				{
					DeleteCompletedEvent(this, args);
				}
			}
		}

		/// <summary>
		/// Reads HasShared and the master Screencast account from the CommunicationManager element.
		/// </summary>
		public void LoadSettings(XPathNavigator navigator)
		{
			// A missing Version is taken as current. XmlConvert.ToUInt32 throws FormatException or
			// OverflowException for text that is not an unsigned 32-bit number.
			string version = navigator.GetAttribute("Version", string.Empty);
			if (version.Length > 0 && XmlConvert.ToUInt32(version) > CommunicationManager._currentVersion)
			{
				throw new FutureVersionException("The share settings were saved by a newer version.");
			}
			string hasShared = navigator.GetAttribute("HasShared", string.Empty);
			// A missing attribute reads as false; XmlConvert.ToBoolean accepts "true", "false",
			// "1" and "0" and throws FormatException for anything else.
			_hasShared = hasShared.Length > 0 && XmlConvert.ToBoolean(hasShared);
			// A relative path, meaning the ScreencastMaster child of the current element. Without
			// that child the master credentials stay as they were.
			XPathNavigator master = navigator.SelectSingleNode("ScreencastMaster");
			if (master != null)
			{
				ScreencastCredentials.LoadMasterCredentials(master);
			}
		}

		/// <summary>
		/// Keeps targetButtons as the list SaveSettings writes, and, when navigator is not null, reads
		/// the settings and adds the saved buttons to the list.
		/// </summary>
		public void LoadSettings(XPathNavigator navigator, ObservableCollection<TargetButtonImpl> targetButtons)
		{
			// Kept even when navigator is null, so a first run with no saved settings still saves
			// the buttons the caller adds later.
			_targetButtons = targetButtons;
			if (navigator == null)
			{
				return;
			}
			LoadSettings(navigator);
			// Each TargetButton child of this element. A button without a ShareTarget/@Type
			// attribute gets a null target and is skipped by AddTargetToList.
			foreach (XPathNavigator buttonNav in navigator.Select("TargetButton"))
			{
				XPathNavigator type = buttonNav.SelectSingleNode("ShareTarget/@Type");
				AddTargetToList(buttonNav, "ShareTarget", type == null ? null : ShareTargetFactory.CreateShareTarget(type.Value), targetButtons);
			}
		}

		/// <summary>
		/// xNav is a saved button whose target lies in its child element tagName; target is a blank
		/// target of the saved type, null for a type this version does not know (the button is left out).
		/// </summary>
		private void AddTargetToList(XPathNavigator xNav, string tagName, IShareTarget target, ObservableCollection<TargetButtonImpl> targetButtons)
		{
			if (target != null)
			{
				target.LoadFromXml(xNav.SelectSingleNode(tagName));
				// A missing Name or IconKey attribute reads as an empty string, since
				// XPathNavigator.GetAttribute returns "" for an absent attribute.
				targetButtons.Add(new TargetButtonImpl(xNav.GetAttribute("Name", string.Empty), xNav.GetAttribute("IconKey", string.Empty), target));
			}
		}

		/// <summary>
		/// Writes the Version, HasShared, the master credentials and every button inside one
		/// CommunicationManager element; LoadSettings reads these back from the same element, the
		/// buttons as its TargetButton children.
		/// </summary>
		public void SaveSettings(XmlWriter writer)
		{
			writer.WriteStartElement("CommunicationManager");
			writer.WriteAttributeString("Version", XmlConvert.ToString(CommunicationManager._currentVersion));
			writer.WriteAttributeString("HasShared", XmlConvert.ToString(_hasShared));
			ScreencastCredentials.SaveMasterCredentials(writer);
			// Null until LoadSettings with a button list has run; until then no buttons are
			// written.
			if (_targetButtons != null)
			{
				foreach (TargetButtonImpl button in _targetButtons)
				{
					button.SaveSettings(writer);
				}
			}
			writer.WriteEndElement();
		}
		
		protected static uint _currentVersion;
		
		private BackgroundWorker _uploadBackgroundWorker;
		
		private bool _isSharingEnabled;
		
		/// <summary>
		/// Written by CancelUpload on the caller's thread and read by the progress handler on the
		/// worker; volatile makes the worker see the new value.
		/// </summary>
		private volatile bool _cancelCurrentUpload;
		
		private IHistoryItem _itemBeingShared;
		
		private bool _hasShared;
		
		private ObservableCollection<TargetButtonImpl> _targetButtons;
		
		/// <summary>
		/// Public delegate fields rather than events, so any holder of the manager can also invoke
		/// them or replace every handler at once.
		/// </summary>
		public System.EventHandler<CredentialsRequiredEventArgs> CredentialsRequiredEvent;
		
		public System.EventHandler<DeleteCompletedEventArgs> DeleteCompletedEvent;
		
		public System.EventHandler<ShareCompletedEventArgs> ShareCompletedEvent;
		
		public System.EventHandler<TransferProgressEventArgs> ShareProgressEvent;
	}

	/// <summary>
	/// Base for a stored capture: a media file and an optional preview file in the data store, both
	/// named after a GUID, with XML metadata. The thumbnail and file size are read lazily from
	/// those files.
	/// </summary>
	public abstract class ContentDocumentBase : IContentDocument, System.ComponentModel.INotifyPropertyChanged
	{
		
		/// <summary>
		/// Thumbnail width cap: a 1000-pixel-wide frame is scaled by 200/1000 = 0.2 in both
		/// directions, while frames 200 pixels wide or narrower are used as they are.
		/// </summary>
		public const int MaxThumbnailPixelWidth = 200;
		
		/// <summary>
		/// A new document with its own id in the data store; LoadFromXml fills in a stored one.
		/// </summary>
		protected ContentDocumentBase()
		{
			// InitializeContentType runs first because SetPaths reads the extensions a derived
			// class sets there. It runs before the derived constructor's body, so it cannot use
			// fields that constructor assigns.
			InitializeContentType();
			_mediaIdInDataStore = Guid.NewGuid();
			// Local time; Save writes it with RoundtripKind, so the Local kind survives a reload.
			_dateCreated = DateTime.Now;
			_baseDirectoryLocation = HistoryItemBase.DataStoreDirectory;
			SetPaths();
		}

		public ContentDocumentBase(BitmapSource initialFrame) : this()
		{
			// The frame is only held in memory and NeedsPersisting is set; nothing is written to
			// disk until a derived class saves it.
			InitializeContentDocument(initialFrame);
		}
		
		static ContentDocumentBase()
		{
			// One IFileApi shared by every document.
			ContentDocumentBase._fileApi = new FileApi();
			return;
		}

		private void InitializeContentDocument(BitmapSource initialFrame)
		{
			_imageBitmap = initialFrame;
			_mediaWidth = initialFrame.PixelWidth;
			_mediaHeight = initialFrame.PixelHeight;
			_needsPersisting = true;
		}

		protected BitmapSource CreateThumbnailFromFirstFrame()
		{
			BitmapSource frame = GetFirstFrameImage();
			// Null when there is no first frame. A frame that is already narrow enough is returned
			// as it is, not copied.
			if (frame == null || frame.PixelWidth <= MaxThumbnailPixelWidth)
			{
				return frame;
			}
			double scale = (double)MaxThumbnailPixelWidth / frame.PixelWidth;
			// A copy of the scaled pixels, so the thumbnail does not hold on to the full frame.
			WriteableBitmap thumbnail = new WriteableBitmap(new TransformedBitmap(frame, new ScaleTransform(scale, scale)));
			// Freezing makes the bitmap read-only and usable from threads other than the one that
			// made it.
			thumbnail.Freeze();
			return thumbnail;
		}

		/// <summary>
		/// Reads the image at once, so that the file stays free to be deleted; null when there is no file.
		/// </summary>
		protected BitmapFrame DecodeBitmap(string filePath)
		{
			if (!_fileApi.File_Exists(filePath))
			{
				return null;
			}
			using (Stream stream = _fileApi.File_Read(filePath))
			{
				BitmapFrame frame = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
				// Frozen so the decoded frame can be handed to other threads.
				frame.Freeze();
				return frame;
			}
		}

		protected void SaveAsPng(BitmapSource image, string filePath)
		{
			// The source becomes the encoder's only frame; File_Create replaces any existing file
			// at filePath.
			PngBitmapEncoder encoder = new PngBitmapEncoder();
			encoder.Frames.Add(BitmapFrame.Create(image));
			using (Stream stream = _fileApi.File_Create(filePath))
			{
				encoder.Save(stream);
			}
		}

		protected string GenerateFullPathToMediaFile()
		{
			// The file name is the id followed by the extension, for example <base>\<id>.png for
			// the extension ".png".
			return Path.Combine(_baseDirectoryLocation, _mediaIdInDataStore.ToString() + _mediaFileExtension);
		}

		/// <summary>
		/// The files are named after the id; a document without a preview extension previews its media file.
		/// </summary>
		protected void SetPaths()
		{
			_fullPathToMediaFile = GenerateFullPathToMediaFile();
			// With a preview extension the preview sits beside the media file as
			// <id>_preview<ext>.
			_fullPathToPreviewFile = _previewFileExtension == null ? _fullPathToMediaFile
				: Path.Combine(_baseDirectoryLocation, _mediaIdInDataStore.ToString() + "_preview" + _previewFileExtension);
		}

		/// <summary>
		/// Makes this new document a copy of another one's media (and preview) file under its own id.
		/// </summary>
		protected void CopyMediaOf(ContentDocumentBase source)
		{
			// The size comes along, but this document keeps its own id and creation date.
			// File_Copy overwrites, and the preview copy is skipped when this document previews
			// its media file or the source has no preview file on disk.
			_mediaFileExtension = source._mediaFileExtension;
			_mediaWidth = source._mediaWidth;
			_mediaHeight = source._mediaHeight;
			SetPaths();
			_fileApi.File_Copy(source._fullPathToMediaFile, _fullPathToMediaFile);
			if (_fullPathToPreviewFile != _fullPathToMediaFile && _fileApi.File_Exists(source._fullPathToPreviewFile))
			{
				_fileApi.File_Copy(source._fullPathToPreviewFile, _fullPathToPreviewFile);
			}
		}

		/// <summary>
		/// Must set _mediaFileExtension, and may set _previewFileExtension, before SetPaths uses
		/// them in the constructor.
		/// </summary>
		protected abstract void InitializeContentType();

		protected abstract BitmapSource GetFirstFrameImage();

		public string MediaIdInDataStore
		{
			get
			{
				return _mediaIdInDataStore.ToString();
			}
		}

		public string MediaFileExtension
		{
			get
			{
				return _mediaFileExtension;
			}
		}

		public DateTime DateCreated
		{
			get
			{
				return _dateCreated;
			}
		}

		public long MediaFileSizeInBytes
		{
			get
			{
				// Read from disk once and cached; 0 means "not read yet", so a missing or empty
				// file is looked up again on every get.
				if (_mediaFileSizeInBytes == 0L && _fileApi.File_Exists(_fullPathToMediaFile))
				{
					_mediaFileSizeInBytes = _fileApi.File_Length(_fullPathToMediaFile);
				}
				return _mediaFileSizeInBytes;
			}
		}

		public string FullPathToMediaFile
		{
			get
			{
				return _fullPathToMediaFile;
			}
		}

		public string FullPathToPreviewFile
		{
			get
			{
				return _fullPathToPreviewFile;
			}
		}

		public string BaseDirectoryLocation
		{
			get
			{
				return _baseDirectoryLocation;
			}
		}

		public Size MediaDimensions
		{
			get
			{
				// A new Size built from the two fields on every get; the setter raises
				// PropertyChanged for MediaDimensions.
				return new Size(_mediaWidth, _mediaHeight);
			}
			set
			{
				_mediaWidth = value.Width;
				_mediaHeight = value.Height;
				OnPropertyChanged("MediaDimensions");
			}
		}

		public BitmapSource Thumbnail
		{
			get
			{
				// Made on first read and kept from then on; while the first frame is null, each
				// read tries again.
				if (_thumbnail == null)
				{
					_thumbnail = CreateThumbnailFromFirstFrame();
				}
				return _thumbnail;
			}
		}

		/// <summary>
		/// Writes the document's element; a derived document writes its files first.
		/// </summary>
		public virtual void Save(XmlWriter writer)
		{
			writer.WriteStartElement("ContentDocument");
			// Invariant culture, so the number is written the same way on every locale.
			writer.WriteAttributeString("Version", s_currentVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));
			writer.WriteAttributeString("MediaId", MediaIdInDataStore);
			writer.WriteAttributeString("MediaFileExtension", _mediaFileExtension);
			writer.WriteAttributeString("DateCreated", XmlConvert.ToString(_dateCreated, XmlDateTimeSerializationMode.RoundtripKind));
			writer.WriteAttributeString("Width", XmlConvert.ToString(_mediaWidth));
			writer.WriteAttributeString("Height", XmlConvert.ToString(_mediaHeight));
			writer.WriteEndElement();
			// Cleared only after the element has been written, so a write that throws leaves
			// NeedsPersisting true.
			_needsPersisting = false;
		}

		public void DeleteContent()
		{
			// When the preview path is the media path, the second check finds the file already
			// gone and skips it.
			foreach (string file in new string[] { _fullPathToMediaFile, _fullPathToPreviewFile })
			{
				if (_fileApi.File_Exists(file))
				{
					_fileApi.File_Delete(file);
				}
			}
		}

		public Stream MediaStream
		{
			get
			{
				// Every get opens a new read stream, which the caller must dispose.
				return _fileApi.File_Read(_fullPathToMediaFile);
			}
		}

		/// <summary>
		/// True while the document holds an image not yet written to its file.
		/// </summary>
		public bool NeedsPersisting
		{
			get
			{
				return _needsPersisting;
			}
		}

		/// <summary>
		/// Reads the element written by Save; the navigator is on it.
		/// </summary>
		public void LoadFromXml(XPathNavigator nav)
		{
			// Guid.Parse throws FormatException for a missing or malformed MediaId; the date and
			// the two sizes throw the same way through XmlConvert. The Version attribute is not
			// read.
			_mediaIdInDataStore = Guid.Parse(nav.GetAttribute("MediaId", string.Empty));
			_mediaFileExtension = nav.GetAttribute("MediaFileExtension", string.Empty);
			_dateCreated = XmlConvert.ToDateTime(nav.GetAttribute("DateCreated", string.Empty), XmlDateTimeSerializationMode.RoundtripKind);
			_mediaWidth = XmlConvert.ToDouble(nav.GetAttribute("Width", string.Empty));
			_mediaHeight = XmlConvert.ToDouble(nav.GetAttribute("Height", string.Empty));
			// Paths are rebuilt from the loaded id; _baseDirectoryLocation stays the data store
			// directory set by the constructor.
			SetPaths();
			_needsPersisting = false;
		}

		public event PropertyChangedEventHandler PropertyChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_propertyChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_propertyChanged -= value;
			}
		}

		protected void OnPropertyChanged(string propertyName)
		{
			if (_propertyChanged != null)
			{
				_propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Makes a new document of the same concrete kind around another image.
		/// </summary>
		public abstract IContentDocument CreateSimilarContentDocument(BitmapSource image);

		protected const uint s_currentVersion = 1u;
		
		protected static IFileApi _fileApi;
		
		protected BitmapSource _imageBitmap;

		protected BitmapSource _thumbnail;
		
		protected string _mediaFileExtension;
		
		protected string _previewFileExtension;
		
		protected DateTime _dateCreated;
		
		protected Guid _mediaIdInDataStore;
		
		private long _mediaFileSizeInBytes;
		
		protected string _fullPathToMediaFile;
		
		protected string _fullPathToPreviewFile;
		
		protected string _baseDirectoryLocation;
		
		// Two numbers rather than a Size, so that a document can be loaded without the WPF
		// assemblies; MediaDimensions converts.
		protected double _mediaWidth;

		protected double _mediaHeight;
		
		protected bool _needsPersisting;
		
		private PropertyChangedEventHandler _propertyChanged;
	}

	/// <summary>
	/// Credentials of the copy target: nothing to store but the versioned start element, so every
	/// instance is interchangeable.
	/// </summary>
	public class CopyCredentials : ShareCredentialsBase
	{
		
		public CopyCredentials()
		{
		}
		
		static CopyCredentials()
		{
			CopyCredentials._currentVersion = 1u;
			return;
		}

		protected override uint CurrentVersion
		{
			get
			{
				return CopyCredentials._currentVersion;
			}
		}

		public override void LoadSettings(XPathNavigator navigator)
		{
			// Only checks the element's version and presence; there are no values to read.
			CheckVersionAndForNull(navigator);
		}

		public override void SaveSettings(XmlWriter writer)
		{
			WriteStartElement(writer);
			writer.WriteEndElement();
		}

		public override IShareCredentials Clone()
		{
			return new CopyCredentials();
		}

		public override bool IsSameUploadDestination(IShareCredentials creds)
		{
			return creds is CopyCredentials;
		}

		public override string GetUsageDataShareType()
		{
			// Usage data records an image share type whatever the captured content is.
			return ShareReturnType.Image.ToString();
		}

		/// <summary>
		/// Copy credentials hold no values, so any two are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			return obj is CopyCredentials;
		}

		/// <summary>
		/// A constant hash matches Equals, under which all instances are equal.
		/// </summary>
		public override int GetHashCode()
		{
			return 0;
		}
		
		protected static uint _currentVersion;
	}

	/// <summary>
	/// Share target that sends nothing anywhere: its upload reports completion at once, and the
	/// capture itself is put on the clipboard by the Put...OnClipboard methods.
	/// </summary>
	public class CopyTarget : ShareTargetBase
	{
		
		public CopyTarget()
		{
		}

		public override IShareCredentials Credentials
		{
			get
			{
				return _credentials;
			}
			set
			{
				// The cast throws InvalidCastException when credentials of another target are
				// assigned.
				_credentials = (CopyCredentials)value;
			}
		}

		/// <summary>
		/// Copy needs no login, so a prompt is always canceled.
		/// </summary>
		public override bool PromptForCredentials(ILoginManager loginMgr)
		{
			return true;
		}

		/// <summary>
		/// Nothing was sent anywhere, so there is nothing to delete.
		/// </summary>
		public override void DeleteItem(string mediaId)
		{
		}

		/// <summary>
		/// Nothing to send: the capture goes to the clipboard when the share completes.
		/// </summary>
		public override void UploadItem(IHistoryItem item)
		{
			long size = item.MediaFileSizeInBytes;
			// Reports size of size, 100 percent: a 4096-byte file reports 4096 of 4096. The report
			// also runs CommunicationManager's cancel check once.
			OnProgressChanged(new TransferProgressEventArgs(size, size));
		}

		public override bool UploadIsCancelable()
		{
			return true;
		}

		public override void HardValidateCredentials()
		{
		}

		public override void FillInFirstCaptureToast(ICaptureToast toast)
		{
			FillInToast(toast, "ImageCopied", null);
		}

		public override void FillInCaptureToast(ICaptureToast toast)
		{
			FillInToast(toast, "ImageCopied", null);
		}

		public override void FillInClipboardErrorToast(ICaptureToast toast)
		{
			FillInToast(toast, "ImageCopiedClipboardError", null);
		}

		public override void PutImageReturnObjectOnClipboard(IClipboardPutter cb, IContentDocument doc)
		{
			// doc must be an image document, or the cast throws InvalidCastException.
			cb.SetImage(((IImageDocument)doc).Image);
		}

		public override void PutVideoReturnObjectOnClipboard(IClipboardPutter cb, IContentDocument doc)
		{
			cb.SetFile(doc.FullPathToMediaFile);
		}

		public static string DefaultButtonName
		{
			get
			{
				return "Copy";
			}
		}

		public override string GetDefaultButtonName()
		{
			return DefaultButtonName;
		}

		public override string GetDefaultIconKey()
		{
			return DefaultIconKey;
		}

		public override string GetUsageDataTargetName()
		{
			return "Copy";
		}

		protected override IShareTarget CreateInstance()
		{
			return new CopyTarget();
		}

		protected override void InitPreviewCompatibility()
		{
			// Images and videos can both be previewed for this target.
			_previewCompatibility.Add(ContentType.Image);
			_previewCompatibility.Add(ContentType.Video);
		}
		
		static CopyTarget()
		{
			return;
		}
		
		public const string DefaultIconKey = "CopyIcon";
		
		private CopyCredentials _credentials = new CopyCredentials();
	}

	/// <summary>
	/// [Serializable] with the serialization constructor, like AuthenticationException.
	/// </summary>
	[Serializable]
	public class CorruptHistoryItemException : System.Exception
	{
		
		public CorruptHistoryItemException()
		{
		}

		public CorruptHistoryItemException(string message) : base(message)
		{
		}

		public CorruptHistoryItemException(string message, System.Exception inner) : base(message, inner)
		{
		}

		protected CorruptHistoryItemException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		
		static CorruptHistoryItemException()
		{
			return;
		}
	}

	/// <summary>
	/// A target needs a login; the handler asks for it and sets Canceled when the user refused.
	/// </summary>
	public class CredentialsRequiredEventArgs : System.EventArgs
	{
		
		public CredentialsRequiredEventArgs(IShareTarget target)
		{
			_shareTarget = target;
		}

		public IShareTarget ShareTarget
		{
			get
			{
				return _shareTarget;
			}
		}

		public bool Canceled
		{
			get
			{
				return _canceled;
			}
			set
			{
				_canceled = value;
			}
		}
		
		private IShareTarget _shareTarget;
		
		/// <summary>
		/// False after construction; CommunicationManager sets it to true before raising the event,
		/// so its handlers must clear it to go on.
		/// </summary>
		private bool _canceled;
		
		static CredentialsRequiredEventArgs()
		{
			return;
		}
	}

	/// <summary>
	/// Hands on to StringCryptor, the cipher the credentials use.
	/// </summary>
	public static class Cryptographer
	{
		public static byte[] Encrypt(string password)
		{
			// A new StringCryptor for each call, so no cipher state is kept between calls.
			return new StringCryptor().Encrypt(password);
		}

		public static string Decrypt(byte[] bytes)
		{
			return new StringCryptor().Decrypt(bytes);
		}
		
		static Cryptographer()
		{
			return;
		}
	}

	/// <summary>
	/// Converts template text between the tokens a user types and the placeholders that are stored,
	/// pairing shareTokensArray[i] with replaceTokensArray[i].
	/// </summary>
	public static class CustomTemplateStringUtl
	{
		
		static CustomTemplateStringUtl()
		{
			// The two arrays must stay the same length and aligned by index, because
			// ReplaceStrings uses a match's index in one array to pick the entry from the other.
			CustomTemplateStringUtl.shareTokensArray = new string[]{RuntimeProtection.DecodeBase64Unicode("ewA="), RuntimeProtection.DecodeBase64Unicode("fQA="), RuntimeProtection.DecodeBase64Unicode(""), RuntimeProtection.DecodeBase64Unicode(""), RuntimeProtection.DecodeBase64Unicode("")};
			CustomTemplateStringUtl.replaceTokensArray = new string[]{RuntimeProtection.DecodeBase64Unicode("ewB7AA=="), RuntimeProtection.DecodeBase64Unicode("fQB9AA=="), RuntimeProtection.DecodeBase64Unicode("ewAwAH0A"), RuntimeProtection.DecodeBase64Unicode("ewAxAH0A"), RuntimeProtection.DecodeBase64Unicode("ewAyAH0A")};
			return;
		}

		/// <summary>
		/// Turns a saved template (format placeholders) back into the tokens the user types.
		/// </summary>
		public static string PrepTemplateTextForUI(string sourceString)
		{
			return ReplaceStrings(sourceString, CustomTemplateStringUtl.replaceTokensArray, CustomTemplateStringUtl.shareTokensArray);
		}

		public static string PrepTemplateTextForSaving(string sourceString)
		{
			// The reverse of PrepTemplateTextForUI: user tokens become stored placeholders.
			return ReplaceStrings(sourceString, CustomTemplateStringUtl.shareTokensArray, CustomTemplateStringUtl.replaceTokensArray);
		}

		/// <summary>
		/// One pass from the left: where lookFor[i] starts, replaceWith[i] is written instead (the
		/// first match in array order wins), so a replacement is never replaced again. Empty entries
		/// match nothing; a null source gives an empty string.
		/// </summary>
		private static string ReplaceStrings(string sourceString, string[] lookFor, string[] replaceWith)
		{
			if (sourceString == null)
			{
				return string.Empty;
			}
			StringBuilder result = new StringBuilder(sourceString.Length);
			int position = 0;
			while (position < sourceString.Length)
			{
				// Tokens are tried in array order at each position, so a token that starts with an
				// earlier one only wins if it comes first in the array.
				int match = Array.FindIndex(lookFor, token => token.Length > 0 && string.CompareOrdinal(sourceString, position, token, 0, token.Length) == 0);
				if (match < 0)
				{
					// For example, with the single pair ("ab", "X"), "aab" becomes "aX": nothing
					// matches at 0, so 'a' is copied; at 1 "ab" matches and the position jumps to
					// 3.
					result.Append(sourceString[position]);
					position++;
				}
				else
				{
					result.Append(replaceWith[match]);
					position += lookFor[match].Length;
				}
			}
			return result.ToString();
		}

		/// <summary>
		/// The bare host name of an FTP server: no spaces, no "scheme://" in front, no path after it.
		/// </summary>
		public static string FixServerAddress(string server)
		{
			string host = server.Trim();
			int scheme = host.IndexOf("://", StringComparison.Ordinal);
			if (scheme >= 0)
			{
				host = host.Substring(scheme + 3);
			}
			int path = host.IndexOf('/');
			return path < 0 ? host : host.Substring(0, path);
		}
		
		private static string[] shareTokensArray;
		
		private static string[] replaceTokensArray;
	}

	/// <summary>
	/// Filled by CommunicationManager.Delete. Each item tried lands in exactly one of the two
	/// lists; items after an error that stopped the deletes are in neither.
	/// </summary>
	public class DeleteCompletedEventArgs : System.EventArgs
	{
		
		public DeleteCompletedEventArgs()
		{
			_itemsNotDeleted = new List<UndeletableItem>();
			_itemsDeleted = new List<IHistoryItem>();
		}

		public List<UndeletableItem> ItemsNotDeleted
		{
			get
			{
				return _itemsNotDeleted;
			}
			set
			{
				_itemsNotDeleted = value;
			}
		}

		public List<IHistoryItem> ItemsDeleted
		{
			get
			{
				return _itemsDeleted;
			}
			set
			{
				_itemsDeleted = value;
			}
		}
		
		private List<UndeletableItem> _itemsNotDeleted;
		
		private List<IHistoryItem> _itemsDeleted;
		
		static DeleteCompletedEventArgs()
		{
			return;
		}
	}

	/// <summary>
	/// Carries the list of history items to delete; the setter lets a handler swap the list.
	/// </summary>
	public class DeleteItemEventArgs : System.EventArgs
	{
		
		public DeleteItemEventArgs(List<IHistoryItem> itemsToDelete)
		{
			_itemsToDelete = itemsToDelete;
		}

		public List<IHistoryItem> ItemsToDelete
		{
			get
			{
				return _itemsToDelete;
			}
			set
			{
				_itemsToDelete = value;
			}
		}
		
		protected List<IHistoryItem> _itemsToDelete;
		
		static DeleteItemEventArgs()
		{
			return;
		}
	}

	// Stand-in for the DirectShow webcam device: this machine has no camera, so it finds none and its calls do nothing.
	public class DSWebCamWrapper : IWebCam
	{
		public DSWebCamWrapper()
		{
		}

		public bool IsWebCamAvailable()
		{
			return false;
		}

		public void SetHeightAndWidth(int height, int width)
		{
		}

		public void Start(int hwnd, int height, int width)
		{
		}

		public void Stop()
		{
		}

		public BitmapSource GrabWebCamImage()
		{
			return null;
		}
		
		static DSWebCamWrapper()
		{
			return;
		}
	}

	public class EmptyTargetButtonImpl : TargetButtonImpl
	{
		public EmptyTargetButtonImpl()
		{
		}

		/// <summary>
		/// The one "no button" value: every EmptyTargetButtonImpl equals every other.
		/// </summary>
		public override bool Equals(object obj)
		{
			return obj is EmptyTargetButtonImpl;
		}

		/// <summary>
		/// A constant hash matches Equals, under which all instances are equal.
		/// </summary>
		public override int GetHashCode()
		{
			return 0;
		}
		
		static EmptyTargetButtonImpl()
		{
			return;
		}
	}

	/// <summary>
	/// Wraps an exception caught somewhere else for event handlers; the private setter leaves it
	/// fixed after construction.
	/// </summary>
	public class ErrorEventArgs : System.EventArgs
	{
		
		public ErrorEventArgs(System.Exception ex)
		{
			_caughtException = ex;
		}

		public System.Exception CaughtException
		{
			get
			{
				return _caughtException;
			}
			private set
			{
				_caughtException = value;
			}
		}
		
		private System.Exception _caughtException;
		
		static ErrorEventArgs()
		{
			return;
		}
	}

	/// <summary>
	/// Drives a dialog that picks a share target type, shows that type's settings panel and keeps
	/// the button name following the panel's default until the user types one. On save it builds a
	/// TargetButtonImpl from the name and the panel's target.
	/// </summary>
	public class Etbd_Impl : IEtbd_Impl
	{

		public Etbd_Impl()
		{
		}

		/// <summary>
		/// A new button starts on the initial (Screencast) panel with its default name.
		/// </summary>
		public void InitUI(IEtbd_UI ui, ISettingsPanel initialPanel)
		{
			_ui = ui;
			// Must be set before ShowSettingsPanel, because later switches hide whichever panel is
			// current.
			_currentSettings = initialPanel;
			_ui.SelectScreencastListBoxItem();
			ShowSettingsPanel(initialPanel);
			_ui.SelectButtonName();
		}

		/// <summary>
		/// The panel gets a copy of the button's credentials, so that a cancelled edit leaves the
		/// button as it was. A name other than the target's default counts as typed by the user.
		/// </summary>
		public void InitUI(IEtbd_UI ui, ISettingsPanel initialPanel, TargetButtonImpl targetButton)
		{
			_ui = ui;
			_currentSettings = initialPanel;
			ISettingsPanel panel = SelectTargetOption(targetButton.ShareTarget);
			// The name flag is still false here, so ShowSettingsPanel first writes the panel's
			// default name, and the button's own name replaces it two lines below.
			SwitchPanels(panel);
			IShareCredentials creds = targetButton.ShareTarget.Credentials;
			// The panel got blank defaults when it was first shown; this second call replaces them
			// with the copy of the button's credentials.
			panel.InitCredentialFields(creds == null ? null : creds.Clone());
			_ui.ButtonName = targetButton.ButtonName;
			_ui.SetPreviewButtonIcon(targetButton.IconKey);
			// For example, a button still named with its panel's default keeps following the panel
			// when the user switches type; a renamed one keeps its name.
			_targetButtonNameWasDirtied = targetButton.ButtonName != panel.DefaultTargetButtonName;
			_ui.SelectButtonName();
		}

		public void TargetButtonNameWasDirtied()
		{
			_targetButtonNameWasDirtied = true;
		}

		public void ClickedTargetOption(ISettingsPanel panel)
		{
			SwitchPanels(panel);
		}

		/// <summary>
		/// A panel that refuses its input returns no target (and tells the user why): the dialog
		/// stays open.
		/// </summary>
		public void SaveClicked()
		{
			IShareTarget target = _currentSettings.CreateShareTargetFromCredentialsUI();
			if (target == null)
			{
				return;
			}
			// The icon is the current panel's default, not the edited button's old icon.
			_resultTargetButton = new TargetButtonImpl(_ui.ButtonName, _currentSettings.DefaultTargetButtonIconKey, target);
			// ButtonBarSetupImpl reads TargetButton once ShowDialog has returned true.
			_ui.DialogResult = true;
		}

		public void CancelClicked()
		{
			_resultTargetButton = null;
			_ui.DialogResult = false;
		}

		public TargetButtonImpl TargetButton
		{
			get
			{
				return _resultTargetButton;
			}
		}

		/// <summary>
		/// Selects the list item of the target's type; the UI's Selected handler may call
		/// ClickedTargetOption as well, which does the same switch.
		/// </summary>
		private ISettingsPanel SelectTargetOption(IShareTarget target)
		{
			// Tested in this order; a target of none of these six types is shown on the Screencast
			// panel.
			if (target is YouTubeTarget)
			{
				_ui.SelectYouTubeListBoxItem();
				return _ui.YouTubePanel;
			}
			if (target is SaveTarget)
			{
				_ui.SelectSaveListBoxItem();
				return _ui.SavePanel;
			}
			if (target is OfficeTarget)
			{
				_ui.SelectOfficeListBoxItem();
				return _ui.OfficePanel;
			}
			if (target is CopyTarget)
			{
				_ui.SelectCopyListBoxItem();
				return _ui.CopyPanel;
			}
			if (target is FtpTarget)
			{
				_ui.SelectFtpListBoxItem();
				return _ui.FtpPanel;
			}
			if (target is FlickrTarget)
			{
				_ui.SelectFlickrListBoxItem();
				return _ui.FlickrPanel;
			}
			_ui.SelectScreencastListBoxItem();
			return _ui.ScreencastPanel;
		}

		private void SwitchPanels(ISettingsPanel panel)
		{
			// The old panel is hidden before _currentSettings moves on, so exactly one panel is
			// visible.
			_currentSettings.Hide();
			_currentSettings = panel;
			ShowSettingsPanel(panel);
		}

		/// <summary>
		/// The icon always follows the target; the name only until the user typed one. A panel
		/// shown for the first time starts from its target's default credentials.
		/// </summary>
		private void ShowSettingsPanel(ISettingsPanel panel)
		{
			// HashSet.Add is true only the first time, so a panel is filled with blank credentials
			// once, and keeps what the user typed when they switch away and back.
			if (_filledPanels.Add(panel))
			{
				panel.InitCredentialFields(NewTargetOf(panel).Credentials);
			}
			panel.Show();
			_ui.SetPreviewButtonIcon(panel.DefaultTargetButtonIconKey);
			if (!_targetButtonNameWasDirtied)
			{
				_ui.ButtonName = panel.DefaultTargetButtonName;
			}
		}
		
		/// <summary>
		/// A blank target of the panel's option.
		/// </summary>
		private IShareTarget NewTargetOf(ISettingsPanel panel)
		{
			// Panels are compared by reference with the UI's panels; an unknown panel falls back
			// to a Screencast target.
			return panel == _ui.YouTubePanel ? new YouTubeTarget()
				: panel == _ui.SavePanel ? new SaveTarget()
				: panel == _ui.OfficePanel ? new OfficeTarget()
				: panel == _ui.CopyPanel ? new CopyTarget()
				: panel == _ui.FtpPanel ? new FtpTarget()
				: panel == _ui.FlickrPanel ? new FlickrTarget()
				: (IShareTarget)new ScreencastTarget();
		}

		private IEtbd_UI _ui;
		
		private readonly HashSet<ISettingsPanel> _filledPanels = new HashSet<ISettingsPanel>();
		
		private TargetButtonImpl _resultTargetButton;
		
		protected ISettingsPanel _currentSettings;
		
		private bool _targetButtonNameWasDirtied;
		
		static Etbd_Impl()
		{
			return;
		}
	}

	/// <summary>
	/// An e-mail and a Pro expiry date, the content of the account status cache file.
	/// </summary>
	public class ExpirationInfo
	{

		public ExpirationInfo(string email, DateTime expirationDate)
		{
			_email = email;
			_expirationDate = expirationDate;
		}

		public string Email
		{
			get
			{
				return _email;
			}
		}

		public DateTime ExpirationDate
		{
			get
			{
				return _expirationDate;
			}
		}

		/// <summary>
		/// Writes &lt;ExpirationInfo Email="..." ExpirationDate="..."/&gt; (UTC).
		/// </summary>
		public static void ToXml(ExpirationInfo expInfo, XmlWriter writer)
		{
			writer.WriteStartElement("ExpirationInfo");
			writer.WriteAttributeString("Email", expInfo.Email);
			// Utc mode converts a Local date to UTC before writing, so the cache reads the same on
			// any time zone.
			writer.WriteAttributeString("ExpirationDate", XmlConvert.ToString(expInfo.ExpirationDate, XmlDateTimeSerializationMode.Utc));
			writer.WriteEndElement();
		}

		/// <summary>
		/// Reads what ToXml wrote; anything else throws BadXmlExpirationInfoException.
		/// </summary>
		public static ExpirationInfo FromXml(XmlReader xmlReader)
		{
			try
			{
				// MoveToContent skips the XML declaration, comments and whitespace to the first
				// element, whose attributes are then read.
				xmlReader.MoveToContent();
				string email = xmlReader.GetAttribute("Email");
				string date = xmlReader.GetAttribute("ExpirationDate");
				if (xmlReader.Name != "ExpirationInfo" || email == null || date == null)
				{
					throw new BadXmlExpirationInfoException("The expiration info is not an ExpirationInfo element with Email and ExpirationDate.");
				}
				// Utc mode returns a DateTime of kind Utc, which is compared with DateTime.UtcNow.
				return new ExpirationInfo(email, XmlConvert.ToDateTime(date, XmlDateTimeSerializationMode.Utc));
			}
			catch (XmlException ex)
			{
				throw new BadXmlExpirationInfoException(ex.Message, ex);
			}
			catch (FormatException ex)
			{
				throw new BadXmlExpirationInfoException(ex.Message, ex);
			}
		}
		
		private string _email;
		
		private DateTime _expirationDate;
		
		static ExpirationInfo()
		{
			return;
		}
	}

	/// <summary>
	/// Answers, without asking the store, a purchase made two years ago, whose Pro term has passed.
	/// </summary>
	public class ExpiredRecordQuery : IPurchaseRecordQuery
	{
		public ExpiredRecordQuery()
		{
		}

		public Uri RecordLocation
		{
			get
			{
				return null;
			}
		}

		public PurchaseRecord GetLatestRecord(string userId)
		{
			// Not a refund and entered two years back, so UpdateStatusFromRecord finds more than
			// 700 days against the 370-day term, sets Expired and writes a cache holding that
			// expiry.
			return new PurchaseRecord(userId, false, DateTime.UtcNow.AddYears(-2));
		}
		
		private Uri _fakeUri;
		
		static ExpiredRecordQuery()
		{
			return;
		}
	}

	/// <summary>
	/// Passes each call to System.IO, so that classes taking an IFileApi can be given another
	/// implementation.
	/// </summary>
	public class FileApi : IFileApi
	{
		public FileApi()
		{
		}

		public bool File_Exists(string path)
		{
			return File.Exists(path);
		}

		public void File_Delete(string path)
		{
			File.Delete(path);
		}

		public void File_Copy(string source, string destination)
		{
			// Overwrites an existing destination.
			File.Copy(source, destination, true);
		}

		public void File_Move(string source, string destination)
		{
			// Overwrites an existing destination.
			File.Move(source, destination, true);
		}

		public Stream File_Create(string path)
		{
			// File.Create truncates an existing file; the caller owns and disposes the stream.
			return File.Create(path);
		}

		public Stream File_Read(string path)
		{
			return File.OpenRead(path);
		}

		public bool Directory_Exists(string directory)
		{
			return Directory.Exists(directory);
		}

		public long File_Length(string path)
		{
			return new FileInfo(path).Length;
		}

		public DateTime File_CreateDate(string path)
		{
			// Local time.
			return File.GetCreationTime(path);
		}

		/// <summary>
		/// The history items' metadata files: every history item class's metadata extension ends in ".xml".
		/// </summary>
		public IList<string> GetMetadataFilesFromDirectory(string directory)
		{
			return GetFilesFromDirectory(directory, "*.xml");
		}

		/// <summary>
		/// Every file of one history item: its files are all named after its media id in the data store.
		/// </summary>
		public IList<string> GetHistoryFilesFromDirectory(string directory, string mediaIdOnServer)
		{
			// A prefix match: every file whose name starts with the id, such as <id>.png and
			// <id>_preview.png.
			return GetFilesFromDirectory(directory, mediaIdOnServer + "*");
		}

		public void File_SetAttributes(string path, FileAttributes attributes)
		{
			File.SetAttributes(path, attributes);
		}

		private IList<string> GetFilesFromDirectory(string directory, string searchPattern)
		{
			// Creating the directory first means a missing directory yields an empty list instead
			// of DirectoryNotFoundException.
			Directory.CreateDirectory(directory);
			return Directory.GetFiles(directory, searchPattern);
		}

		public IList<string> GetAllFilesFromDirectory(string directory)
		{
			return GetFilesFromDirectory(directory, "*");
		}
		
		static FileApi()
		{
			return;
		}
	}

	/// <summary>
	/// Builds the list of characters not allowed in file names plus one more character decoded from
	/// Base64, then replaces them in user text.
	/// </summary>
	public static class FilenameValidation
	{
		
		static FilenameValidation()
		{
			// The capacity leaves room for the one extra character appended below.
			StringBuilder charList = new StringBuilder(Path.GetInvalidFileNameChars().Length + 1);
			foreach (char c in Path.GetInvalidFileNameChars())
			{
				charList.Append(c);
			}
			charList.Append(RuntimeProtection.DecodeBase64Unicode("IAA="));
			FilenameValidation.InvalidFilenameCharsRegex = string.Format(RuntimeProtection.DecodeBase64Unicode(""), charList.ToString());
			FilenameValidation.ValidScreencastCharsRegex = RuntimeProtection.DecodeBase64Unicode("");
			// The plain character list, used by GetFileSafeString's per-character path.
			FilenameValidation.InvalidFilenameChars = charList.ToString();
			return;
		}

		/// <summary>
		/// Replaces what the invalid-characters pattern matches; an empty pattern would match
		/// between every two characters, so then each invalid character is replaced one by one.
		/// </summary>
		public static string GetFileSafeString(string inputString, string replacementString)
		{
			if (FilenameValidation.InvalidFilenameCharsRegex.Length > 0)
			{
				return System.Text.RegularExpressions.Regex.Replace(inputString, FilenameValidation.InvalidFilenameCharsRegex, replacementString);
			}
			StringBuilder result = new StringBuilder(inputString.Length);
			foreach (char c in inputString)
			{
				if (FilenameValidation.InvalidFilenameChars.IndexOf(c) >= 0)
				{
					result.Append(replacementString);
				}
				else
				{
					result.Append(c);
				}
			}
			return result.ToString();
		}

		/// <summary>
		/// Replaces each character that the valid-characters pattern does not match; an empty
		/// pattern matches every character.
		/// </summary>
		public static string GetScreencastSafeString(string inputString, string replacementString)
		{
			StringBuilder result = new StringBuilder(inputString.Length);
			foreach (char c in inputString)
			{
				// Each character is tested alone as a one-character string, so the pattern can
				// only ever see one character at a time.
				if (System.Text.RegularExpressions.Regex.IsMatch(c.ToString(), FilenameValidation.ValidScreencastCharsRegex))
				{
					result.Append(c);
				}
				else
				{
					result.Append(replacementString);
				}
			}
			return result.ToString();
		}
		
		private static string InvalidFilenameChars;
		
		private static string InvalidFilenameCharsRegex;
		
		private static string ValidScreencastCharsRegex;
	}

	/// <summary>
	/// Puts a FlickrNet.Flickr client behind IFlickrApi and re-raises its upload progress with this
	/// wrapper as the sender.
	/// </summary>
	public class FlickrApi : IFlickrApi
	{
		private const string ApiKey = "YOUR_FLICKR_API_KEY";

		public FlickrApi()
		{
			_flickr = new FlickrNet.Flickr(ApiKey);
			_flickr.OnUploadProgress += OnUploadProgressHandler;
		}

		private void OnUploadProgressHandler(object sender, FlickrNet.UploadProgressEventArgs e)
		{
			// Copied to a local first so a concurrent removal cannot null the delegate between the
			// check and the call.
			FlickrNet.Flickr.UploadProgressHandler handler = _uploadProgress;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		public event FlickrNet.Flickr.UploadProgressHandler OnUploadProgress
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_uploadProgress = (FlickrNet.Flickr.UploadProgressHandler)Delegate.Combine(_uploadProgress, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_uploadProgress = (FlickrNet.Flickr.UploadProgressHandler)Delegate.Remove(_uploadProgress, value);
			}
		}

		public void Flickr_PhotosDelete(string photoId)
		{
			_flickr.PhotosDelete(photoId);
		}

		public FlickrNet.PhotoInfo Flickr_PhotosGetInfo(string photoId)
		{
			return _flickr.PhotosGetInfo(photoId);
		}

		public string Flickr_UploadPicture(Stream stream, string title, string description, string tags, int isPublic, int isFamily, int isFriend, FlickrNet.ContentType contentType, FlickrNet.SafetyLevel safetyLevel, FlickrNet.HiddenFromSearch hiddenFromSearch)
		{
			return _flickr.UploadPicture(stream, title, description, tags, isPublic, isFamily, isFriend, contentType, safetyLevel, hiddenFromSearch);
		}

		public FlickrNet.Auth Flickr_AuthCheckToken(string token)
		{
			return _flickr.AuthCheckToken(token);
		}

		public string GetWebUrlFromPhotoInfo(FlickrNet.PhotoInfo info)
		{
			return info.WebUrl;
		}

		public FlickrNet.Auth Flickr_AuthGetToken(string frob)
		{
			return _flickr.AuthGetToken(frob);
		}

		public string Flickr_AuthGetFrob()
		{
			return _flickr.AuthGetFrob();
		}

		public string Flickr_AuthCalcUrl(string frob, FlickrNet.AuthLevel authLevel)
		{
			return _flickr.AuthCalcUrl(frob, authLevel);
		}

		public FlickrNet.Photosets Flickr_PhotosetsGetList()
		{
			return _flickr.PhotosetsGetList();
		}

		public FlickrNet.Photoset Flickr_PhotosetsCreate(string title, string primaryPhotoId)
		{
			return _flickr.PhotosetsCreate(title, primaryPhotoId);
		}

		public void Flickr_PhotosetsAddPhoto(string photosetId, string photoId)
		{
			_flickr.PhotosetsAddPhoto(photosetId, photoId);
		}

		public string GetUsernameFromAuth(FlickrNet.Auth auth)
		{
			return auth.User.UserName;
		}

		public void SetAuthToken(string token)
		{
			// Later calls on the client use this token.
			_flickr.AuthToken = token;
		}
		
		static FlickrApi()
		{
			return;
		}

		private FlickrNet.Flickr.UploadProgressHandler _uploadProgress;
		
		private FlickrNet.Flickr _flickr;
	}

	public partial class FlickrCredentials : ShareCredentialsBase
	{
		internal delegate void AuthTokenChangedDelegate(string newToken);

		public FlickrCredentials()
		{
		}
		
		static FlickrCredentials()
		{
			FlickrCredentials._currentVersion = 1u;
			return;
		}

		protected override uint CurrentVersion
		{
			get
			{
				return FlickrCredentials._currentVersion;
			}
		}

		/// <summary>
		/// Setting another token raises AuthTokenChangedEvent.
		/// </summary>
		public string AuthToken
		{
			get
			{
				return _authToken;
			}
			set
			{
				// Setting the same token does nothing: no persisting flag and no event.
				if (value == _authToken)
				{
					return;
				}
				_authToken = value;
				_needsPersisting = true;
				if (_authTokenChanged != null)
				{
					_authTokenChanged(value);
				}
			}
		}

		public string ConnectedUser
		{
			get
			{
				return _connectedUser;
			}
			set
			{
				_connectedUser = value;
				_needsPersisting = true;
			}
		}

		public ShareReturnType ShareReturnType
		{
			get
			{
				return _shareReturnType;
			}
			set
			{
				_shareReturnType = value;
				_needsPersisting = true;
			}
		}

		public string Frob
		{
			get
			{
				return _frob;
			}
			set
			{
				// Setting it does not mark the credentials as needing to be saved.
				_frob = value;
			}
		}

		public string AuthUrl
		{
			get
			{
				return _authUrl;
			}
			set
			{
				_authUrl = value;
			}
		}

		public string PhotosetTitle
		{
			get
			{
				return _photosetTitle;
			}
			set
			{
				_photosetTitle = value;
				_needsPersisting = true;
			}
		}

		public string PhotosetId
		{
			get
			{
				return _photosetId;
			}
			set
			{
				_photosetId = value;
				_needsPersisting = true;
			}
		}

		public bool IsPublic
		{
			get
			{
				return _isPublic;
			}
			set
			{
				_isPublic = value;
				_needsPersisting = true;
			}
		}

		public bool IsFamily
		{
			get
			{
				return _isFamily;
			}
			set
			{
				_isFamily = value;
				_needsPersisting = true;
			}
		}

		public bool IsFriend
		{
			get
			{
				return _isFriend;
			}
			set
			{
				_isFriend = value;
				_needsPersisting = true;
			}
		}

		/// <summary>
		/// The token is saved encrypted; the frob and the authorization URL belong to one
		/// authorization only and are not saved.
		/// </summary>
		public override void SaveSettings(XmlWriter writer)
		{
			WriteStartElement(writer);
			WriteSecret(writer, "AuthToken", _authToken);
			writer.WriteAttributeString("ConnectedUser", _connectedUser);
			writer.WriteAttributeString("ShareReturnType", _shareReturnType.ToString());
			writer.WriteAttributeString("PhotosetTitle", _photosetTitle);
			writer.WriteAttributeString("PhotosetId", _photosetId);
			writer.WriteAttributeString("IsPublic", XmlConvert.ToString(_isPublic));
			writer.WriteAttributeString("IsFamily", XmlConvert.ToString(_isFamily));
			writer.WriteAttributeString("IsFriend", XmlConvert.ToString(_isFriend));
			writer.WriteEndElement();
		}

		public override void LoadSettings(XPathNavigator flickrSettings)
		{
			CheckVersionAndForNull(flickrSettings);
			// Read without a fallback, unlike the plain strings, which keep their current value
			// when ReadString is given one.
			_authToken = ReadSecret(flickrSettings, "AuthToken");
			_connectedUser = ReadString(flickrSettings, "ConnectedUser", _connectedUser);
			_shareReturnType = ReadShareReturnType(flickrSettings, _shareReturnType);
			_photosetTitle = ReadString(flickrSettings, "PhotosetTitle", _photosetTitle);
			_photosetId = ReadString(flickrSettings, "PhotosetId", _photosetId);
			// The three flags go through GetBoolValueFromXml, which passes false as the value for
			// a missing attribute.
			_isPublic = GetBoolValueFromXml(flickrSettings, "IsPublic");
			_isFamily = GetBoolValueFromXml(flickrSettings, "IsFamily");
			_isFriend = GetBoolValueFromXml(flickrSettings, "IsFriend");
		}

		/// <summary>
		/// The copy has no AuthTokenChangedEvent handlers.
		/// </summary>
		public override IShareCredentials Clone()
		{
			// MemberwiseClone copies every field; the strings are immutable, so later changes to
			// either object do not show in the other.
			FlickrCredentials clone = (FlickrCredentials)MemberwiseClone();
			clone._authTokenChanged = null;
			return clone;
		}

		/// <summary>
		/// The same connected account, whatever the photo set.
		/// </summary>
		public override bool IsSameUploadDestination(IShareCredentials creds)
		{
			FlickrCredentials other = creds as FlickrCredentials;
			// Only the connected user is compared, so two buttons for one account but different
			// photo sets count as one destination.
			return other != null && other._connectedUser == _connectedUser;
		}

		public override string GetUsageDataShareType()
		{
			return _shareReturnType.ToString();
		}

		public override bool Equals(object obj)
		{
			FlickrCredentials other = obj as FlickrCredentials;
			return other != null
				&& other._authToken == _authToken
				&& other._connectedUser == _connectedUser
				&& other._shareReturnType == _shareReturnType
				&& other._photosetTitle == _photosetTitle
				&& other._photosetId == _photosetId
				&& other._isPublic == _isPublic
				&& other._isFamily == _isFamily
				&& other._isFriend == _isFriend;
		}

		public override int GetHashCode()
		{
			// Hashes four of the fields Equals compares, so equal credentials always give equal
			// hashes.
			return HashCode.Combine(_connectedUser, _shareReturnType, _photosetTitle, _isPublic);
		}

		/// <summary>
		/// A missing value reads as false, the default of the three privacy flags.
		/// </summary>
		private bool GetBoolValueFromXml(XPathNavigator navigator, string attributeName)
		{
			return ReadBool(navigator, attributeName, false);
		}

		internal event FlickrCredentials.AuthTokenChangedDelegate AuthTokenChangedEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_authTokenChanged = (FlickrCredentials.AuthTokenChangedDelegate)Delegate.Combine(_authTokenChanged, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_authTokenChanged = (FlickrCredentials.AuthTokenChangedDelegate)Delegate.Remove(_authTokenChanged, value);
			}
		}
		
		protected static uint _currentVersion;
		
		/// <summary>
		/// The strings start empty rather than null, so a new instance still writes each attribute
		/// to the settings.
		/// </summary>
		private string _authToken = string.Empty;
		
		private string _connectedUser = string.Empty;
		
		/// <summary>
		/// New credentials share a URL by default.
		/// </summary>
		private ShareReturnType _shareReturnType = ShareReturnType.Url;
		
		private string _frob;
		
		private string _authUrl;
		
		private string _photosetTitle = string.Empty;
		
		private string _photosetId = string.Empty;
		
		/// <summary>
		/// The privacy flags start false, matching the default used when they are missing from
		/// saved settings.
		/// </summary>
		private bool _isPublic;
		
		private bool _isFamily;
		
		private bool _isFriend;
		
		private FlickrCredentials.AuthTokenChangedDelegate _authTokenChanged;
	}
}
