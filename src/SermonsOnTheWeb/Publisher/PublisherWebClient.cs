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

		private bool ftpOverSsl;

		/// <summary>
		/// Gives the address to send to: an ftps address becomes the ftp one, sent with SSL on.
		/// </summary>
		public Uri GetRequestAddress(Uri address)
		{
			ftpOverSsl = address.Scheme == "ftps";
			return ftpOverSsl ? new UriBuilder(address) { Scheme = Uri.UriSchemeFtp }.Uri : address;
		}

		protected override WebRequest GetWebRequest(Uri address)
		{
			WebRequest request = base.GetWebRequest(address);
			if (ftpOverSsl)
				((FtpWebRequest)request).EnableSsl = true;
			return request;
		}
	}
}
