/*
 * Stands in for the maker's REST call: one HTTP request of a named method on the provider's URL.
 * Wire format: the request goes to ProvideUrl() + methodName (plain concatenation). Get sends the
 * parameters in the query string; Post sends them as an application/x-www-form-urlencoded body,
 * or, after SetData, as multipart/form-data with the binary part named "data". The answer is
 *   <rsp stat="ok">...</rsp>   or   <rsp stat="fail"><err code="..." msg="..."/></rsp>
 * Invoke returns a navigator on <rsp> for an ok answer. A fail answer, an HTTP status outside 2xx
 * ("Http<status>") or a non-<rsp> answer ("BadAnswer") throws RestErrorException; no answer at all
 * throws RestNetworkException. One shared HttpClient serves every call (HttpClient.DefaultProxy).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.XPath;

namespace ObsaDex.Net.Rest
{
	public class RestCall
	{
		private static readonly HttpClient _client = new HttpClient( new HttpClientHandler { DefaultProxyCredentials = new DefaultProxyCredentials() } );

		private readonly RestCallType _type;
		private readonly IRestApiUrlProvider _urlProvider;
		private readonly List<KeyValuePair<string, string>> _parameters = new List<KeyValuePair<string, string>>();
		private Stream _data;
		private string _fileName;

		public RestCall( RestCallType type, IRestApiUrlProvider urlProvider )
		{
			_type = type;
			_urlProvider = urlProvider;
		}

		public void AddParameter( string name, string value )
		{
			_parameters.Add( new KeyValuePair<string, string>( name, value ?? string.Empty ) );
		}

		public void AddParameter( string name, int value )
		{
			AddParameter( name, value.ToString( CultureInfo.InvariantCulture ) );
		}

		public void AddParameter( string name, long value )
		{
			AddParameter( name, value.ToString( CultureInfo.InvariantCulture ) );
		}

		public void AddParameter( string name, bool value )
		{
			AddParameter( name, value ? "true" : "false" );
		}

		/// <summary>
		/// Sends data (read from its current position, not disposed) as the multipart part "data"
		/// of a Post call.
		/// </summary>
		public void SetData( Stream data, string fileName )
		{
			_data = data;
			_fileName = fileName;
		}

		public XPathNavigator Invoke( string methodName )
		{
			string url = _urlProvider.ProvideUrl().AbsoluteUri + methodName;
			HttpRequestMessage request;
			if (_type == RestCallType.Get)
			{
				if (_parameters.Count > 0)
				{
					url += (url.IndexOf( '?' ) < 0 ? "?" : "&") + QueryString();
				}
				request = new HttpRequestMessage( HttpMethod.Get, url );
			}
			else
			{
				request = new HttpRequestMessage( HttpMethod.Post, url );
				request.Content = PostContent();
			}

			try
			{
				using (request)
				using (HttpResponseMessage response = _client.Send( request ))
				{
					if (!response.IsSuccessStatusCode)
					{
						throw new RestErrorException( "Http" + (int)response.StatusCode, methodName + ": HTTP " + (int)response.StatusCode + " " + response.ReasonPhrase );
					}
					using (Stream body = response.Content.ReadAsStream())
					{
						return ReadAnswer( body, methodName );
					}
				}
			}
			catch (HttpRequestException ex)
			{
				throw new RestNetworkException( methodName + ": " + ex.Message, ex );
			}
			catch (TaskCanceledException ex)
			{
				throw new RestNetworkException( methodName + ": the call timed out", ex );
			}
			catch (IOException ex)
			{
				throw new RestNetworkException( methodName + ": " + ex.Message, ex );
			}
		}

		private string QueryString()
		{
			StringBuilder query = new StringBuilder();
			foreach (KeyValuePair<string, string> parameter in _parameters)
			{
				if (query.Length > 0)
				{
					query.Append( '&' );
				}
				query.Append( Uri.EscapeDataString( parameter.Key ) ).Append( '=' ).Append( Uri.EscapeDataString( parameter.Value ) );
			}
			return query.ToString();
		}

		private HttpContent PostContent()
		{
			if (_data == null)
			{
				return new FormUrlEncodedContent( _parameters );
			}
			MultipartFormDataContent content = new MultipartFormDataContent();
			foreach (KeyValuePair<string, string> parameter in _parameters)
			{
				content.Add( new StringContent( parameter.Value ), parameter.Key );
			}
			content.Add( new StreamContent( _data ), "data", _fileName ?? "data" );
			return content;
		}

		private static XPathNavigator ReadAnswer( Stream body, string methodName )
		{
			XPathNavigator root;
			try
			{
				using (XmlReader reader = XmlReader.Create( body ))
				{
					root = new XPathDocument( reader ).CreateNavigator();
				}
			}
			catch (XmlException ex)
			{
				throw new RestErrorException( "BadAnswer", methodName + ": " + ex.Message, ex );
			}
			root.MoveToChild( XPathNodeType.Element );
			if (root.LocalName != "rsp")
			{
				throw new RestErrorException( "BadAnswer", methodName + ": the answer is not <rsp>" );
			}
			if (root.GetAttribute( "stat", string.Empty ) != "ok")
			{
				XPathNavigator err = root.SelectSingleNode( "err" );
				string code = err == null ? string.Empty : err.GetAttribute( "code", string.Empty );
				string message = err == null ? string.Empty : err.GetAttribute( "msg", string.Empty );
				throw new RestErrorException( code, message );
			}
			return root;
		}

		/// <summary>
		/// The client keeps the proxy credentials it saw at its first call; this passes on the ones set
		/// later on the default proxy (the proxy sign-in at start).
		/// </summary>
		private class DefaultProxyCredentials : ICredentials
		{
			public NetworkCredential GetCredential( Uri uri, string authType )
			{
				ICredentials credentials = WebRequest.DefaultWebProxy == null ? null : WebRequest.DefaultWebProxy.Credentials;
				return credentials == null ? null : credentials.GetCredential( uri, authType );
			}
		}
	}
}
