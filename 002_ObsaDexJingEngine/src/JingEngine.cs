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

internal class RuntimeProtection
{
	private static bool _unusedFlag;
	
	internal static extern bool LoadNativeAlternate([MarshalAs(UnmanagedType.BStr)] string p0, int p1);

	internal static extern bool LoadNative([MarshalAs(UnmanagedType.BStr)] string p0, int p1);

	internal static extern void NativeNotify([MarshalAs(UnmanagedType.BStr)] string p0);
	
	internal static void Noop(bool e)
	{
	}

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

	internal static string DecodeBase64Unicode(string e)
	{
		byte[] p = System.Convert.FromBase64String(e);
		string x = System.Text.Encoding.Unicode.GetString(p, 0, p.Length);
		return x;
	}

	private static bool _reservedFlag1 = false;

	private static bool _reservedFlag2 = false;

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

	internal static void Initialize()
	{
		if (!_initialized)
		{
			_initialized = true;
			string e = typeof(RuntimeProtection).Assembly.Location.ToString();
			int p = 0;
			Process x = Process.GetCurrentProcess();
			for (int y = 0; y < x.Modules.Count; y++)
			{
				try
				{
					if (x.Modules[y].FileName.ToString() == e.ToString())
					{
						p = x.Modules[y].BaseAddress.ToInt32();
						bool loaded;
						try
						{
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
									System.Windows.Forms.MessageBox.Show("Can't find native library!  Please install the  native library to your local directory or to your system(32) directory.", "'JingEngine_nat.dll' not found!");
									System.Windows.Forms.Application.Exit();
									System.Windows.Forms.Application.DoEvents();
								}
								catch
								{
								}
							}
						}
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

		public AccountStatusChecker(IPurchaseRecordQuery query) : this(query, new FileApi())
		{
		}

		protected AccountStatusChecker(IPurchaseRecordQuery query, IFileApi fileApi)
		{
			_purchaseRecordQuery = query;
			_fileApi = fileApi;
		}
		
		static AccountStatusChecker()
		{
			FullPathToExpirationCache = string.Format(RuntimeProtection.DecodeBase64Unicode("ewAwAH0AXAB7ADEAfQA="), JingDefines.SettingsDirectory, RuntimeProtection.DecodeBase64Unicode("LgBBAGMAYwB0AFMAdABhAHQAdQBzAA=="));
			_accountStatus = ObsaDex.Jing.Engine.AccountStatus.Free;
			return;
		}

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
		
		private const double _daysInProStatus = 370d;

		/// <summary>
		/// Throws AuthenticationException when there is no master Screencast login to check with.
		/// </summary>
		public void CheckStatus()
		{
			if (string.IsNullOrEmpty(ScreencastCredentials.MasterEmail) || string.IsNullOrEmpty(ScreencastCredentials.MasterAuthCode))
			{
				throw new AuthenticationException("No Screencast account is signed in.");
			}
			if (!TryUpdateStatusFromWebStore() && !TryUpdateStatusFromLocalCache())
			{
				UpdateStatusWithDefaultValue();
			}
		}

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

		private void WriteExpirationCache(PurchaseRecord record)
		{
			ExpirationInfo info = new ExpirationInfo(ScreencastCredentials.MasterEmail, record.DateEntered.AddDays(_daysInProStatus));
			using (Stream stream = _fileApi.File_Create(FullPathToExpirationCache))
			using (XmlWriter writer = XmlWriter.Create(stream))
			{
				ExpirationInfo.ToXml(info, writer);
			}
		}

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
			AccountStatus = info.ExpirationDate > DateTime.UtcNow ? AccountStatus.Pro : AccountStatus.Expired;
		}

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

	public class ArrowSettings
	{
		
		public ArrowSettings()
		{
		}

		public Color DrawColor
		{
			get
			{
				return DefaultValues.ColorValue;
			}
			set
			{
			}
		}

		public void SaveSettings(XmlWriter writer)
		{
		}

		public void LoadSettings(XPathNavigator navigator)
		{
		}
		
		private Color _drawColor;
		
		static ArrowSettings()
		{
			return;
		}
	}

	public class AsyncTaskId
	{

		internal AsyncTaskId(YouTubeEntry entry, AsyncTaskId.TaskType task)
		{
		}

		public YouTubeEntry Entry
		{
			get
			{
				return null;
			}
		}

		public TaskType Task
		{
			get
			{
				return DefaultValues.TaskTypeValue;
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

	public class ButtonBarSetupImpl : IButtonBarSetupImpl
	{

		public ButtonBarSetupImpl(IButtonBarSetupUI ui, ObservableCollection<TargetButtonImpl> targetButtonList)
		{
		}

		private void Add(TargetButtonImpl targetButton)
		{
		}

		private void CheckMaxButtons()
		{
		}

		private void Replace(TargetButtonImpl toBeReplaced, TargetButtonImpl newTargetButton)
		{
		}

		private void RemoveAt(int index)
		{
		}

		public void MoveButton(int from, int to)
		{
		}

		public void Delete(TargetButtonImpl targetButton)
		{
		}

		public void Edit(TargetButtonImpl targetButton)
		{
		}

		public void New()
		{
		}
		
		protected const int MAX_BUTTONS = 8;
		
		protected IButtonBarSetupUI _ui;
		
		protected ObservableCollection<TargetButtonImpl> _buttons;
		
		static ButtonBarSetupImpl()
		{
			return;
		}
	}

	public class ClipboardPutter : IClipboardPutter
	{
		public ClipboardPutter()
		{
		}
		
		public void SetText(string text)
		{
		}

		public void SetImage(BitmapSource image)
		{
		}
		
		static ClipboardPutter()
		{
			return;
		}
	}

	public class CommunicationManager
	{
		public CommunicationManager()
		{
		}
		
		static CommunicationManager()
		{
			CommunicationManager._currentVersion = 1u;
			return;
		}

		public void DisableSharing()
		{
		}

		public void CancelUpload()
		{
		}

		protected void TargetProgressChangedHandler(object sender, TransferProgressEventArgs e)
		{
		}

		public bool HasJingAccount
		{
			get
			{
				return true;
			}
		}

		public bool HasShared
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		protected void PromptForLoginCredentials(IShareTarget shareTarget, System.Exception origException)
		{
		}

		public void ShareAsync(IHistoryItem item)
		{
		}

		private void BackgroundShareDoWork(object sender, DoWorkEventArgs e)
		{
		}

		private void BackgroundShareCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
		}

		public void Delete(List<IHistoryItem> historyItemsToDelete)
		{
		}

		public void LoadSettings(XPathNavigator navigator)
		{
		}

		public void LoadSettings(XPathNavigator navigator, ObservableCollection<TargetButtonImpl> targetButtons)
		{
		}

		private void AddTargetToList(XPathNavigator xNav, string tagName, IShareTarget target, ObservableCollection<TargetButtonImpl> targetButtons)
		{
		}

		public void SaveSettings(XmlWriter writer)
		{
		}
		
		protected static uint _currentVersion;
		
		private BackgroundWorker _uploadBackgroundWorker;
		
		private bool _isSharingEnabled;
		
		private bool _cancelCurrentUpload;
		
		private bool _hasShared;
		
		public System.EventHandler<CredentialsRequiredEventArgs> CredentialsRequiredEvent;
		
		public System.EventHandler<DeleteCompletedEventArgs> DeleteCompletedEvent;
		
		public System.EventHandler<ShareCompletedEventArgs> ShareCompletedEvent;
		
		public System.EventHandler<TransferProgressEventArgs> ShareProgressEvent;
	}

	public abstract class ContentDocumentBase : IContentDocument, System.ComponentModel.INotifyPropertyChanged
	{
		
		public const int MaxThumbnailPixelWidth = 200;
		
		protected ContentDocumentBase()
		{
		}

		public ContentDocumentBase(BitmapSource initialFrame)
		{
		}
		
		static ContentDocumentBase()
		{
			ContentDocumentBase._fileApi = new FileApi();
			return;
		}

		private void InitializeContentDocument(BitmapSource initialFrame)
		{
		}

		protected BitmapSource CreateThumbnailFromFirstFrame()
		{
			return null;
		}

		protected BitmapFrame DecodeBitmap(string filePath)
		{
			return null;
		}

		protected string GenerateFullPathToMediaFile()
		{
			return "";
		}

		protected abstract void InitializeContentType();

		protected abstract BitmapSource GetFirstFrameImage();

		public string MediaIdInDataStore
		{
			get
			{
				return "";
			}
		}

		public string MediaFileExtension
		{
			get
			{
				return "";
			}
		}

		public DateTime DateCreated
		{
			get
			{
				return DefaultValues.DateTimeValue;
			}
		}

		public long MediaFileSizeInBytes
		{
			get
			{
				return 0L;
			}
		}

		public string FullPathToMediaFile
		{
			get
			{
				return "";
			}
		}

		public string FullPathToPreviewFile
		{
			get
			{
				return "";
			}
		}

		public string BaseDirectoryLocation
		{
			get
			{
				return "";
			}
		}

		public Size MediaDimensions
		{
			get
			{
				return DefaultValues.SizeValue;
			}
			set
			{
			}
		}

		public BitmapSource Thumbnail
		{
			get
			{
				return null;
			}
		}

		public virtual void Save(XmlWriter writer)
		{
		}

		public void DeleteContent()
		{
		}

		public Stream MediaStream
		{
			get
			{
				return null;
			}
		}

		public bool NeedsPersisting
		{
			get
			{
				return true;
			}
		}

		public void LoadFromXml(XPathNavigator nav)
		{
		}

		public event PropertyChangedEventHandler PropertyChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
			}
		}

		private void OnPropertyChanged(string propertyName)
		{
		}

		public abstract IContentDocument CreateSimilarContentDocument(BitmapSource image);

		protected const uint s_currentVersion = 1u;
		
		protected static IFileApi _fileApi;
		
		protected BitmapSource _imageBitmap;
		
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
		
		private bool _needsPersisting;
		
		private PropertyChangedEventHandler _propertyChanged;
	}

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
				return 0u;
			}
		}

		public override void LoadSettings(XPathNavigator navigator)
		{
		}

		public override void SaveSettings(XmlWriter writer)
		{
		}

		public override IShareCredentials Clone()
		{
			return null;
		}

		public override bool IsSameUploadDestination(IShareCredentials creds)
		{
			return true;
		}

		public override string GetUsageDataShareType()
		{
			return "";
		}

		public override bool Equals(object obj)
		{
			return true;
		}

		public override int GetHashCode()
		{
			return 0;
		}
		
		protected static uint _currentVersion;
	}

	public class CopyTarget : ShareTargetBase
	{
		
		public CopyTarget()
		{
		}

		public override IShareCredentials Credentials
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public override bool PromptForCredentials(ILoginManager loginMgr)
		{
			return true;
		}

		public override void DeleteItem(string mediaId)
		{
		}

		public override void UploadItem(IHistoryItem item)
		{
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
		}

		public override void FillInCaptureToast(ICaptureToast toast)
		{
		}

		public override void FillInClipboardErrorToast(ICaptureToast toast)
		{
		}

		public override void PutImageReturnObjectOnClipboard(IClipboardPutter cb, IContentDocument doc)
		{
		}

		public override void PutVideoReturnObjectOnClipboard(IClipboardPutter cb, IContentDocument doc)
		{
		}

		public static string DefaultButtonName
		{
			get
			{
				return "";
			}
		}

		public override string GetDefaultButtonName()
		{
			return "";
		}

		public override string GetDefaultIconKey()
		{
			return "";
		}

		public override string GetUsageDataTargetName()
		{
			return "";
		}

		protected override IShareTarget CreateInstance()
		{
			return null;
		}

		protected override void InitPreviewCompatibility()
		{
		}
		
		static CopyTarget()
		{
			return;
		}
		
		public const string DefaultIconKey = "CopyIcon";
		
		private CopyCredentials _credentials;
	}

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

	public class CredentialsRequiredEventArgs : System.EventArgs
	{
		
		public CredentialsRequiredEventArgs(IShareTarget target)
		{
		}

		public IShareTarget ShareTarget
		{
			get
			{
				return null;
			}
		}

		public bool Canceled
		{
			get
			{
				return true;
			}
			set
			{
			}
		}
		
		private IShareTarget _shareTarget;
		
		private bool _canceled;
		
		static CredentialsRequiredEventArgs()
		{
			return;
		}
	}

	public static class Cryptographer
	{
		public static byte[] Encrypt(string password)
		{
			return null;
		}

		public static string Decrypt(byte[] bytes)
		{
			return "";
		}
		
		static Cryptographer()
		{
			return;
		}
	}

	public static class CustomTemplateStringUtl
	{
		
		static CustomTemplateStringUtl()
		{
			CustomTemplateStringUtl.shareTokensArray = new string[]{RuntimeProtection.DecodeBase64Unicode("ewA="), RuntimeProtection.DecodeBase64Unicode("fQA="), RuntimeProtection.DecodeBase64Unicode(""), RuntimeProtection.DecodeBase64Unicode(""), RuntimeProtection.DecodeBase64Unicode("")};
			CustomTemplateStringUtl.replaceTokensArray = new string[]{RuntimeProtection.DecodeBase64Unicode("ewB7AA=="), RuntimeProtection.DecodeBase64Unicode("fQB9AA=="), RuntimeProtection.DecodeBase64Unicode("ewAwAH0A"), RuntimeProtection.DecodeBase64Unicode("ewAxAH0A"), RuntimeProtection.DecodeBase64Unicode("ewAyAH0A")};
			return;
		}

		public static string PrepTemplateTextForUI(string sourceString)
		{
			return "";
		}

		public static string PrepTemplateTextForSaving(string sourceString)
		{
			return "";
		}

		private static string ReplaceStrings(string sourceString, string[] lookFor, string[] replaceWith)
		{
			return "";
		}

		public static string FixServerAddress(string server)
		{
			return "";
		}
		
		private static string[] shareTokensArray;
		
		private static string[] replaceTokensArray;
	}

	public class DeleteCompletedEventArgs : System.EventArgs
	{
		
		public DeleteCompletedEventArgs()
		{
		}

		public List<UndeletableItem> ItemsNotDeleted
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public List<IHistoryItem> ItemsDeleted
		{
			get
			{
				return null;
			}
			set
			{
			}
		}
		
		private List<UndeletableItem> _itemsNotDeleted;
		
		private List<IHistoryItem> _itemsDeleted;
		
		static DeleteCompletedEventArgs()
		{
			return;
		}
	}

	public class DeleteItemEventArgs : System.EventArgs
	{
		
		public DeleteItemEventArgs(List<IHistoryItem> itemsToDelete)
		{
		}

		public List<IHistoryItem> ItemsToDelete
		{
			get
			{
				return null;
			}
			set
			{
			}
		}
		
		protected List<IHistoryItem> _itemsToDelete;
		
		static DeleteItemEventArgs()
		{
			return;
		}
	}

	public class DSWebCamWrapper : IWebCam
	{
		public DSWebCamWrapper()
		{
		}

		public bool IsWebCamAvailable()
		{
			return true;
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

		public override bool Equals(object obj)
		{
			return true;
		}

		public override int GetHashCode()
		{
			return 0;
		}
		
		static EmptyTargetButtonImpl()
		{
			return;
		}
	}

	public class ErrorEventArgs : System.EventArgs
	{
		
		public ErrorEventArgs(System.Exception ex)
		{
		}

		public System.Exception CaughtException
		{
			get
			{
				return null;
			}
			private set
			{
			}
		}
		
		private System.Exception _caughtException;
		
		static ErrorEventArgs()
		{
			return;
		}
	}

	public class Etbd_Impl : IEtbd_Impl
	{

		public Etbd_Impl()
		{
		}

		public void InitUI(IEtbd_UI ui, ISettingsPanel initialPanel)
		{
		}

		public void InitUI(IEtbd_UI ui, ISettingsPanel initialPanel, TargetButtonImpl targetButton)
		{
		}

		public void TargetButtonNameWasDirtied()
		{
		}

		public void ClickedTargetOption(ISettingsPanel panel)
		{
		}

		public void SaveClicked()
		{
		}

		public void CancelClicked()
		{
		}

		public TargetButtonImpl TargetButton
		{
			get
			{
				return null;
			}
		}

		private void SwitchPanels(ISettingsPanel panel)
		{
		}

		private void ShowSettingsPanel(ISettingsPanel panel)
		{
		}
		
		private IEtbd_UI _ui;
		
		private TargetButtonImpl _resultTargetButton;
		
		protected ISettingsPanel _currentSettings;
		
		private bool _targetButtonNameWasDirtied;
		
		static Etbd_Impl()
		{
			return;
		}
	}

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
				xmlReader.MoveToContent();
				string email = xmlReader.GetAttribute("Email");
				string date = xmlReader.GetAttribute("ExpirationDate");
				if (xmlReader.Name != "ExpirationInfo" || email == null || date == null)
				{
					throw new BadXmlExpirationInfoException("The expiration info is not an ExpirationInfo element with Email and ExpirationDate.");
				}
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
			return new PurchaseRecord(userId, false, DateTime.UtcNow.AddYears(-2));
		}
		
		private Uri _fakeUri;
		
		static ExpiredRecordQuery()
		{
			return;
		}
	}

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
		}

		public void File_Move(string source, string destination)
		{
		}

		public Stream File_Create(string path)
		{
			return File.Create(path);
		}

		public Stream File_Read(string path)
		{
			return File.OpenRead(path);
		}

		public bool Directory_Exists(string directory)
		{
			return true;
		}

		public long File_Length(string path)
		{
			return 0L;
		}

		public DateTime File_CreateDate(string path)
		{
			return DefaultValues.DateTimeValue;
		}

		public IList<string> GetMetadataFilesFromDirectory(string directory)
		{
			return null;
		}

		public IList<string> GetHistoryFilesFromDirectory(string directory, string mediaIdOnServer)
		{
			return null;
		}

		public void File_SetAttributes(string path, FileAttributes attributes)
		{
		}

		private IList<string> GetFilesFromDirectory(string directory, string searchPattern)
		{
			return null;
		}

		public IList<string> GetAllFilesFromDirectory(string directory)
		{
			return null;
		}
		
		static FileApi()
		{
			return;
		}
	}

	public static class FilenameValidation
	{
		
		static FilenameValidation()
		{
			StringBuilder charList = new StringBuilder(Path.GetInvalidFileNameChars().Length + 1);
			foreach (char c in Path.GetInvalidFileNameChars())
			{
				charList.Append(c);
			}
			charList.Append(RuntimeProtection.DecodeBase64Unicode("IAA="));
			FilenameValidation.InvalidFilenameCharsRegex = string.Format(RuntimeProtection.DecodeBase64Unicode(""), charList.ToString());
			FilenameValidation.ValidScreencastCharsRegex = RuntimeProtection.DecodeBase64Unicode("");
			return;
		}

		public static string GetFileSafeString(string inputString, string replacementString)
		{
			return "";
		}

		public static string GetScreencastSafeString(string inputString, string replacementString)
		{
			return "";
		}
		
		private static string InvalidFilenameCharsRegex;
		
		private static string ValidScreencastCharsRegex;
	}

	public class FlickrApi : IFlickrApi
	{
		public FlickrApi()
		{
		}

		private void OnUploadProgressHandler(object sender, FlickrNet.UploadProgressEventArgs e)
		{
		}

		public event FlickrNet.Flickr.UploadProgressHandler OnUploadProgress
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
			}
		}

		public void Flickr_PhotosDelete(string photoId)
		{
		}

		public FlickrNet.PhotoInfo Flickr_PhotosGetInfo(string photoId)
		{
			return null;
		}

		public string Flickr_UploadPicture(Stream stream, string title, string description, string tags, int isPublic, int isFamily, int isFriend, FlickrNet.ContentType contentType, FlickrNet.SafetyLevel safetyLevel, FlickrNet.HiddenFromSearch hiddenFromSearch)
		{
			return "";
		}

		public FlickrNet.Auth Flickr_AuthCheckToken(string token)
		{
			return null;
		}

		public string GetWebUrlFromPhotoInfo(FlickrNet.PhotoInfo info)
		{
			return "";
		}

		public FlickrNet.Auth Flickr_AuthGetToken(string frob)
		{
			return null;
		}

		public string Flickr_AuthGetFrob()
		{
			return "";
		}

		public string Flickr_AuthCalcUrl(string frob, FlickrNet.AuthLevel authLevel)
		{
			return "";
		}

		public FlickrNet.Photosets Flickr_PhotosetsGetList()
		{
			return null;
		}

		public FlickrNet.Photoset Flickr_PhotosetsCreate(string title, string primaryPhotoId)
		{
			return null;
		}

		public void Flickr_PhotosetsAddPhoto(string photosetId, string photoId)
		{
		}

		public string GetUsernameFromAuth(FlickrNet.Auth auth)
		{
			return "";
		}

		public void SetAuthToken(string token)
		{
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
				return 0u;
			}
		}

		public string AuthToken
		{
			get
			{
				return "";
			}
			set
			{
			}
		}

		public string ConnectedUser
		{
			get
			{
				return "";
			}
			set
			{
			}
		}

		public ShareReturnType ShareReturnType
		{
			get
			{
				return DefaultValues.ShareReturnTypeValue;
			}
			set
			{
			}
		}

		public string Frob
		{
			get
			{
				return "";
			}
			set
			{
			}
		}

		public string AuthUrl
		{
			get
			{
				return "";
			}
			set
			{
			}
		}

		public string PhotosetTitle
		{
			get
			{
				return "";
			}
			set
			{
			}
		}

		public string PhotosetId
		{
			get
			{
				return "";
			}
			set
			{
			}
		}

		public bool IsPublic
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		public bool IsFamily
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		public bool IsFriend
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		public override void SaveSettings(XmlWriter writer)
		{
		}

		public override void LoadSettings(XPathNavigator flickrSettings)
		{
		}

		public override IShareCredentials Clone()
		{
			return null;
		}

		public override bool IsSameUploadDestination(IShareCredentials creds)
		{
			return true;
		}

		public override string GetUsageDataShareType()
		{
			return "";
		}

		public override bool Equals(object obj)
		{
			return true;
		}

		public override int GetHashCode()
		{
			return 0;
		}

		private bool GetBoolValueFromXml(XPathNavigator navigator, string elementName)
		{
			return true;
		}

		internal event FlickrCredentials.AuthTokenChangedDelegate AuthTokenChangedEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
			}
		}
		
		protected static uint _currentVersion;
		
		private string _authToken;
		
		private string _connectedUser;
		
		private ShareReturnType _shareReturnType;
		
		private string _frob;
		
		private string _authUrl;
		
		private string _photosetTitle;
		
		private string _photosetId;
		
		private bool _isPublic;
		
		private bool _isFamily;
		
		private bool _isFriend;
		
		private FlickrCredentials.AuthTokenChangedDelegate _authTokenChanged;
	}
}
