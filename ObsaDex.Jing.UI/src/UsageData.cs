/*
 * Keeps a queue of per-share statistics, writes it to an XML file in the settings directory, and
 * posts each record as a form-encoded request from a background worker. Adding a record saves the
 * whole queue and starts an upload. The upload gives the current list to the worker and starts a
 * fresh one; when the worker ends, records not sent are appended back and saved again. ShareInfo
 * formats each record both as post data and as a Share element, and UsageData implements
 * IXmlSerializable so XmlSerializer can load and save the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Net;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.XPath;
using ObsaDex.Jing.Engine;
using System.Threading;
using System.Globalization;

namespace ObsaDex.Jing.UI
{
	public class ShareInfo
	{
		/// <summary>
		/// Static, so every record posts the same value; InitStartDate sets it, or it is read back
		/// from the file.
		/// </summary>
		private static string _shareStartDate;
		private string _sharedTo = "None";
		private DateTime _sharedDate = DateTime.Now.ToUniversalTime();
		private string _shareType = "None";
		private string _shareFileType;
		private ushort _shareHeight;
		private ushort _shareWidth;
		private string _shareAccountStatus;

		public static string ShareStartDate
		{
			get{ return _shareStartDate;}
			set{ _shareStartDate = value;}
		}

		public string SharedTo
		{
			get{ return _sharedTo;}
			set{ _sharedTo = value;}
		}
		public DateTime ShareDate
		{
			get{ return _sharedDate;}
			// Values are converted to UTC on the way in, so both DateTime.Now and a time parsed
			// from the file end up in UTC.
			set{ _sharedDate = value.ToUniversalTime();}
		}
		public string ShareFileType
		{
			get{ return _shareFileType;}
			set{ _shareFileType = value;}
		}
		public string ShareType
		{
			get{ return _shareType;}
			set
			{
				_shareType = value;
				// UrlAndEmbed is folded into Embed, both when the tracker sets it and when it is
				// read from the file.
				if (_shareType == "UrlAndEmbed")
				{
					_shareType = "Embed";
				}
			}
		}
		public ushort ShareHeight
		{
			get{ return _shareHeight;}
			set{ _shareHeight = value;}
		}

		public ushort ShareWidth
		{
			get{ return _shareWidth;}
			set{ _shareWidth = value;}
		}

		public string ShareAccountStatus
		{
			get { return _shareAccountStatus; }
			set { _shareAccountStatus = value; }
		}

		/// <summary>
		/// Builds a form body of name=value pairs joined by '&amp;', ending with shareOS. If any
		/// field is empty or over its length limit, the whole record returns null, and the upload
		/// worker then skips it.
		/// </summary>
		public string GetPostString()
		{
			string fieldAsString;
			var postString = new StringBuilder();

			// Only the two dates are URI-escaped; the other values are appended as they are.
			fieldAsString = Uri.EscapeUriString(ShareStartDate);
			postString.Append("shareStartDate=" + fieldAsString + "&");

			fieldAsString = SharedTo;
			if (string.IsNullOrEmpty(fieldAsString) || fieldAsString.Length > 20)
			{
				return null;
			}
			postString.Append("sharedTo=" + fieldAsString + "&");

			// The upload worker sets the invariant culture, under which 'T' gives HH:mm:ss. The
			// text is then 9 + 8 = 17 characters, and escaping the one space as %20 brings it to
			// 19, within the limit of 24.
			fieldAsString = Uri.EscapeUriString(ShareDate.ToString("MM/dd/yy ") + ShareDate.ToString("T"));
			if (string.IsNullOrEmpty(fieldAsString) || fieldAsString.Length > 24)
			{
				return null;
			}
			postString.Append("shareDate=" + fieldAsString + "&");

			fieldAsString = ShareFileType.ToString();
			if (string.IsNullOrEmpty(fieldAsString) || fieldAsString.Length > 10)
			{
				return null;
			}
			postString.Append("shareFileType=" + fieldAsString + "&");

			fieldAsString = ShareType;
			if (string.IsNullOrEmpty(fieldAsString) || fieldAsString.Length > 10)
			{
				return null;
			}
			postString.Append("shareType=" + fieldAsString + "&");

			// A ushort has at most five digits (65535), so this limit of six is always met.
			fieldAsString = ShareHeight.ToString();
			if (string.IsNullOrEmpty(fieldAsString) || fieldAsString.Length > 6)
			{
				return null;
			}
			postString.Append("shareHeight=" + fieldAsString + "&");

			fieldAsString = ShareWidth.ToString();
			if (string.IsNullOrEmpty(fieldAsString) || fieldAsString.Length > 6)
			{
				return null;
			}
			postString.Append("shareWidth=" + fieldAsString + "&");

			fieldAsString = ShareAccountStatus;
			if (string.IsNullOrEmpty(fieldAsString) || fieldAsString.Length > 20)
			{
				return null;
			}
			postString.Append("accountStatus=" + fieldAsString + "&");

			postString.Append("shareOS=Windows");

			return postString.ToString();
		}

		public void ReadXml(XPathNavigator shareNavigator)
		{
			// GetAttribute returns an empty string for a missing attribute. A missing or malformed
			// date or size makes Parse throw, and UsageData.ReadXml catches that to skip the
			// record.
			SharedTo = shareNavigator.GetAttribute("sharedTo", string.Empty);
			ShareDate = DateTime.Parse(shareNavigator.GetAttribute("shareDate", string.Empty));
			ShareFileType = shareNavigator.GetAttribute("shareFileType", string.Empty);
			ShareType = shareNavigator.GetAttribute("shareType", string.Empty);
			ShareHeight = ushort.Parse(shareNavigator.GetAttribute("shareHeight", string.Empty));
			ShareWidth = ushort.Parse(shareNavigator.GetAttribute("shareWidth", string.Empty));
			ShareAccountStatus = shareNavigator.GetAttribute("shareAccountStatus", string.Empty);
			// Records saved without an account status are read as Free.
			if(ShareAccountStatus == string.Empty)
			{
				ShareAccountStatus = "Free";
			}
		}

		public void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("Share");
			writer.WriteAttributeString("sharedTo", this.SharedTo);
			// The 'u' format gives sortable UTC text ending in Z; DateTime.Parse reads it back,
			// and the ShareDate setter returns it to UTC.
			writer.WriteAttributeString("shareDate", this.ShareDate.ToString("u", null));
			writer.WriteAttributeString("shareFileType", this.ShareFileType);
			writer.WriteAttributeString("shareType", this.ShareType);
			writer.WriteAttributeString("shareHeight", this.ShareHeight.ToString());
			writer.WriteAttributeString("shareWidth", this.ShareWidth.ToString());
			writer.WriteAttributeString("shareAccountStatus", this.ShareAccountStatus);
			writer.WriteEndElement();
		}
	}

	public class UsageData:IXmlSerializable
	{
		public static string UsageDataFile = string.Format("{0}\\{1}", JingDefines.SettingsDirectory, "UsageData.xml");
		/// <summary>
		/// One worker is shared by all instances, so only one upload runs at a time.
		/// </summary>
		private static BackgroundWorker _backgroundPoster = new BackgroundWorker();

		private static readonly string _usageDataPostSite = Properties.Settings.Default.UsageStatsUrl;
		/// <summary>
		/// Written into every saved file; ReadXml skips the contents of files with a higher
		/// version.
		/// </summary>
		private const ushort _currentUsageDataFileVersion = 1;
		private List<ShareInfo> _shareInfos;

		public UsageData()
		{
			_shareInfos = new List<ShareInfo>();

			InitStartDate();
		}
		public void InitStartDate()
		{
			DateTime now = DateTime.Now.ToUniversalTime();
			var builder = new StringBuilder();
			builder.Append(now.ToString("u", null));
			// The 'u' text ends in Z, which is removed before the milliseconds are appended
			// as three digits. For example, 7 ms gives a suffix of .007 and 250 ms gives .250.
			builder.Remove(builder.Length-1, 1);//strip the Z
			builder.Append(".");
			builder.Append(now.Millisecond.ToString("000", CultureInfo.InvariantCulture));
			ShareInfo.ShareStartDate = builder.ToString();

		}

		public void Add(ShareInfo info)
		{
			_shareInfos.Add(info);

			// Saving before uploading keeps the new record on disk while the upload is pending.
			Save();
			Upload();
		}

		public void Upload()
		{
			if (_shareInfos.Count == 0)
				return;
				
			// If an upload is already running, the records stay queued and go out with the next
			// call.
			if (!_backgroundPoster.IsBusy)
			{

				// Swapping in a new list leaves the old one to the worker alone, and records added
				// during the upload land in the new list.
				var shareArray = _shareInfos;
				_shareInfos = new List<ShareInfo>();
				_backgroundPoster.DoWork += UploadAllShareInfos;
				_backgroundPoster.RunWorkerCompleted += UploadAllShareInfosCompleted;
				_backgroundPoster.RunWorkerAsync(shareArray);
			}
		}

		private void UploadAllShareInfos(object sender, DoWorkEventArgs e)
		{
			// Runs on the worker thread; the invariant culture fixes the date and number text that
			// GetPostString produces.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("", false);
			var originalShareArray = e.Argument as List<ShareInfo>;
			if (originalShareArray == null)
			{
				e.Result = originalShareArray;
				return;
			}

			var remainingShares = new List<ShareInfo>();
			// A record leaves this copy only once it is posted. Whatever is left, including
			// records that GetPostString rejected, is returned to be queued again.
			remainingShares.AddRange(originalShareArray);

			foreach (var currentShare in originalShareArray)
			{
				using (var webClient = new WebClient())
				{
					webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

					try
					{
						String postString = currentShare.GetPostString();
						if (postString == null)
						{
							continue;
						}
						webClient.UploadString(_usageDataPostSite, postString);
						remainingShares.Remove(currentShare);
					}
					catch (Exception exception)
					{
						// Throw an exception with information about the remaining shares, so that
						// when it returns to the main thread you can record those
						throw new BackgroundThreadException<List<ShareInfo>>("", exception, remainingShares);
					}
				}
			}
			e.Result = remainingShares;
		}

		private void UploadAllShareInfosCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			_backgroundPoster.DoWork -= UploadAllShareInfos;
			_backgroundPoster.RunWorkerCompleted -= UploadAllShareInfosCompleted;
			List<ShareInfo> remainingShares = null;

			if (e.Error == null)
			{
				remainingShares = e.Result as List<ShareInfo>;
			}
			else if ((e.Error as BackgroundThreadException<List<ShareInfo>>) != null)
			{
				var exception = e.Error as BackgroundThreadException<List<ShareInfo>>;
				remainingShares = exception.ExceptionData;
			}

			if (remainingShares != null)
			{
				// Unsent records go after any added during the upload, and the file is rewritten
				// with all of them.
				_shareInfos.AddRange(remainingShares);

				Save();
			}
		}

		public static UsageData Load()
		{
			UsageData usageData = null;

			try
			{
				if (File.Exists(UsageDataFile))
				{
					// Any read or parse failure is swallowed and leaves usageData null, so a fresh
					// instance is returned and the next Save overwrites the file.
					using (FileStream fileStream = File.OpenRead( UsageDataFile ))
					{
						var serializer = new XmlSerializer(typeof(UsageData));
						usageData = (UsageData)serializer.Deserialize(fileStream);
					}
				}
			}
			catch (Exception)
			{
				// Ignore the file, deleting will happen on save
			}

			// Default back
			if (usageData == null)
			{
				usageData = new UsageData();
			}

			return usageData;
		}

		public void Save()
		{
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(UsageDataFile));

				// FileMode.Create truncates an existing file, so each save writes the whole queue;
				// any error is ignored.
				using (FileStream fileStream = File.Open(UsageDataFile, FileMode.Create))
				{
					var serializer = new XmlSerializer(typeof(UsageData));
					serializer.Serialize(fileStream, this);
				}
			}
			catch (Exception)
			{
			}
		}

		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// XmlSerializer has already run the constructor, so ShareStartDate holds the current time
		/// until the stored value replaces it here.
		/// </summary>
		public virtual void ReadXml(XmlReader reader)
		{
			var document = new XPathDocument(reader);
			XPathNavigator documentNavigator = document.CreateNavigator();
			XPathNavigator usageDataNavigator = documentNavigator.SelectSingleNode("UsageData");
			string usageDataFileVersion = usageDataNavigator.SelectSingleNode("UsageDataFileVersion").Value;
			// For a file from a newer version, the start date and records are left unread, so the
			// queue stays empty.
			if(int.Parse(usageDataFileVersion) <=_currentUsageDataFileVersion)
			{
				ShareInfo.ShareStartDate = usageDataNavigator.SelectSingleNode("StartDate").Value;
				var sharesNavigator = usageDataNavigator.SelectSingleNode("Shares");
				XPathNodeIterator shares = sharesNavigator.SelectDescendants(XPathNodeType.Element, false);
				_shareInfos.Clear();
				while(shares.MoveNext())
				{
					var shareNavigator = shares.Current;
					if (shareNavigator != null)
					{
						// A record that fails to parse is dropped, and the rest still load.
						try
						{
							var shareInfo = new ShareInfo();
							shareInfo.ReadXml(shareNavigator);
							_shareInfos.Add(shareInfo);
						}
						catch (Exception)
						{
						}
					}
				}
			}
		}

		/// <summary>
		/// XmlSerializer writes the enclosing UsageData element itself, and ReadXml selects that
		/// element by name.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteElementString("UsageDataFileVersion", _currentUsageDataFileVersion.ToString());
			writer.WriteElementString("StartDate", ShareInfo.ShareStartDate);
			writer.WriteStartElement("Shares");
			foreach (var shareInfo in _shareInfos)
			{
				shareInfo.WriteXml(writer);
			}
			writer.WriteEndElement();
		}
	}
}
