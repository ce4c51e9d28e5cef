/*
 * Sends REST calls through one HttpClient per instance and turns each reply into a typed object, a
 * string, or a file on disk. The constructor sets process-wide ServicePointManager options,
 * installs PinPublicKey as the server certificate check, and picks the client's base address from
 * ServiceConstants.IsZENSANIAService. Each request method follows the same path: build the URI
 * from ApiUrlBase and the endpoint, adjust buffer size and timeout, merge headers into the
 * client's default headers, send according to the request's HttpMethod, keep the reply in
 * RequestResponse, then map its status into a result. Headers added this way stay on the client
 * for later calls, and the static token, time and TempRecords fields are shared by every instance.
 * Exceptions inside a request method are caught and end in that method's default result instead of
 * reaching the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using ZENSANIA.Service.WebService;
using PinAuthentication.Models;
using PinAuthentication.Providers;

namespace ZENSANIA
{
	/// <summary>
	/// Default headers and the last reply are kept on the instance, so every call made through one
	/// instance sees headers left there by earlier calls on it.
	/// </summary>
	public class RestApiClient
	{
		/// <summary>
		/// Created once in the constructor with a native handler that decompresses gzip replies;
		/// being readonly, the same connection settings and default headers serve every call on
		/// this instance.
		/// </summary>
		readonly HttpClient client;
		/// <summary>
		/// Joined to RequestInfo.Endpoint by plain string concatenation, so the separating slash
		/// must come from one of the two; when this is null the endpoint alone is used and, if
		/// relative, is resolved against the client's BaseAddress, e.g. null plus "api/items" is
		/// sent relative to that base address.
		/// </summary>
		public string ApiUrlBase;

		/// <summary>
		/// This holds the same text as PublicZENSANIAOldSSLKey. PinPublicKey compares against the
		/// private fields, not this one.
		/// </summary>
		public static string ZENSANIAPublicKey = "3082010A0282010100C62BEBD08D3CCFBF30DBE60650AB643FE5F675850B284460819E48D9A4EEAD7FCAFC5BD5269845E36DAADD1ADD050FB6B985298B5975E61F908B6C59200DD932CA4FF409BB0AF4FA874F09FD88FED0D67E1C60CE5BEFE04D801247B653B3FE1A471E34D883FA955903789CF3BC8C507E027FFB09DA44445632F28598B888B9F74CCFB2AA1B59383073B725642FD453A636B953F79E05B6AB386680B1D888D3A9E3FAF138FAD81229575FDFE4A608CF4A919B2DC263BC2F05BAECB956E43E10440FB9E1C4207B7C507AE9536A5478D0CDC8197C1681D748E96DEEAD9FD8B3C2B7485E629A1BE4E0C61E5DC588B4804B8F657464549F28B3373C4CBDDA09F85C830203010001";
		/// <summary>
		/// Each of these four key strings is compared with ordinal, case-sensitive equality to the
		/// hex text that X509Certificate.GetPublicKeyString returns for the server's certificate,
		/// so a key that differs in any character is refused.
		/// </summary>
		static string PublicZENSANIAOldSSLKey = "3082010A0282010100C62BEBD08D3CCFBF30DBE60650AB643FE5F675850B284460819E48D9A4EEAD7FCAFC5BD5269845E36DAADD1ADD050FB6B985298B5975E61F908B6C59200DD932CA4FF409BB0AF4FA874F09FD88FED0D67E1C60CE5BEFE04D801247B653B3FE1A471E34D883FA955903789CF3BC8C507E027FFB09DA44445632F28598B888B9F74CCFB2AA1B59383073B725642FD453A636B953F79E05B6AB386680B1D888D3A9E3FAF138FAD81229575FDFE4A608CF4A919B2DC263BC2F05BAECB956E43E10440FB9E1C4207B7C507AE9536A5478D0CDC8197C1681D748E96DEEAD9FD8B3C2B7485E629A1BE4E0C61E5DC588B4804B8F657464549F28B3373C4CBDDA09F85C830203010001";
		static string PublicZENSANIANewSSLKey = "3082010A0282010100D9A3E66F59ABCD42CAACACF2237AD5A676C93E2F32D9CDD43F73D46AE704964C5175ED826BF199091A6B2DB76AD51E0EBAD90C7A5906FB5823791B31A11EB4DB5853A6B798471A9D860BE349D4DF42EEDB3410E4A00492F95D3F03E1C7BB47E1B24BD14B71746EC7805934CF9A7AE4E38E5C53D889EDE1F1C8324A4149B2C77FCC37B41F8A2CDAA331307A16466B03D4490EACB2F0A6B12E4B9BD716D685856068F54B1021748AEDF4CDBDC585201281CE92D91754A0AF89A323079823B635207AC67953E9120D4CFE829292959CD5DFF8B173D97637FD7BA91404AE8E93C2230FBCF1BD87F47AD1B9E81543DBC6C7846EC005F4D0F6A357EDD9442D6EDEE9470203010001";
		static string PublicZENSANIANewSSLKey_APIM = "3082010A0282010100B8B8FDFFBFECAE830C3139104AE18642FC69892AA7D2E3591CEF9FD73E2B5F35FBD2AF8268745BE1AB234F7AB1A7A2FF1ED0918A71D485FB20705A328C581AA4DFA4147635903522456F222B7BDC8C35FDCA11F267B2E900FB85ED77516044292A2FD442E011DF67B47DC4FA6B0C46752F39D91F18D8262AABCA23375EC1180FA7E2BB47A76786A312D485E8BD4E643AA88CDDF8D63C30B0D658CCDCFBAC82E183C6C028696FB520DF6B5065F433AAD261CFB5222504CF87D5AE7897B005779D4374092E517DFE3AB56C8717A93D8CFB725462209744B148185FB8D62B5A08C47081CDAA0BD5F0CE077063B8DAF3093F28823BEC4B9A81D0229B24AE0B0097790203010001";
		static string PublicZensaniaSSLKey = "3082010A0282010100E46D93F7D84336599D6F4A4B2FFEC2D34EC5034EB4D3D299D17543285F71F5CC46DEDD5693EEE15125FE98379DFA8B1A3289120041317CA77F76A8EC0DCABAC543DF407DA5E91AECD7275B563B5E13453A0B55B6B9862B16BBA2755EB7310C405AA2D5BC3D7AAE2931EEC21A3EA113818E23BC4247AA974B5DD575C11DB5978FC7EB4B066C5554AE2103A92ADCA6874D009EF8032595737C472880E0F50FA8C7ADB2E44CE9CCED77B24F3348A77D1D73680D8795D9D0D74EDDAAAB2C6586D4C4AACDDDF147DDE935974BF1366826F5FF44021265136F7BAF944A7966A4E029CF5BCA8B7467DBE0C173E67CB89A5D49BFE054806744210BD5E5CBC9D0FCCB9D210203010001";

		/// <summary>
		/// Sent as the X-Authorization header by the GetServiceResponse overload that takes a
		/// header dictionary; it is static, so a value set anywhere applies to every instance.
		/// </summary>
		public static string AccessToken = "";
		public static string AuthorizationToken = "";
		/// <summary>
		/// Set to the current time after each 200, 201 or 202 reply in the request methods; until
		/// then it holds the time the type was first initialized.
		/// </summary>
		public static DateTime LastServiceCallTime = DateTime.Now;
		/// <summary>
		/// Cleared at the start of the first generic GetServiceResponse and filled there only when
		/// a POST reply has the reason phrase "Bad Request"; the other request methods leave it as
		/// it is.
		/// </summary>
		public static string TempRecords = "";

		/// <summary>
		/// When null, the request methods use 30 seconds, or 80 seconds in the string-returning
		/// GetServiceResponse. All calls on one instance must resolve to the same timeout, because
		/// the client refuses changes after its first request: with this left null, a string call
		/// (80 s) followed by a typed call (30 s) makes the setter throw, and the typed call
		/// returns its default.
		/// </summary>
		public TimeSpan? Timeout;

		/// <summary>
		/// Reply from the most recent request on this instance; each request method overwrites it
		/// before mapping the status, and it stays readable after the method returns.
		/// </summary>
		public HttpResponseMessage RequestResponse;

		/// <summary>
		/// Optional filter consulted by ShouldSave; when it is null, every cookie passed to
		/// ShouldSave is kept.
		/// </summary>
		public Func<CookieJar, string, bool> ShouldSaveCookie;

		/// <summary>
		/// Keyed by the upper-cased cookie name that SaveCookiesOld builds, so a later cookie with
		/// the same name replaces the earlier one.
		/// </summary>
		public Dictionary<string, CookieJar> Cookies = new Dictionary<string, CookieJar>();

		/// <summary>
		/// Every construction re-applies these ServicePointManager settings, which are
		/// process-wide: TLS 1.2 only, idle connections kept with no time limit (-1), Expect:
		/// 100-continue on, and PinPublicKey as the server certificate callback, replacing any
		/// callback set before.
		/// </summary>
		public RestApiClient()
		{
			System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
			System.Net.ServicePointManager.MaxServicePointIdleTime = -1;
			System.Net.ServicePointManager.Expect100Continue = true;
			// The lambda forwards to the static PinPublicKey, so the check does not depend on
			// which instance installed it.
			System.Net.ServicePointManager.ServerCertificateValidationCallback =
				(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
				   => PinPublicKey(sender, certificate, chain, sslPolicyErrors);

			// Both branches build the same handler, with gzip decompression, custom SSL
			// verification on and no exception on a captive network; they differ only in the base
			// address.
			if (!ServiceConstants.IsZENSANIAService) // PingAuth Service
			{
				this.client = new HttpClient(new ModernHttpClient.NativeMessageHandler(throwOnCaptiveNetwork: false,
																					   customSSLVerification: true)
				{
					AutomaticDecompression = DecompressionMethods.GZip
				});

				this.client.BaseAddress = new Uri(ServiceConstants.PIN_AUTH_BASE_URL);
			}
			else
			{
				this.client = new HttpClient(new ModernHttpClient.NativeMessageHandler(throwOnCaptiveNetwork: false,
																					   customSSLVerification: true)
				{
					AutomaticDecompression = DecompressionMethods.GZip
				});

				this.client.BaseAddress = new Uri(ServiceConstants.ZENSANIA_BASE_URL);
			}
		}


		/// <summary>
		/// Sends one request and returns a T whose BaseResponse fields, when T derives from it,
		/// carry the HTTP status plus StatusCode 1 for 200, 201 or 202 and 0 otherwise. It returns
		/// default(T) for a 408 reply or for any exception, including the one
		/// EnsureSuccessStatusCode throws when a download fails. A 401 also clears
		/// PinDataModel.IsAuthorized.
		/// </summary>
		public async Task<T> GetServiceResponse<T>(RequestInfo theRequest) where T : new()
		{
			// Reset first so a body left by an earlier call does not carry over when this request
			// is not a 400 POST.
			TempRecords = "";
			T response = default(T);
			var startTime = DateTime.Now;
			var endtime = DateTime.Now;
			try
			{
				String Uri = this.ApiUrlBase + theRequest.Endpoint;
				// 49999999 bytes is about 47.7 MiB. A larger buffered response makes the read
				// throw, and the outer catch then returns default(T).
				// An HttpClient's settings can change only before its first request, so a later call
				// on this instance sets only what differs.
				if (this.client.MaxResponseContentBufferSize != 49999999)
					this.client.MaxResponseContentBufferSize = 49999999;

				if (Timeout != null)
				{
					if (this.client.Timeout != Timeout.Value)
						this.client.Timeout = Timeout.Value;
				}
				else
				{
					if (this.client.Timeout != TimeSpan.FromSeconds(30))
						this.client.Timeout = TimeSpan.FromSeconds(30);
				}

				if (theRequest.AdditionalRequestHeaders != null)
				{
					// Remove comes before Add because Add appends another value to a header that
					// already exists. The header then stays in DefaultRequestHeaders for every
					// later request on this instance, and a name the client refuses as a default
					// header makes Add throw, ending in default(T).
					foreach (KeyValuePair<string, string> item in theRequest.AdditionalRequestHeaders)
					{
						client.DefaultRequestHeaders.Remove(item.Key);
						client.DefaultRequestHeaders.Add(item.Key, item.Value);
					}
				}

				// For the ZENSANIA service every call sends HTTP Basic credentials:
				// "user:password" is turned into bytes with Encoding.Default and then Base64, e.g.
				// "a" and "b" give "a:b", bytes 61 3A 62, header "Basic YTpi". The header stays on
				// the client after this call.
				if (ServiceConstants.IsZENSANIAService)
				{
					var authInfo = ServiceConstants.ServiceZENSANIAUsername + ":" + ServiceConstants.ServiceZensaNiaPassword;
					authInfo = Convert.ToBase64String(Encoding.Default.GetBytes(authInfo));
					client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authInfo);
				}

				var headerMediaType = "application/json";
				StringContent httpContent = null;
				try
				{
					// Dispatches on the request's HttpMethod value. If none of the six branches
					// matches, no request is sent and the status checks below read RequestResponse
					// as an earlier call left it, or null on a new instance, which ends in the
					// outer catch and default(T).
					if (theRequest.HttpMethod == HttpMethod.GET)
					{
						RequestResponse = await this.client.GetAsync(Uri);
					}

					else if (theRequest.HttpMethod == HttpMethod.POST)
					{
						httpContent = new StringContent(theRequest.RequestBody, Encoding.UTF8, headerMediaType);
						try
						{
							RequestResponse = await this.client.PostAsync(Uri, httpContent);
						}
						catch (Exception ex)
						{
							// A failed post leaves no response of its own to read; the outer catch
							// returns default(T).
							throw;
						}
						// Only the reason-phrase text is compared, so a 400 whose phrase is not
						// exactly "Bad Request" leaves TempRecords empty; the status mapping below
						// still turns a 400 into a T with StatusCode 0.
						if (RequestResponse.ReasonPhrase == "Bad Request")
						{
							TempRecords = await RequestResponse.Content.ReadAsStringAsync();
						}
						else
						{
							TempRecords = "";
						}
					}

					else if (theRequest.HttpMethod == HttpMethod.PUT)
					{
						httpContent = new StringContent(theRequest.RequestBody, Encoding.UTF8, headerMediaType);
						RequestResponse = await this.client.PutAsync(Uri, httpContent);
					}

					else if (theRequest.HttpMethod == HttpMethod.DELETE)
					{
						RequestResponse = await this.client.DeleteAsync(Uri);
					}
					else if (theRequest.HttpMethod == HttpMethod.FILE_DOWNLOAD)
					{
						// Downloads by POSTing the JSON body and writing the whole reply to
						// FileFullPath. EnsureSuccessStatusCode throws for any non-2xx status, so
						// a failed download never reaches the status mapping. The
						// OK/Created/Accepted test then skips writing for other 2xx codes such as
						// 204.
						var path = theRequest.FileFullPath;

						var content = new StringContent(theRequest.RequestBody, Encoding.UTF8, headerMediaType);
						RequestResponse = await client.PostAsync(Uri, content);
						RequestResponse.EnsureSuccessStatusCode();
						if (RequestResponse.StatusCode == System.Net.HttpStatusCode.OK ||
							RequestResponse.StatusCode == System.Net.HttpStatusCode.Created ||
							RequestResponse.StatusCode == System.Net.HttpStatusCode.Accepted)
						{
							var responseStream = await RequestResponse.Content.ReadAsStreamAsync();
							byte[] fileBytes = null;
							// ReadFully holds the whole file in memory before one write, and the
							// reply itself was already limited by the 49999999-byte buffer
							// setting.
							fileBytes = ReadFully(responseStream);

							FileHelper.WriteAllBytes(path, fileBytes);

						}
					}
					else if (theRequest.HttpMethod == HttpMethod.FILE_UPLOAD)
					{
						// Sends the file at FileFullPath as a multipart/form-data part whose
						// Content-Disposition carries the name "file" and the request's FileName;
						// RequestBody is cleared so the request object no longer holds a JSON
						// body.
						var path = theRequest.FileFullPath;
						theRequest.RequestBody = "";
						var formContent = new MultipartFormDataContent();

						HttpContent fileStreamContent = new StreamContent(FileHelper.FileStreamOpen(path));

						fileStreamContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
						{
							Name = "file",
							FileName = theRequest.FileName
						};
						fileStreamContent.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("name", "contentFile"));
						fileStreamContent.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("filename", "\"" + theRequest.FileName + "\""));
						formContent.Add(fileStreamContent, "files");

						RequestResponse = await this.client.PostAsync(Uri, formContent);
					}

					endtime = DateTime.Now;


					// A 408 returns default(T), which is null for a class, and leaves
					// LastServiceCallTime unchanged.
					if (RequestResponse.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
					{
						return response;
					}
					// Only 200, 201 and 202 count as success; other 2xx codes such as 204 fall
					// through to the final else and get StatusCode 0.
					if (RequestResponse.StatusCode == System.Net.HttpStatusCode.OK ||
						RequestResponse.StatusCode == System.Net.HttpStatusCode.Created ||
						RequestResponse.StatusCode == System.Net.HttpStatusCode.Accepted)
					{

						LastServiceCallTime = DateTime.Now;

						// File transfers are already complete at this point, so no body is read
						// and the caller gets a new T marked StatusCode 1.
						if (theRequest.HttpMethod == HttpMethod.FILE_UPLOAD
							|| theRequest.HttpMethod == HttpMethod.FILE_DOWNLOAD)
						{
							response = new T();
							if (response is Model.ServiceModel.BaseResponse baseResponse)
							{
								baseResponse.HttpStatusCode = RequestResponse.StatusCode;
								baseResponse.StatusCode = 1;
							}
							return response;
						}


						await RequestResponse.Content.ReadAsStringAsync();
						// For the ZENSANIA service the body is not parsed. The caller gets a new T
						// with only the status fields set.
						if (!ServiceConstants.IsZENSANIAService)
						{
							var contentStream = await RequestResponse.Content.ReadAsStreamAsync();
							response = JSONParser.CreateFromJsonStream<T>(contentStream);
						}

						// A parse result of null is replaced by a new T, so a 2xx reply that
						// parses to nothing still returns an instance carrying the status.
						if (response is null)
						{
							response = new T();
							if (response is Model.ServiceModel.BaseResponse baseResponse)
							{
								baseResponse.HttpStatusCode = RequestResponse.StatusCode;
								baseResponse.StatusCode = 1;
							}
						}
						else
						{
							if (response is Model.ServiceModel.BaseResponse baseResponse)
							{
								baseResponse.HttpStatusCode = RequestResponse.StatusCode;
								baseResponse.StatusCode = 1;
							}
						}
					}


					else if (RequestResponse.StatusCode == System.Net.HttpStatusCode.Unauthorized)
					{
						// Shared authorization flag that is set to false on any 401, so code
						// reading PinDataModel.IsAuthorized afterwards sees false.
						PinDataModel.IsAuthorized = false;
						response = new T();
						if (response is Model.ServiceModel.BaseResponse baseResponse)
						{
							baseResponse.HttpStatusCode = RequestResponse.StatusCode;
							baseResponse.StatusCode = 0;
						}
					}
					else
					{
						// Every other status, e.g. 400, 404 or 500, gives a new T with StatusCode
						// 0 and the HTTP status, and LastServiceCallTime is not updated.
						response = new T();
						if (response is Model.ServiceModel.BaseResponse baseResponse)
						{
							baseResponse.HttpStatusCode = RequestResponse.StatusCode;
							baseResponse.StatusCode = 0;
						}
					}

				}
				catch (Exception ex)
				{
					throw;
				}
			}


			catch (Exception ex)
			{
			}
			// Reached after a normal mapping or after the outer catch has taken an exception, in
			// which case response may still be default(T).
			return response;
		}

		/// <summary>
		/// Same request path as the typed overload, but it returns text: the body on 200, 201 or
		/// 202, "" for other statuses and for successful file transfers, null on 408, and the
		/// initial string.Empty when an exception is caught. It defaults to an 80-second timeout
		/// and does not touch TempRecords or PinDataModel.
		/// </summary>
		public async Task<string> GetServiceResponse(RequestInfo theRequest)
		{
			string result = string.Empty;
			var startTime = DateTime.Now;
			var endtime = DateTime.Now;
			try
			{
				String Uri = this.ApiUrlBase + theRequest.Endpoint;
				// An HttpClient's settings can change only before its first request, so a later call
				// on this instance sets only what differs.
				if (this.client.MaxResponseContentBufferSize != 49999999)
					this.client.MaxResponseContentBufferSize = 49999999;

				if (Timeout != null)
				{
					if (this.client.Timeout != Timeout.Value)
						this.client.Timeout = Timeout.Value;
				}
				else
				{
					if (this.client.Timeout != TimeSpan.FromSeconds(80))
						this.client.Timeout = TimeSpan.FromSeconds(80);
				}

				if (theRequest.AdditionalRequestHeaders != null)
				{
					foreach (KeyValuePair<string, string> item in theRequest.AdditionalRequestHeaders)
					{
						client.DefaultRequestHeaders.Remove(item.Key);
						client.DefaultRequestHeaders.Add(item.Key, item.Value);
					}
				}

				// Same Basic header as the typed overload, rebuilt from the constants on each
				// call.
				if (ServiceConstants.IsZENSANIAService)
				{
					var authInfo = ServiceConstants.ServiceZENSANIAUsername + ":" + ServiceConstants.ServiceZensaNiaPassword;
					authInfo = Convert.ToBase64String(Encoding.Default.GetBytes(authInfo));
					client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authInfo);
				}

				var headerMediaType = "application/json";
				StringContent httpContent = null;
				try
				{
					if (theRequest.HttpMethod == HttpMethod.GET)
					{
						RequestResponse = await this.client.GetAsync(Uri);
					}

					else if (theRequest.HttpMethod == HttpMethod.POST)
					{
						httpContent = new StringContent(theRequest.RequestBody, Encoding.UTF8, headerMediaType);
						RequestResponse = await this.client.PostAsync(Uri, httpContent);
					}

					else if (theRequest.HttpMethod == HttpMethod.PUT)
					{
						httpContent = new StringContent(theRequest.RequestBody, Encoding.UTF8, headerMediaType);
						RequestResponse = await this.client.PutAsync(Uri, httpContent);
					}

					else if (theRequest.HttpMethod == HttpMethod.DELETE)
					{
						RequestResponse = await this.client.DeleteAsync(Uri);
					}
					else if (theRequest.HttpMethod == HttpMethod.FILE_DOWNLOAD)
					{
						var path = theRequest.FileFullPath;

						var content = new StringContent(theRequest.RequestBody, Encoding.UTF8, headerMediaType);
						RequestResponse = await client.PostAsync(Uri, content);
						RequestResponse.EnsureSuccessStatusCode();
						if (RequestResponse.StatusCode == System.Net.HttpStatusCode.OK ||
							RequestResponse.StatusCode == System.Net.HttpStatusCode.Created ||
							RequestResponse.StatusCode == System.Net.HttpStatusCode.Accepted)
						{
							var responseStream = await RequestResponse.Content.ReadAsStreamAsync();
							byte[] fileBytes = null;
							fileBytes = ReadFully(responseStream);

							FileHelper.WriteAllBytes(path, fileBytes);

						}
					}
					else if (theRequest.HttpMethod == HttpMethod.FILE_UPLOAD)
					{
						var path = theRequest.FileFullPath;
						theRequest.RequestBody = "";
						var formContent = new MultipartFormDataContent();

						HttpContent fileStreamContent = new StreamContent(FileHelper.FileStreamOpen(path));

						fileStreamContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
						{
							Name = "file",
							FileName = theRequest.FileName
						};
						fileStreamContent.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("name", "contentFile"));
						fileStreamContent.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("filename", "\"" + theRequest.FileName + "\""));
						formContent.Add(fileStreamContent, "files");

						RequestResponse = await this.client.PostAsync(Uri, formContent);
					}

					endtime = DateTime.Now;


					// Returning null here, while other failures return "", lets a caller tell a
					// 408 apart from them.
					if (RequestResponse.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
					{
						return null;
					}
					if (RequestResponse.StatusCode == System.Net.HttpStatusCode.OK ||
						RequestResponse.StatusCode == System.Net.HttpStatusCode.Created ||
						RequestResponse.StatusCode == System.Net.HttpStatusCode.Accepted)
					{
						LastServiceCallTime = DateTime.Now;

						if (theRequest.HttpMethod == HttpMethod.FILE_UPLOAD
							|| theRequest.HttpMethod == HttpMethod.FILE_DOWNLOAD)
						{
							return "";
						}
						// ReadAsStringAsync decodes the already buffered body using the charset
						// named in the reply's Content-Type when one is given.
						result = await RequestResponse.Content.ReadAsStringAsync();
					}
					else
					{

						// Every other status, 401 included, returns "", the same value a caught
						// exception gives, so "" alone does not tell these cases apart.
						return "";

					}

				}
				catch (Exception ex)
				{
					throw;
				}
			}

			catch (Exception ex)
			{
			}

			return result;
		}


		/// <summary>
		/// Variant without the new() constraint, so it never creates a T itself. Non-2xx statuses,
		/// successful file transfers and exceptions all return default(T), null for a class. Only a
		/// 2xx reply parsed from JSON yields an object, whose BaseResponse fields get the status
		/// and StatusCode 1 when T derives from BaseResponse. It sets no Basic header of its own,
		/// though one left on the client by an earlier call remains.
		/// </summary>
		public async Task<T> GetServiceResponseNonAbstract<T>(RequestInfo theRequest)
		{
			
			T response = default(T);
			var startTime = DateTime.Now;
			var endtime = DateTime.Now;
			try
			{
				String Uri = this.ApiUrlBase + theRequest.Endpoint;
				// An HttpClient's settings can change only before its first request, so a later call
				// on this instance sets only what differs.
				if (this.client.MaxResponseContentBufferSize != 49999999)
					this.client.MaxResponseContentBufferSize = 49999999;

				if (Timeout != null)
				{
					if (this.client.Timeout != Timeout.Value)
						this.client.Timeout = Timeout.Value;
				}
				else
				{
					if (this.client.Timeout != TimeSpan.FromSeconds(30))
						this.client.Timeout = TimeSpan.FromSeconds(30);
				}

				if (theRequest.AdditionalRequestHeaders != null)
				{
					foreach (KeyValuePair<string, string> item in theRequest.AdditionalRequestHeaders)
					{
						client.DefaultRequestHeaders.Remove(item.Key);
						client.DefaultRequestHeaders.Add(item.Key, item.Value);
					}
				}

				var headerMediaType = "application/json";
				StringContent httpContent = null;
				try
				{
					if (theRequest.HttpMethod == HttpMethod.GET)
					{
						RequestResponse = await this.client.GetAsync(Uri);
					}

					else if (theRequest.HttpMethod == HttpMethod.POST)
					{
						httpContent = new StringContent(theRequest.RequestBody, Encoding.UTF8, headerMediaType);
						RequestResponse = await this.client.PostAsync(Uri, httpContent);
					}

					else if (theRequest.HttpMethod == HttpMethod.PUT)
					{
						httpContent = new StringContent(theRequest.RequestBody, Encoding.UTF8, headerMediaType);
						RequestResponse = await this.client.PutAsync(Uri, httpContent);
					}

					else if (theRequest.HttpMethod == HttpMethod.DELETE)
					{
						RequestResponse = await this.client.DeleteAsync(Uri);
					}
					else if (theRequest.HttpMethod == HttpMethod.FILE_DOWNLOAD)
					{
						var path = theRequest.FileFullPath;

						var content = new StringContent(theRequest.RequestBody, Encoding.UTF8, headerMediaType);
						RequestResponse = await client.PostAsync(Uri, content);
						RequestResponse.EnsureSuccessStatusCode();
						if (RequestResponse.StatusCode == System.Net.HttpStatusCode.OK ||
							RequestResponse.StatusCode == System.Net.HttpStatusCode.Created ||
							RequestResponse.StatusCode == System.Net.HttpStatusCode.Accepted)
						{
							var responseStream = await RequestResponse.Content.ReadAsStreamAsync();
							byte[] fileBytes = null;
							fileBytes = ReadFully(responseStream);

							FileHelper.WriteAllBytes(path, fileBytes);

						}
					}
					else if (theRequest.HttpMethod == HttpMethod.FILE_UPLOAD)
					{
						var path = theRequest.FileFullPath;
						theRequest.RequestBody = "";
						var formContent = new MultipartFormDataContent();

						HttpContent fileStreamContent = new StreamContent(FileHelper.FileStreamOpen(path));

						fileStreamContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
						{
							Name = "file",
							FileName = theRequest.FileName
						};
						fileStreamContent.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("name", "contentFile"));
						fileStreamContent.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("filename", "\"" + theRequest.FileName + "\""));
						formContent.Add(fileStreamContent, "files");

						RequestResponse = await this.client.PostAsync(Uri, formContent);
					}

					endtime = DateTime.Now;

					// Any status outside 200, 201 and 202, including 408 and 401, returns
					// default(T) here, and PinDataModel is not updated.
					if (RequestResponse.StatusCode != System.Net.HttpStatusCode.OK &&
						RequestResponse.StatusCode != System.Net.HttpStatusCode.Created &&
						RequestResponse.StatusCode != System.Net.HttpStatusCode.Accepted)
					{
						if (response is Model.ServiceModel.BaseResponse baseResponse)
						{
							baseResponse.HttpStatusCode = RequestResponse.StatusCode;
							baseResponse.StatusCode = 0;
						}
						return response;
					}
					LastServiceCallTime = DateTime.Now;

					if (theRequest.HttpMethod == HttpMethod.FILE_UPLOAD
						|| theRequest.HttpMethod == HttpMethod.FILE_DOWNLOAD)
					{
						if (response is Model.ServiceModel.BaseResponse baseResponse)
						{
							baseResponse.HttpStatusCode = RequestResponse.StatusCode;
							baseResponse.StatusCode = 1;
						}
						return response;
					}


					await RequestResponse.Content.ReadAsStringAsync();
					await RequestResponse.Content.ReadAsStreamAsync();
					Stream contentStream = await RequestResponse.Content.ReadAsStreamAsync();
					// The body is parsed straight into T and returned as the parser gives it, null
					// included.
					response = JSONParser.CreateFromJsonStream<T>(contentStream);

					if (response is null)
					{
						if (response is Model.ServiceModel.BaseResponse baseResponse)
						{
							baseResponse.HttpStatusCode = RequestResponse.StatusCode;
							baseResponse.StatusCode = 1;
						}
					}
					else
					{
						if (response is Model.ServiceModel.BaseResponse baseResponse)
						{
							baseResponse.HttpStatusCode = RequestResponse.StatusCode;
							baseResponse.StatusCode = 1;
						}
					}
				}
				catch (Exception ex)
				{
					throw;
				}
			}
			catch (Exception ex)
			{
			}
			return response;
		}
		/// <summary>
		/// Variant for form-encoded calls: every request carries the static AccessToken as an
		/// X-Authorization header, and a POST sends the AdditionalRequestHeaders parameter as its
		/// form body, not as headers. Headers from theRequest.AdditionalRequestHeaders are still
		/// merged as in the other overloads, and 2xx replies are parsed as JSON.
		/// </summary>
		public async Task<T> GetServiceResponse<T>(RequestInfo theRequest, Dictionary<string, string> AdditionalRequestHeaders) where T : new()
		{
			T response =  default(T);
			var startTime = DateTime.Now;
			var endtime = DateTime.Now;
			try
			{
				String Uri = this.ApiUrlBase + theRequest.Endpoint;
				// An HttpClient's settings can change only before its first request, so a later call
				// on this instance sets only what differs.
				if (this.client.MaxResponseContentBufferSize != 49999999)
					this.client.MaxResponseContentBufferSize = 49999999;

				if (Timeout != null)
				{
					if (this.client.Timeout != Timeout.Value)
						this.client.Timeout = Timeout.Value;
				}
				else
				{
					if (this.client.Timeout != TimeSpan.FromSeconds(30))
						this.client.Timeout = TimeSpan.FromSeconds(30);
				}

				if (theRequest.AdditionalRequestHeaders != null)
				{
					foreach (KeyValuePair<string, string> item in theRequest.AdditionalRequestHeaders)
					{
						client.DefaultRequestHeaders.Remove(item.Key);
						client.DefaultRequestHeaders.Add(item.Key, item.Value);
					}
				}
				// Removing first keeps a single X-Authorization value on the client, the current
				// AccessToken, instead of adding one value per call.
				client.DefaultRequestHeaders.Remove("X-Authorization");
				client.DefaultRequestHeaders.Add("X-Authorization", AccessToken);
				// This media type labels the StringContent bodies of PUT and FILE_DOWNLOAD below;
				// the POST body is FormUrlEncodedContent, which sets the same type itself.
				var headerMediaType = "application/x-www-form-urlencoded";
				StringContent httpContent = null;
				try
				{
					if (theRequest.HttpMethod == HttpMethod.GET)
					{
						RequestResponse = await this.client.GetAsync(Uri);
					}

					else if (theRequest.HttpMethod == HttpMethod.POST)
					{
						httpContent = new StringContent(theRequest.RequestBody, Encoding.UTF8, headerMediaType);
						// The dictionary becomes the body as URL-encoded key=value pairs joined by
						// '&', e.g. {a: "1", b: "2 3"} sends "a=1&b=2+3"; a null dictionary makes
						// this constructor throw, ending in default(T).
						var Additional = new FormUrlEncodedContent(AdditionalRequestHeaders);
						RequestResponse = await this.client.PostAsync(Uri, Additional);
					}

					else if (theRequest.HttpMethod == HttpMethod.PUT)
					{
						httpContent = new StringContent(theRequest.RequestBody, Encoding.UTF8, headerMediaType);
						RequestResponse = await this.client.PutAsync(Uri, httpContent);
					}

					else if (theRequest.HttpMethod == HttpMethod.DELETE)
					{
						RequestResponse = await this.client.DeleteAsync(Uri);
					}
					else if (theRequest.HttpMethod == HttpMethod.FILE_DOWNLOAD)
					{
						var path = theRequest.FileFullPath;

						var content = new StringContent(theRequest.RequestBody, Encoding.UTF8, headerMediaType);
						RequestResponse = await client.PostAsync(Uri, content);
						RequestResponse.EnsureSuccessStatusCode();
						if (RequestResponse.StatusCode == System.Net.HttpStatusCode.OK ||
							RequestResponse.StatusCode == System.Net.HttpStatusCode.Created ||
							RequestResponse.StatusCode == System.Net.HttpStatusCode.Accepted)

						{
							var responseStream = await RequestResponse.Content.ReadAsStreamAsync();
							byte[] fileBytes = null;
							fileBytes = ReadFully(responseStream);

							FileHelper.WriteAllBytes(path, fileBytes);

						}
					}
					else if (theRequest.HttpMethod == HttpMethod.FILE_UPLOAD)
					{
						var path = theRequest.FileFullPath;
						theRequest.RequestBody = "";
						var formContent = new MultipartFormDataContent();

						HttpContent fileStreamContent = new StreamContent(FileHelper.FileStreamOpen(path));

						fileStreamContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
						{
							Name = "file",
							FileName = theRequest.FileName
						};
						fileStreamContent.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("name", "contentFile"));
						fileStreamContent.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("filename", "\"" + theRequest.FileName + "\""));
						formContent.Add(fileStreamContent, "files");

						RequestResponse = await this.client.PostAsync(Uri, formContent);
					}

					endtime = DateTime.Now;

					// Any status outside 200, 201 and 202 returns a new T with StatusCode 0; 408
					// and 401 get no special handling in this overload.
					if (RequestResponse.StatusCode != System.Net.HttpStatusCode.OK &&
						RequestResponse.StatusCode != System.Net.HttpStatusCode.Created &&
						RequestResponse.StatusCode != System.Net.HttpStatusCode.Accepted)
					{
						response = new T();
						if (response is Model.ServiceModel.BaseResponse baseResponse)
						{
							baseResponse.HttpStatusCode = RequestResponse.StatusCode;
							baseResponse.StatusCode = 0;
						}

						return response;
					}

		                LastServiceCallTime = DateTime.Now;

						if (theRequest.HttpMethod == HttpMethod.FILE_UPLOAD
							|| theRequest.HttpMethod == HttpMethod.FILE_DOWNLOAD)
						{
							response = new T();
							if (response is Model.ServiceModel.BaseResponse baseResponse)
							{
								baseResponse.HttpStatusCode = RequestResponse.StatusCode;
								baseResponse.StatusCode = 1;
							}

							return response;
						}


						await RequestResponse.Content.ReadAsStringAsync();
						await RequestResponse.Content.ReadAsStreamAsync();
						var contentStream = await RequestResponse.Content.ReadAsStreamAsync();
						// A null parse result is replaced below by a new T, so a 2xx reply that
						// parses to nothing still returns an instance carrying the status.
						response = JSONParser.CreateFromJsonStream<T>(contentStream);

						if (response is null)
						{
							response = new T();
							if (response is Model.ServiceModel.BaseResponse baseResponse)
							{
								baseResponse.HttpStatusCode = RequestResponse.StatusCode;
								baseResponse.StatusCode = 1;
							}
						}
						else
						{
							if (response is Model.ServiceModel.BaseResponse baseResponse)
							{
								baseResponse.HttpStatusCode = RequestResponse.StatusCode;
								baseResponse.StatusCode = 1;
							}
						}
				}
				catch (Exception ex)
				{
					throw;
				}
			}
			catch (Exception ex)
		   {
			}
			return response;
		}
		/// <summary>
		/// Copies the rest of a stream into a new array through 16 KiB reads until Read returns 0,
		/// e.g. 40,000 bytes arrive as 16,384 + 16,384 + 7,232. An empty stream gives an empty
		/// array, and the input stream is not disposed here.
		/// </summary>
		public static byte[] ReadFully(Stream input)
		{
			byte[] buffer = new byte[16 * 1024];
			using (MemoryStream ms = new MemoryStream())
			{
				int read;
				while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
				{
					ms.Write(buffer, 0, read);
				}
				return ms.ToArray();
			}
		}

		/// <summary>
		/// With no ShouldSaveCookie filter every cookie is kept; otherwise the filter's answer for
		/// this cookie and endpoint decides.
		/// </summary>
		bool ShouldSave(CookieJar cookie, string endpoint)
		{
			return ShouldSaveCookie == null || ShouldSaveCookie(cookie, endpoint);
		}

		// save http cookies
		void SaveCookiesOld(HttpResponseMessage response, string endpoint)
		{
			// Only Set-Cookie response headers are considered, and each value of that header is
			// handled as one cookie.
			foreach (var header in response.Headers)
			{
				if (header.Key != "Set-Cookie") continue;

				foreach (var cookieHeader in header.Value)
				{
					// Splits the cookie text on ';' into attributes and each attribute on '=';
					// only the first pair is used, e.g. "sid=abc; Path=/x" gives name "SID" and
					// value "abc", while the header's own Path and other attributes are replaced
					// by "/" and the request host.
					var cookie = cookieHeader
						.Split(';')
						.Select(s => s.Split('='))
						.ToArray();

					var newCookie = new CookieJar
					{
						Name = cookie[0][0].ToUpper(),
						Value = cookie[0][1],
						Path = "/",
						Domain = response.RequestMessage.RequestUri.Host
					};

					if (ShouldSave(newCookie, endpoint))
					{
						// overwrite the cookies
						Cookies[newCookie.Name] = newCookie;
					}
				}
			}
		}

		/// <summary>
		/// Server certificate callback: a null certificate is refused, otherwise the server is
		/// accepted only when the certificate's public key, as GetPublicKeyString hex text, equals
		/// one of the four stored key strings exactly.
		/// </summary>
		public static bool PinPublicKey(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
		{
			if (certificate == null)
			{
				return false;
			}

			// Compared below with string.Equals, which is ordinal and case-sensitive, so the
			// stored strings must use the same letter case as GetPublicKeyString's output.
			var pubKey = certificate.GetPublicKeyString();


			if (!ServiceConstants.IsZENSANIAService) // PingAuth Service
			{
				if (pubKey.Equals(PublicZENSANIANewSSLKey))
				{
					return true;
				}
				else if (pubKey.Equals(PublicZENSANIAOldSSLKey))
				{
					return true;
				}
				else if (pubKey.Equals(PublicZENSANIANewSSLKey_APIM))
				{
					return true;
				}
				else if (pubKey.Equals(PublicZensaniaSSLKey))
				{
					return true;
				}
				else
					return false;
			}
			else
			{
				if (pubKey.Equals(PublicZENSANIANewSSLKey))
				{
					return true;
				}
				else if (pubKey.Equals(PublicZENSANIAOldSSLKey))
				{
					return true;
				}
				else if (pubKey.Equals(PublicZENSANIANewSSLKey_APIM))
				{
					return true;
				}
				else if (pubKey.Equals(PublicZensaniaSSLKey))
				{
					return true;
				}
				else
					return false;
			}
		}

	}
}
