/*
 * Extends WebClient so that one CookieContainer is attached to every HTTP request and receives the
 * cookies of every response, keeping a cookie session across calls. The constructors also set a
 * proxy from the system proxy settings, using credentials read from the credential store by
 * FindCred when present and default credentials otherwise.
 */
using System;
using System.Net;

namespace Melnotro.Alnevio.System
{
	internal class WebClientExt : WebClient
	{
		/// <summary>
		/// Starts with a new, empty container; Auth uses this form and keeps the container
		/// afterwards.
		/// </summary>
		public WebClientExt(Uri address)
		{
			if(address == null) { throw new ArgumentNullException("address"); }

			BaseAddress = address.ToString();
			CookieContainer = new CookieContainer();
			SetupProxy();
		}

		/// <summary>
		/// Uses the caller's container, so cookies received here are added to that shared
		/// container.
		/// </summary>
		public WebClientExt(Uri address, CookieContainer container)
		{
			if(address == null) { throw new ArgumentNullException("address"); }
			if(container == null) { throw new ArgumentNullException("container"); }

			BaseAddress = address.ToString();
			CookieContainer = container;
			SetupProxy();
		}

		public CookieContainer CookieContainer { get; set; }

		/// <summary>
		/// Every request this client makes goes through here, which is where the shared container
		/// is attached.
		/// </summary>
		protected override WebRequest GetWebRequest(Uri address)
		{
			var r = base.GetWebRequest(address);
			var request = r as HttpWebRequest;

			if(request != null && CookieContainer != null)
			{
				request.CookieContainer = CookieContainer;
			}

			return r;
		}

		protected override WebResponse GetWebResponse(WebRequest request, IAsyncResult result)
		{
			var r = base.GetWebResponse(request, result);
			ReadCookies(r);
			return r;
		}


		/// <summary>
		/// Runs only when the base method returns a response; a response it throws as a
		/// WebException is not read for cookies.
		/// </summary>
		protected override WebResponse GetWebResponse(WebRequest request)
		{
			var r = base.GetWebResponse(request);
			ReadCookies(r);
			return r;
		}


		private void ReadCookies(WebResponse r)
		{
			var response = r as HttpWebResponse;
			if(response != null)
			{
				CookieContainer.Add(response.Cookies);
			}
		}

		void SetupProxy()
		{
			IWebProxy proxy = WebRequest.GetSystemWebProxy();
			var alnevioUri = new Uri(BaseAddress);
			// When the system settings bypass the proxy for this address, the client's Proxy is
			// left unchanged.
			if (proxy.IsBypassed(alnevioUri))
			{
				return;
			}

			var webProxy = new WebProxy(proxy.GetProxy(alnevioUri));
			string userName, password;
			if (FindCred(proxy, alnevioUri.AbsoluteUri, out userName, out password))
			{
				webProxy.UseDefaultCredentials = false;
				webProxy.Credentials = new NetworkCredential(userName, password);
				webProxy.BypassProxyOnLocal = false;
			}
			else
			{
				webProxy.UseDefaultCredentials = true;
			}

			Proxy = webProxy;
		}

		/// <summary>
		/// Looks up stored proxy credentials under three targets in turn: the proxy's authority
		/// (host and port), its DNS-safe host, then its host; the first that exists and loads wins,
		/// and false means none matched.
		/// </summary>
		public static bool FindCred(IWebProxy proxy, string targetUrl, out string userName, out string password)
		{
			userName = null;
			password = null;
			if (proxy == null) { return false;}
			var address = proxy.GetProxy(new Uri(targetUrl));
			if (address == null) { return false; }

			// Authority includes the port when it is not the scheme's default, so this target
			// differs from the later host-only ones.
			var cred = new CredentialManagement.Credential
			{
				Target = address.Authority
			};

			if (cred.Exists() && cred.Load())
			{
				userName = cred.Username;
				password = cred.Password;
				return true;
			}

			cred = new CredentialManagement.Credential
			{
				Target = address.DnsSafeHost
			};

			if (cred.Exists() && cred.Load())
			{
				userName = cred.Username;
				password = cred.Password;
				return true;
			}

			cred = new CredentialManagement.Credential
			{
				Target = address.Host
			};

			if (cred.Exists() && cred.Load())
			{
				userName = cred.Username;
				password = cred.Password;
				return true;
			}

			return false;
		}

	}
}
