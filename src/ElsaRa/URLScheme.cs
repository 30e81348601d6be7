/*
 * Turns a URL of the app's own scheme into a dictionary of its query parameters, returning an
 * empty dictionary for blank, relative or foreign-scheme input.
 */
using System;
using System.Web;
using System.Collections.Generic;

namespace ElsaRa
{
	public class URLScheme
	{
		public static Dictionary<String, String> GetURLSchemeParams(String urlScheme)
		{
			Dictionary<String, String> nv = new Dictionary<String, String>();
			if (String.IsNullOrEmpty(urlScheme)
				|| (String.IsNullOrWhiteSpace(urlScheme)
				|| (!Uri.IsWellFormedUriString(urlScheme, UriKind.Absolute))))
				return nv;

			var url = new Uri(urlScheme);
			if (!url.Scheme.Equals(ConstHolder.URL_SCHEME_ID))
				return nv;

			// HTML-decoding first turns "&amp;" into "&" so that such separators split parameters;
			// ParseQueryString then URL-decodes names and values.
			var unescapedQS = HttpUtility.HtmlDecode(url.Query);
			var nvc = HttpUtility.ParseQueryString(unescapedQS);
			foreach (String key in nvc)
			{
				// A repeated parameter arrives comma-joined: "a=1&a=2" gives "1,2". A parameter
				// without "=" has no name and is skipped.
				if (key != null)
					nv[key] = nvc[key];
			}
			return nv;
		}
	}
}
