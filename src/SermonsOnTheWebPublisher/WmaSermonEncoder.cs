using System;
using WMEncoderLib;

namespace SermonsOnTheWebPublisher
{
	/// <summary>Encodes an audio source file encoded with the default wma codec into another wma format.</summary>
	public class WmaSermonEncoder : SermonEncoder
	{
		/// <summary>Initializes a new WmaSermonEncoder instance.</summary>
		/// <param name="sourceFileName">See <see cref="SermonEncoder.SourceFileName"/>.</param>
		/// <param name="targetFileName">See <see cref="SermonEncoder.TargetFileName"/>.</param>
		/// <param name="info">See <see cref="SermonEncoder.SermonInfo"/>.</param>
		public WmaSermonEncoder(String sourceFileName, String targetFileName, SermonInfo info) :
			base(sourceFileName, targetFileName, info)
		{
		}

		/// <summary>Finishes the encoding process and checks the result.</summary>
		/// <exception cref="InvalidOperationException">The call to <see cref="SermonEncoder.BeginEncode"/> was not made before calling <see cref="SermonEncoder.EndEncode"/>,
		/// the process was canceled explicitly, or an error occurred during encoding.
		/// In the former two cases, the <see cref="Exception.Message"/> will contain the reason for the error.</exception>
		public override void EndEncode()
		{
			if(_wmEncoder == null) throw new InvalidOperationException("Encoding not started.");
			try
			{
				// Any state other than stopped counts as a cancel.
				if(_wmEncoder.RunState != WMENC_ENCODER_STATE.WMENC_ENCODER_STOPPED) throw new InvalidOperationException("Encoding canceled.");
				if(_wmEncoder.ErrorState != 0) throw new InvalidOperationException(String.Format("WMA encoding failed with error code {0}.", _wmEncoder.ErrorState));
			}
			finally
			{
				// Runs even when a check throws, so the encoder is stopped and the field cleared.
				Dispose();
			}
		}

		/// <summary>Disposes of the resources used while encoding.</summary>
		/// <param name="disposing"><see langword="true"/> when called from <see cref="SermonEncoder.Dispose()"/>;
		/// <see langword="false"/> when called from the finalizer.</param>
		protected override void Dispose(Boolean disposing)
		{
			if(disposing && _wmEncoder != null)
			{
				// Stop halts a run in progress before the reference is dropped.
				_wmEncoder.Stop();
				_wmEncoder = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>Gets the encoding progress from 0 to 1, or <see cref="Double.NaN"/> if the value is unavailable.</summary>
		public override Double Progress
		{
			get
			{
				// NaN when not running, as no value is available; the Job timer leaves the status
				// text unchanged.
				if(_wmEncoder == null || _wmEncoder.RunState != WMENC_ENCODER_STATE.WMENC_ENCODER_RUNNING)
					return Double.NaN;
				return (Double)_wmEncoder.Statistics.EncodingTime * 10 / (_wmAudioSource.Duration / 1000d);
			}
		}

		/// <summary>
		/// Only the stopped state completes the encode, whether it stopped on success or on error.
		/// </summary>
		private void OnWMStateChange(WMENC_ENCODER_STATE state)
		{
			if(state == WMENC_ENCODER_STATE.WMENC_ENCODER_STOPPED)
				OnEncodingComplete();
		}
		
		private WMEncoder _wmEncoder;
		private IWMEncAudioSource _wmAudioSource;
	}
}
