/*
 * Builds a string that starts with a space, " HostName:<machine name> <name>/<version>", from the
 * assembly that called the method, and records the call in userAgentAltered.
 */
using System;
using System.Net;
using System.Reflection;
using System.Text;
using System.Web;

namespace ElsaRa
{
	static class URLMonikers
	{
		public static bool userAgentAltered = false;
		public static string GenerateUserAgentString()
		{
			AssemblyName asmName = Assembly.GetCallingAssembly().GetName();
			String asmProductName = asmName.Name;
			String asmProductVersion = asmName.Version.ToString();
			String hostName = Dns.GetHostName();
			StringBuilder strBldr = new StringBuilder(4096);

			strBldr.Append(" HostName:" + hostName + " " + asmProductName + "/" + asmProductVersion);
			userAgentAltered = true;
			return strBldr.ToString();
		}
	}
}
