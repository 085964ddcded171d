/*
 * Calls a JSON web service on behalf of callers: each public method hands a request object to
 * ExecuteRequest or ExecuteRequestAsString, which POST it as JSON to the route named on the
 * object's RouteAttribute and usually deserialize the reply. Calls reuse a cookie session that
 * Auth obtains and GetAuthContainerFromCache keeps in the process-wide MemoryCache under a key
 * built from address and credentials. ExecuteAuthSafeRequest wraps every call: on an HTTP 401 it
 * drops the cached session and repeats the call once, which makes the repeat authenticate again.
 * When an IRequestLog is given, each call made through ExecuteOnJsonServiceClient is reported to
 * it with timing and payloads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Caching;
using System.Text;
using System.Threading;
using Melnotro.Alnevio.Attributes;
using Melnotro.Alnevio.Dto;
using Melnotro.Alnevio.System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Melnotro.Alnevio
{
	/// <summary>
	/// Record of one service call, filled by ExecuteOnJsonServiceClient and passed to IRequestLog;
	/// for the authentication call Request and Response are empty strings.
	/// </summary>
	public class RequestInfo
	{
		public string EndPoint { get; set; }
		public string Request { get; set; }
		public string Response { get; set; }
		public DateTime StartDateTime { get; set; }
		public TimeSpan OverallElapsed { get; set; }
		public int ManagedThreadId { get; set; }
	}
	public class AlnevioClient : IAlnevioClient
	{
		private readonly Uri address;
		private readonly string userName;
		private readonly string password;
		private readonly MemoryCache cache;
		private readonly IRequestLog logRequest;
		private readonly string cacheKey;
		public AlnevioClient(Uri address, string userName, string password) : this(address, userName, password, null)
		{
		}

		/// <summary>
		/// Guards creating and removing the cached session for this instance, so its threads
		/// trigger one Auth rather than one each.
		/// </summary>
		private readonly object syncAuth = new object();

		public AlnevioClient(Uri address, string userName, string password, IRequestLog logRequest)
		{
			this.address = address;
			this.userName = userName;
			this.password = password;
			this.cache = MemoryCache.Default;
			this.logRequest = logRequest;
			// Key has the form "CookieContainer|address|userName|password", so clients with
			// different addresses or credentials get separate cached sessions.
			this.cacheKey = string.Join("|", "CookieContainer", address, userName, password);
		}

		public List<ManufacturerComponent> GetAlternativeManufacturerComponentsById(RequestAlternativeManufacturerComponentsById request)
		{
			return ExecuteRequest<List<ManufacturerComponent>>(request);
		}
		[Obsolete("Use GetManufacturerComponentsByIdForMelnotroRequest")]
		public ManufacturerComponentDetail GetManufacturerComponentById(RequestManufacturerComponentById request)
		{
			return ExecuteRequest<ManufacturerComponentDetail>(request);
		}
		public List<ManufacturerComponent> GetManufacturerComponentsByDescriptiveSearch(RequestManufacturerComponentsByDescriptiveSearch request)
		{
			return ExecuteRequest<List<ManufacturerComponent>>(request);
		}
		public List<ManufacturerComponentDetail> GetManufacturerComponentsByPartNumber(RequestManufacturerComponentsByPartNumber request)
		{
			return ExecuteRequest<List<ManufacturerComponentDetail>>(request);
		}
		public List<List<ManufacturerComponentDetail>> GetMultipleManufacturerComponentsByPartNumber(RequestMultipleManufacturerComponentsByPartNumber request)
		{
			return ExecuteRequest<List<List<ManufacturerComponentDetail>>>(request);
		}
		public List<CurrentPrice> GetPricingForMultipleSupplierComponentsById(RequestPricingForMultipleSupplierComponentsById request)
		{
			return ExecuteRequest<List<CurrentPrice>>(request);
		}
		public List<CurrentPrice> GetPricingForSupplierComponentById(RequestPricingForSupplierComponentById request)
		{
			return ExecuteRequest<List<CurrentPrice>>(request);
		}
		public List<ExchangeRateItem> GetExchangeRates(RequestExchangeRates request)
		{
			return ExecuteRequest<List<ExchangeRateItem>>(request);
		}
		public List<PartNumberSuggestion> GetPartNumberSuggestion(RequestPartNumberSuggestion request)
		{
			return ExecuteRequest<List<PartNumberSuggestion>>(request);
		}
		public List<Stock> GetStockForMultipleSupplierComponentsById(RequestStockForMultipleSupplierComponentsById request)
		{
            return ExecuteRequest<List<Stock>>(request);
        }
		public List<Stock> GetStockForSupplierComponentById(RequestStockForSupplierComponentById request)
		{
            return ExecuteRequest<List<Stock>>(request);
        }
		public SubscriptionStatus GetSubscriptionStatus(RequestSubscriptionStatus request)
		{
            return ExecuteRequest<SubscriptionStatus>(request);
        }
		public SupplierComponent GetSupplierComponentById(RequestSupplierComponentById request)
		{
            return ExecuteRequest<SupplierComponent>(request);
        }
		public List<SupplierComponent> GetSupplierComponentsByManufacturerComponentId(RequestSupplierComponentsByManufacturerComponentId request)
		{
            return ExecuteRequest<List<SupplierComponent>>(request);
        }
		public List<SupplierComponent> GetSupplierComponentsByPartNumber(RequestSupplierComponentsByPartNumber request)
		{
            return ExecuteRequest<List<SupplierComponent>>(request);
        }
		/// <summary>
		/// The reply is a JSON object whose property values are each a supplier; "$.*" selects
		/// every value whatever its property name, in document order, and the names are dropped.
		/// </summary>
		public List<Supplier> GetAllSuppliers(RequestSuppliers request)
		{
			var json = ExecuteRequestAsString(request);
			var response = JObject.Parse(json);
			var suppliers = response.SelectTokens("$.*");
			List<Supplier> res = new List<Supplier>();
			foreach (var supplier in suppliers)
			{
                res.Add(supplier.ToObject<Supplier>());
			}
			return res;
		}
		public void SetMelnotroIdToAlnevioId(RequestSetMelnotroIdToAlnevioId request)
		{
            ExecuteRequest<string>(request);
        }
		public void ClearMelnotroIdToAlnevioId(RequestClearMelnotroIdToAlnevioId request)
		{
            ExecuteRequest<string>(request);
        }


		public ResponseManufacturerComponentsForMelnotroEx GetManufacturerComponentsByDescriptiveSearchForMelnotroEx(
			RequestManufacturerComponentsForMelnotroEx request)
		{
            return ExecuteRequest<ResponseManufacturerComponentsForMelnotroEx>(request);
        }

		public List<MelnotroSupplierComponent> GetSupplierComponentsByManufacturerComponentIdsForMelnotro(RequestSupplierComponentsForMelnotro request)
		{
            return ExecuteRequest<List<MelnotroSupplierComponent>>(request);
        }

		public List<MelnotroManufacturerComponent> GetManufacturerComponentsByIdForMelnotroRequest(RequestComponentsByIdForMelnotro request)
		{
			var json = ExecuteRequestAsString(request);
			var response = JObject.Parse(json);
			// Only the first top-level property value is used and deserialized as the whole list;
			// further properties are ignored, and an object with no properties yields null.
			var components = response.SelectTokens("$.*");
			foreach (var component in components)
			{
				return component.ToObject<List<MelnotroManufacturerComponent>>();
			}
			return null;
        }

		public List<ComponentManufactureSupplierPair> GetSupplierComponentsByPartNumberForMelnotroRequest(
		    RequestSupplierComponentsByPartNumberForMelnotro request)
		{
			var json = ExecuteRequestAsString(request);
			var response = JObject.Parse(json);
			// Reads the ComponentPairs array; each element carries a ManufacturerComponent and a
			// SupplierComponent object that are deserialized into one pair.
			var suppliers = response.SelectTokens("$.ComponentPairs").FirstOrDefault();
			List<ComponentManufactureSupplierPair> res = new List<ComponentManufactureSupplierPair>();
			foreach (var supplierToken in suppliers)
			{
				var manufacturer = supplierToken.SelectTokens("ManufacturerComponent").FirstOrDefault();
				var supplier = supplierToken.SelectTokens("SupplierComponent").FirstOrDefault();

				var item = new ComponentManufactureSupplierPair();
				item.ManufactureComponent = manufacturer.ToObject<MelnotroManufacturerComponent>();
				item.SupplierComponent = supplier.ToObject<MelnotroSupplierComponent>();
				res.Add(item);
			}
			return res;
		}

		/// <summary>
		/// The reply body is discarded, so a failure is seen only as a WebException from the
		/// upload.
		/// </summary>
		public void PaymentRenewalStatusRequest(PaymentRenewalStatusRequest request)
		{
            ExecuteRequestAsString(request);
        }

		/// <summary>
		/// Unlike the DTO-based calls, the caller supplies the endpoint name and the raw JSON body,
		/// the reply is returned unparsed, and nothing is sent to the request log.
		/// </summary>
		public string ExecuteJsonRequestToAlnevio(string endPointName, string request)
		{
			return ExecuteAuthSafeRequest(() =>
			{
				using (var client = new WebClientExt(address, GetAuthContainerFromCache()))
				{
					// Joins the base address and endpoint name with a slash.
					string url = string.Format("{0}/{1}", client.BaseAddress, endPointName);
					client.Headers[HttpRequestHeader.ContentType] = "application/json";
					client.Headers[HttpRequestHeader.Accept] = "application/json";
					client.Encoding = Encoding.UTF8;
					return client.UploadString(url, request);
				}
			});
		}

		/// <summary>
		/// Deserializes the whole reply body as T; the void callers above use T = string and ignore
		/// the result.
		/// </summary>
		private T ExecuteRequest<T>(object dto)
		{
			var responseString = ExecuteRequestAsString(dto);
			return JsonConvert.DeserializeObject<T>(responseString);
		}

		private string ExecuteRequestAsString(object dto)
		{
			return ExecuteAuthSafeRequest(() =>
			{
				// A fresh WebClientExt per call, sharing the cached CookieContainer so the session
				// cookies go with each request.
				using (var client = new WebClientExt(address, GetAuthContainerFromCache()))
				{
					client.Encoding = Encoding.UTF8;
					return ExecuteOnJsonServiceClient(client, dto);
				}
			});
		}

		/// <summary>
		/// Double-checked lookup: the unlocked read serves the common case, and the second read
		/// inside the lock stops threads that waited on the lock from authenticating again once the
		/// first has stored a session.
		/// </summary>
		private CookieContainer GetAuthContainerFromCache()
		{
			var value = cache.Get(cacheKey) as CookieContainer;
			if(value == null)
			{
				lock(syncAuth)
				{
					value = cache.Get(cacheKey) as CookieContainer;
					if(value == null)
					{
						value = Auth();
						// MemoryCache.Default is process-wide, so client instances share a session
						// only when their address and credentials are the same; the session is
						// dropped after ten hours even if the server would still accept it.
						cache.Add(cacheKey, value, DateTime.Now.AddHours(10));
					}
				}
			}
			return value;
		}

		/// <summary>
		/// Posts the credentials to the AuthenticationRequest route with a new, empty cookie
		/// container; the cookies the reply sets are collected into it by WebClientExt, and that
		/// container becomes the session for later calls.
		/// </summary>
		private CookieContainer Auth()
		{
			using(var client = new WebClientExt(address))
			{
				client.BaseAddress = address.ToString();

				var authDto = new AuthenticationRequest
				{
					Username = userName,
					Password = password
				};

				// skipLoggingDetails keeps the credentials and the reply out of the logged request
				// record.
				ExecuteOnJsonServiceClient(client, authDto, true);

				return client.CookieContainer;
			}
		}

		/// <summary>
		/// Precondition: the DTO's type must carry a RouteAttribute, or attr is null and reading
		/// its Path throws.
		/// </summary>
		private string ExecuteOnJsonServiceClient(WebClient client, object dto, bool skipLoggingDetails = false)
		{
			if(client == null || dto == null)
			{
				throw new ArgumentNullException("Invalid request data.");
			}

			var attr = (RouteAttribute)Attribute.GetCustomAttribute(dto.GetType(), typeof(RouteAttribute));
			// Plain concatenation with no separator, so route paths begin with "/".
			string url = client.BaseAddress + attr.Path;
			RequestInfo requestInfo = null;

			client.Headers[HttpRequestHeader.ContentType] = "application/json";
			var request = JsonConvert.SerializeObject(dto);
			// Timing starts before serialization finishes only in the sense that StartDateTime is
			// taken here; if UploadString throws, no record is logged.
			if(IsLogging)
			{
				requestInfo = new RequestInfo
				{
					StartDateTime = DateTime.Now,
					EndPoint = url,
					Request = (skipLoggingDetails ? string.Empty : request),
					ManagedThreadId = Thread.CurrentThread.ManagedThreadId
				};
			}

			// WebClient.UploadString sends the body with POST.
			var response = client.UploadString(url, request);

			if(requestInfo != null)
			{
				requestInfo.Response = (skipLoggingDetails ? string.Empty : response);
				requestInfo.OverallElapsed = (DateTime.Now - requestInfo.StartDateTime);
				LogRequest(requestInfo);
			}
			return response;
		}

		private void LogRequest(RequestInfo requestInfo)
		{
			if (requestInfo == null) {return;}
			logRequest.LogRequest(requestInfo);
		}

		private bool IsLogging
		{
			get { return logRequest != null; }
		}

		/// <summary>
		/// Only a WebException that carries an HTTP 401 response triggers a retry, and only one; a
		/// failure of the retry, and every other exception, reaches the caller.
		/// </summary>
		private TResult ExecuteAuthSafeRequest<TResult>(Func<TResult> request)
		{
			try
			{
				return request();
			}
			catch(WebException wex)
			{
				// wex.Response is null when no response arrived (for example a connection
				// failure); using accepts null, and the cast then yields null so the exception is
				// rethrown.
				using (var wr = wex.Response)
				{
					var httpResponse = wr as HttpWebResponse;
					if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.Unauthorized)
					{
						lock (syncAuth)
						{
							// Removing the entry makes the retried delegate call
							// GetAuthContainerFromCache again, which finds nothing and runs Auth.
							cache.Remove(cacheKey);
						}
						return request();
					}

					// A bare throw keeps the original stack trace.
					throw;
				}				
			}
		}
	}
}
