/*
 * Implements IPurchaseRecordQuery against the purchase-record store: HTTP GET on the record
 * location followed by the escaped user id. 404 means the user has no purchase; an answer that is
 * no record reads as none; a store that can't be reached (or fails) throws NetworkException.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml;

namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// Impl which determines if computer has been registered by querying the webstore for user info
	/// </summary>
	public class PurchaseRecordQuery : IPurchaseRecordQuery
	{
		private static readonly HttpClient _client = new HttpClient();

		public PurchaseRecordQuery( Uri recordLocation )
		{
			_recordLocation = recordLocation;
		}

		private Uri _recordLocation;
		public Uri RecordLocation
		{
			get { return _recordLocation; }
			set { _recordLocation = value; }
		}

		public PurchaseRecord GetLatestRecord(string userId)
		{
			XmlDocument document = GetXmlPurchaseRecordFromWebStore( userId );
			return document == null ? null : PurchaseRecord.FromXmlDoc( document );
		}

		private XmlDocument GetXmlPurchaseRecordFromWebStore( string userId )
		{
			Uri recordUri = new Uri( _recordLocation, Uri.EscapeDataString( userId ) );
			try
			{
				using (HttpRequestMessage request = new HttpRequestMessage( HttpMethod.Get, recordUri ))
				using (HttpResponseMessage response = _client.Send( request ))
				{
					if (response.StatusCode == HttpStatusCode.NotFound)
					{
						return null;
					}
					if (!response.IsSuccessStatusCode)
					{
						throw new NetworkException( "The purchase-record store answered HTTP " + (int)response.StatusCode + "." );
					}
					XmlDocument document = new XmlDocument();
					document.Load( response.Content.ReadAsStream() );
					return document;
				}
			}
			catch (XmlException)
			{
				return null;
			}
			catch (HttpRequestException ex)
			{
				throw new NetworkException( ex.Message, ex );
			}
			catch (TaskCanceledException ex)
			{
				throw new NetworkException( ex.Message, ex );
			}
			catch (IOException ex)
			{
				throw new NetworkException( ex.Message, ex );
			}
		}
	}
}
