/*
 * Holds one sermon's details and supplies the handlers a job runs as tasks: two encode steps, an
 * upload and a database post. The encode and upload steps start their work and return at once.
 * They keep that work in task.WorkState and end the task from a completion callback, passing on
 * any error. The archive step ends at once as skipped when no archive format is set.
 * AddSermonInfoToDatabase runs to completion on the calling thread and signals failure only by
 * throwing.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Windows.Forms;

namespace SermonsOnTheWeb.Publisher
{
	/// <summary>
	/// The task handlers that publish one sermon: encode the web and archive files, upload the web
	/// file and add the sermon to the database.
	/// </summary>
	public class SermonPublisher
	{
		private readonly SermonInfo sermon;

		public SermonPublisher(SermonInfo sermon)
		{
			this.sermon = sermon;
		}

		public void BeginEncodeWebSiteFile(Task task)
		{
			BeginEncode(task, AudioFormat.MP3, AudioFileDestination.Web, AppSettings.Instance.LocalWebContentFolder);
		}

		public void BeginEncodeArchiveFile(Task task)
		{
			if (AppSettings.Instance.ArchiveAudioFormat == AudioFormat.None)
				task.OnComplete(Task.Skipped);
			else
				BeginEncode(task, AppSettings.Instance.ArchiveAudioFormat, AudioFileDestination.Archive, AppSettings.Instance.ArchiveFolder);
		}

		private void BeginEncode(Task task, AudioFormat audioFormat, AudioFileDestination destination, string targetFolder)
		{
			SermonEncoder encoder = SermonEncoder.Create(audioFormat, sermon.SourceFileName, destination, targetFolder, sermon.EncodedFileBaseName, sermon);
			// WorkState keeps the encoder so that OnEncodingComplete, which receives only the
			// task, can call EndEncode on it.
			task.WorkState = encoder;
			encoder.ProgressChanged += task.UpdateProgress;
			encoder.BeginEncode(OnEncodingComplete, task);
		}

		private void OnEncodingComplete(object asyncState)
		{
			Task task = (Task)asyncState;
			// EndEncode reports any encoding error, which is passed on so that the failure reaches
			// the job rather than being lost on the callback thread.
			Exception error = null;
			try
			{
				((SermonEncoder)task.WorkState).EndEncode();
			}
			catch (Exception ex)
			{
				error = ex;
			}
			task.OnComplete(error);
		}

		public void BeginUploadWebSiteFile(Task task)
		{
			string fileName = sermon.EncodedFileBaseName + ".mp3";
			PublisherWebClient client = new PublisherWebClient();
			task.WorkState = client;
			client.Credentials = AppSettings.Instance.UploadCredential;
			// Progress is passed as a fraction: 512 of 2048 bytes sent gives 0.25.
			client.UploadProgressChanged += (sender, e) => task.UpdateProgress((double)e.BytesSent / e.TotalBytesToSend);
			client.UploadFileCompleted += (sender, e) =>
			{
				// The client is disposed within its own completion callback, before the task is
				// ended.
				client.Dispose();
				task.OnComplete(e.Error);
			};
			// The upload address is first turned into a folder so that the file name resolves
			// inside it rather than replacing its last segment. GetRequestAddress then swaps an
			// ftps scheme for ftp and turns on SSL for the request the client makes next. The
			// local file is the MP3 named from EncodedFileBaseName in the web content folder, the
			// folder the web encode step targets.
			client.UploadFileAsync(client.GetRequestAddress(new Uri(new Uri(AppSettings.ConvertUriFileNameToFolder(AppSettings.Instance.UploadAddress)), fileName)), null,
				Path.Combine(AppSettings.Instance.LocalWebContentFolder, fileName), task);
		}

		public void AddSermonInfoToDatabase(Task task)
		{
			NameValueCollection parameters = new NameValueCollection();
			parameters.Add("Title", sermon.Title);
			parameters.Add("SpeakerID", sermon.SpeakerId.ToString());
			parameters.Add("Date", sermon.Date.ToString("yyyy-MM-dd"));
			// Optional fields are sent only when set: a series or service number of zero or less,
			// and empty scripture or description, are left out of the form.
			if (sermon.SeriesId > 0)
				parameters.Add("SeriesID", sermon.SeriesId.ToString());
			if (sermon.ScriptureReference.Length > 0)
				parameters.Add("Scripture", sermon.ScriptureReference);
			parameters.Add("ServiceTypeID", sermon.ServiceTypeId.ToString());
			if (sermon.ServiceNumber > 0)
				parameters.Add("ServiceNumber", sermon.ServiceNumber.ToString());
			parameters.Add("AudioAvailable", "1");
			if (sermon.Description.Length > 0)
				parameters.Add("Description", sermon.Description);

			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(AppSettings.Instance.AdminUri, "ProcessEditSermon.php"));
			request.KeepAlive = false;
			request.Credentials = AppSettings.Instance.AdminCredential;
			// PreAuthenticate sends the credentials with later requests to the same address
			// without waiting for a challenge.
			request.PreAuthenticate = true;
			request.Method = "POST";
			request.UserAgent = Application.ProductName + '/' + Application.ProductVersion;
			request.ContentType = "application/x-www-form-urlencoded";

			StringBuilder formData = new StringBuilder();
			// Keys are ASCII literals and values are URL-encoded, so ASCII covers the whole body.
			foreach (string key in parameters)
			{
				if (formData.Length > 0)
					formData.Append('&');
				// Example: the title "Grace & Truth" is sent as Title=Grace+%26+Truth.
				formData.Append(key).Append('=').Append(HttpUtility.UrlEncode(parameters[key]));
			}

			byte[] codedFormData = Encoding.ASCII.GetBytes(formData.ToString());
			// ContentLength must be set before the request stream is opened and written.
			request.ContentLength = codedFormData.Length;
			using (Stream stream = request.GetRequestStream())
				stream.Write(codedFormData, 0, codedFormData.Length);

			// GetResponse itself throws WebException on error statuses; this check also rejects
			// any other reply that is not 200, such as 204.
			using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
			{
				// A non-OK status throws so the job reports the step as failed instead of treating
				// the sermon as added.
				if (response.StatusCode != HttpStatusCode.OK)
					throw new InvalidOperationException(response.StatusDescription);
			}
		}
	}
}
