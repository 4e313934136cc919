/*
 * Shared HTTP layer for the server data classes: each helper turns an action name or a full URL
 * into a request, sends it through one static HttpClient and deserializes the JSON body into the
 * requested type. Action-based helpers build the URL from the base server address and the
 * account's customer config, while the Url and Anonymous helpers take a complete URL. A stored
 * account token is attached as a header, and non-success statuses become exceptions.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Mellavio.TM.DataAccess
{
	public abstract class BaseDataAccess
	{
		private static readonly HttpClient httpClient = new HttpClient();

		private enum HttpAction
		{
			Get,
			Post,
			Put,
			Delete
		}

		protected static async Task<T> Get<T>(string action, Dictionary<string, object> parameters = null)
		{
			return await CallWebService<T>(BuildUrl(action, parameters), HttpAction.Get);
		}

		/// <summary>
		/// Takes a complete URL, so the CustomerConfig check in BuildUrl does not apply.
		/// </summary>
		protected static async Task<T> GetWithUrl<T>(string url, Dictionary<string, object> parameters = null)
		{
			return await CallWebService<T>(url, HttpAction.Get);
		}

		/// <summary>
		/// Reads the body as MellavioServerResponse and throws its Error text when Success is
		/// false, so callers only await it. The Put variant below works the same way.
		/// </summary>
		protected static async Task PostMellavioServerResponse(string action, object data, Dictionary<string, object> parameters = null)
		{
			var response = await Post<MellavioServerResponse>(action, data, parameters);
			if (!response.Success)
			{
				throw new Exception(response.Error);
			}
		}

		protected static async Task<T> Post<T>(string action, object data, Dictionary<string, object> parameters = null)
		{
			return await CallWebService<T>(BuildUrl(action, parameters), HttpAction.Post, data);
		}

		/// <summary>
		/// Posts to a complete URL that needs no customer config, though a stored token is still
		/// attached if one exists.
		/// </summary>
		protected static async Task<T> PostAnonymous<T>(string url, object data)
		{
			return await CallWebService<T>(url, HttpAction.Post, data);
		}

		protected static async Task PutMellavioServerResponse(string action, object data, Dictionary<string, object> parameters = null)
		{
			var response = await Put<MellavioServerResponse>(action, data, parameters);
			if (!response.Success)
			{
				throw new Exception(response.Error);
			}
		}

		protected static async Task<T> Put<T>(string action, object data, Dictionary<string, object> parameters = null)
		{
			return await CallWebService<T>(BuildUrl(action, parameters), HttpAction.Put, data);
		}

		protected static async Task<T> Delete<T>(string action, Dictionary<string, object> parameters = null)
		{
			return await CallWebService<T>(BuildUrl(action, parameters), HttpAction.Delete);
		}

		/// <summary>
		/// Only Post and Put send a body; Get and Delete drop any data.
		/// </summary>
		private static async Task<T> CallWebService<T>(string url, HttpAction action, object data = null)
		{
			HttpMethod method;
			object content;
			switch (action)
			{
				case HttpAction.Get:
					method = HttpMethod.Get;
					content = null;
					break;
				case HttpAction.Delete:
					method = HttpMethod.Delete;
					content = null;
					break;
				case HttpAction.Post:
					method = HttpMethod.Post;
					content = data;
					break;
				case HttpAction.Put:
					method = HttpMethod.Put;
					content = data;
					break;
				default:
					throw new NotSupportedException();
			}

			HttpResponseMessage response;
			// The request message is disposed once it has been sent, and the response is read
			// afterwards.
			using (var requestMessage = new HttpRequestMessage(method, url))
			{
				ConfigureHttpRequestMessage(requestMessage, content);
				response = await httpClient.SendAsync(requestMessage);
			}

			// A 401 is thrown as UnauthorizedAccessException, which is separate from the
			// HttpRequestException that EnsureSuccessStatusCode raises for other non-success
			// codes.
			if (response.StatusCode == HttpStatusCode.Unauthorized)
			{
				throw new UnauthorizedAccessException();
			}
			response.EnsureSuccessStatusCode();

			var json = await response.Content.ReadAsStringAsync();
			// An empty body deserializes to default(T), for example null for a list.
			return JsonConvert.DeserializeObject<T>(json);
		}

		private static void ConfigureHttpRequestMessage(HttpRequestMessage requestMessage, object content)
		{
			// No account or a blank token means no Token header is sent.
			var token = AppContext.Current.Account?.Token;
			if (!string.IsNullOrWhiteSpace(token))
			{
				requestMessage.Headers.Add("Token", token);
			}

			if (content != null)
			{
				requestMessage.Content = new StringContent(JsonConvert.SerializeObject(content), Encoding.UTF8, "application/json");
			}
		}

		private static string BuildUrl(string action, Dictionary<string, object> parameters)
		{
			// A signed-in account with CustomerConfig is required; without it, every action-based
			// call fails before anything is sent.
			var config = AppContext.Current.Account?.ToolManagement?.CustomerConfig;
			if (config == null)
			{
				throw new Exception("Account is missing CustomerConfig");
			}

			var sb = new StringBuilder(Constants.BaseURL);
			// For action Tool with AddressNumber 100 and ShipTo 5, this appends
			// appname=IFSToolManagement&prgname=HTTP&arguments=-ATMS%23Tool&AddressNumber=100&ShipTo=5,
			// where %23 is an encoded '#'.
			sb.Append($"appname=IFSToolManagement&prgname=HTTP&arguments=-ATMS%23{action}&AddressNumber={config.AddressNumber}&ShipTo={config.ShipTo}");

			if (parameters != null)
			{
				foreach (var parameter in parameters)
				{
					// Null values are skipped and keys and values are escaped, so {ToolID: "A 1",
					// Status: null} adds only &ToolID=A%201.
					if (parameter.Value != null)
					{
						sb.Append("&" + Uri.EscapeDataString(parameter.Key) + "=" + Uri.EscapeDataString(parameter.Value.ToString()));
					}
				}
			}

			return sb.ToString();
		}
	}
}
