/*
 * Downloads a file over HTTP for the update checker (through the default proxy). A 407 answer
 * throws ProxyAuthenticationException; a cancelled download throws OperationCanceledException.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;

namespace ObsaDex.Jing.Engine
{
	public class WrappedWebClient
	{
		private static readonly HttpClient _client = new HttpClient();

		public WrappedWebClient()
		{
		}

		public void DownloadFile(Uri address, string fileName, CancellationToken cancel)
		{
			using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, address))
			using (HttpResponseMessage response = _client.Send(request, HttpCompletionOption.ResponseHeadersRead, cancel))
			{
				if (response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
				{
					throw new ProxyAuthenticationException("The proxy asks for a sign-in.");
				}
				response.EnsureSuccessStatusCode();
				using (Stream body = response.Content.ReadAsStream(cancel))
				using (FileStream file = File.Create(fileName))
				{
					body.CopyToAsync(file, cancel).GetAwaiter().GetResult();
				}
			}
		}
	}
}
