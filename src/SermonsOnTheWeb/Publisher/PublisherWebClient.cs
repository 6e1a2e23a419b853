using System;
using System.Net;

namespace SermonsOnTheWeb.Publisher
{
	/// <summary>
	/// The web client of the publisher. An ftps address is sent as FTP with SSL on, since the
	/// Upload Address may start with ftp, ftps, http or https.
	/// </summary>
	public class PublisherWebClient : WebClient
	{
		/// <summary>
		/// The shared client that reads the field value lists.
		/// </summary>
		public static readonly PublisherWebClient Http = new PublisherWebClient();

		protected override WebRequest GetWebRequest(Uri address)
		{
			if (address.Scheme != "ftps")
				return base.GetWebRequest(address);
			WebRequest request = base.GetWebRequest(new UriBuilder(address) { Scheme = Uri.UriSchemeFtp }.Uri);
			((FtpWebRequest)request).EnableSsl = true;
			return request;
		}
	}
}
