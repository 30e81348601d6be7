using System.Runtime.InteropServices;
using Microsoft.Web.WebView2.WinForms;

namespace ElsaRa
{
	/// <summary>
	/// Subclass of WebView2 that adds events and other functionality not provided
	/// out of box
	/// </summary>
	public class WebView2Extended : WebView2
	{
		/// <summary>
		/// New event that user can subscribe to intercept and handle navigation errors
		/// </summary>
		public event WebView2NavigateErrorEventHandler NavigateError;

		#region Constructor

		/// <summary>
		/// WebView2Extended Constructor
		/// </summary>
		public WebView2Extended()
		{
			// WebView2 reports a failed navigation through NavigationCompleted; the helper turns
			// it into NavigateError.
			WebView2EventHelper helper = new WebView2EventHelper(this);
			string navigationUri = null;
			NavigationStarting += (sender, e) => navigationUri = e.Uri;
			NavigationCompleted += (sender, e) =>
			{
				if (!e.IsSuccess)
				{
					object url = navigationUri, frame = Name, statusCode = (int)e.WebErrorStatus;
					bool cancel = false;
					helper.NavigateError(this, ref url, ref frame, ref statusCode, ref cancel);
				}
			};
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Raises the NavigateError event
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnNavigateError(WebView2NavigateErrorEventArgs e)
		{
			//if user subscribed to the event, fire it
			if (NavigateError != null)
				NavigateError(this, e);
		}

		#endregion

		#region Private classes and interfaces

		/// <summary>
		/// Class for handling automation events fired from active-x control
		/// </summary>
		private class WebView2EventHelper : StandardOleMarshalObject, DWebBrowserEvents2
		{
			//the parent WebView2
			private WebView2Extended parent;

			//the constructor
			public WebView2EventHelper(WebView2Extended parent)
			{
				//set the parent WebView2
				this.parent = parent;
			}

			/// <summary>
			/// Method called whenever some navigation error occurs on the WebView2
			/// </summary>
			/// <param name="pDisp">Represents the object that fired the event. </param>
			/// <param name="url">Address of the frame or window containing the resource that failed to navigate. </param>
			/// <param name="frame">Name of the frame in which the resource failed to navigate. </param>
			/// <param name="statusCode">The status code returned by the URLMoniker for this navigation. </param>
			/// <param name="cancel">A Boolean that is set by the Web Browser control to indicate whether navigation failed or succeeded. </param>
			/// <remarks>
			/// Documentation of DWebBrowserEvent2.NavigateError explains it can be canceled by setting cancel to false.
			/// But implementation of WebBrowser internally resets it to true.
			/// </remarks>
			public void NavigateError(object pDisp, ref object url, ref object frame, ref object statusCode, ref bool cancel)
			{
				//fire the event on the WebView2 so that user is aware of fail navigation
				parent.OnNavigateError(new WebView2NavigateErrorEventArgs(
					(string)url, (string)frame, (int)statusCode, cancel));
			}
		}

		#endregion
	}
}
