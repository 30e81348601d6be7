using System;

namespace ElsaRa
{
	/// <summary>
	/// Class for holding the arguments passed along NavigateError event.
	/// </summary>
	public class WebView2NavigateErrorEventArgs : EventArgs
	{
		/// <summary>
		/// The values are stored exactly as the constructor receives them. A null url or frame
		/// stays null.
		/// </summary>
		private string urlValue;
		private string frameValue;
		private int statusCodeValue;
		private bool cancelValue;

		/// <summary>
		/// Creates arguments for NavigateError event
		/// </summary>
		/// <param name="url">Address that could not be fetched</param>
		/// <param name="frame">Frame cause failed navigation</param>
		/// <param name="statusCode">Status code representing error</param>
		/// <param name="cancel">whether to cancel the event</param>
		public WebView2NavigateErrorEventArgs(string url, string frame, int statusCode, bool cancel)
		{
			urlValue = url;
			frameValue = frame;
			statusCodeValue = statusCode;
			cancelValue = cancel;
		}

		/// <summary>
		/// URL that could not be fetched
		/// </summary>
		public string Url
		{
			get
			{
				return urlValue;
			}
			set
			{
				urlValue = value;
			}
		}

		/// <summary>
		/// Frame causing navigation error
		/// </summary>
		/// <remarks>
		/// Generally it is WebView2 itself if using its default
		/// navigation mechanism.
		/// </remarks>
		public string Frame
		{
			get
			{
				return frameValue;
			}
			set
			{
				frameValue = value;
			}
		}

		/// <summary>
		/// The error, as URLMon HRESULT
		/// </summary>
		/// <remarks>
		/// Can be converted to Marshal.ThrowExceptionForHR
		/// </remarks>
		public int StatusCode
		{
			// StatusCode holds the raw HRESULT unchanged. Failure codes have the high bit set, so
			// they read as negative ints.
			get
			{
				return statusCodeValue;
			}
			set
			{
				statusCodeValue = value;
			}
		}

		/// <summary>
		/// To cancel currnet spontaneously failing navigation
		/// </summary>
		public bool Cancel
		{
			// Handlers may set Cancel. This class only stores the value and does nothing else with
			// it.
			get
			{
				return cancelValue;
			}
			set
			{
				cancelValue = value;
			}
		}
	}
}
