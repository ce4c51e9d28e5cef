using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using PinAuthentication.Models;

namespace PinAuthentication.Service.CommonService
{
	/// <summary>
	/// Sends a RequestInfo to ApiUrlBase + Endpoint and reads the JSON answer into T.
	/// </summary>
	public class RestApiClient
	{
		readonly HttpClient client;
		public string ApiUrlBase;

		public TimeSpan? Timeout;

		public RestApiClient()
		{
			this.client = new HttpClient(new HttpClientHandler()
			{
				AutomaticDecompression = DecompressionMethods.GZip
			});
		}

		/// <summary>
		/// The answer read into T. Any status other than 200, 201 or 202, and any exception, give
		/// default(T), which is null for a class. A 401 also marks the PIN session unauthorized.
		/// </summary>
		public Task<T> GetServiceResponse<T>(RequestInfo theRequest) where T : new()
		{
			return Read<T>(theRequest);
		}

		/// <summary>
		/// The force-update check, read as GetServiceResponse reads its answer.
		/// </summary>
		public Task<T> GetForceUdateResponse<T>(RequestInfo theRequest)
		{
			return Read<T>(theRequest);
		}

		async Task<T> Read<T>(RequestInfo theRequest)
		{
			T response = default(T);
			try
			{
				string body = await Send(theRequest);
				if (body != null)
				{
					response = JSONParser.DeserialiseObject<T>(body);
				}
			}
			catch (Exception ex)
			{
			}
			return response;
		}

		/// <summary>
		/// The body of a successful answer, or null.
		/// </summary>
		async Task<string> Send(RequestInfo theRequest)
		{
			// A null ApiUrlBase concatenates as an empty string, leaving an absolute Endpoint alone.
			String Uri = this.ApiUrlBase + theRequest.Endpoint;
			this.client.Timeout = Timeout ?? TimeSpan.FromSeconds(30);

			HttpResponseMessage requestResponse;
			if (theRequest.HttpMethod == HttpMethod.GET)
			{
				requestResponse = await this.client.GetAsync(Uri);
			}
			else
			{
				var httpContent = new StringContent(theRequest.RequestBody ?? "", Encoding.UTF8, "application/json");
				requestResponse = await this.client.PostAsync(Uri, httpContent);
			}

			if (requestResponse.StatusCode == HttpStatusCode.Unauthorized)
			{
				PinDataModel.IsAuthorized = false;
			}
			if (requestResponse.StatusCode == HttpStatusCode.OK ||
				requestResponse.StatusCode == HttpStatusCode.Created ||
				requestResponse.StatusCode == HttpStatusCode.Accepted)
			{
				return await requestResponse.Content.ReadAsStringAsync();
			}
			return null;
		}
	}
}
