/*
 * Wraps the server's REST endpoints for gateways, devices, points, device groups and the user
 * account, and turns each reply into a Result-style object instead of an exception. Almost every
 * method follows the same pattern: put m_token as a bearer token on the shared m_nomalClient, send
 * the request to a relative path, and parse a 200 reply with Json.NET into the declared result
 * type. A 401 becomes Status -2. Some methods also map 400 to Status 1, and everything else
 * becomes -10. Because m_token is read at each call, a token stored before a call is the one that
 * call sends. SetPointValueAsync hands its work to m_loginPage, and GetUserAsync stores the user
 * id in m_uid.
 */
using AgriIotMaui.Api.Models;
using AgriIotMaui.DataLogic;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace AgriIotMaui.Api
{
    public partial class ApiClient
    {
        #region 设备管理

        /// <summary>
        /// 节点修改
        /// </summary>
        public async Task<ArrayResult<IotFrePoints>> ModifyFrePointsAsync(int id, int frePoint1, int frePoint2, int frePoint3, int frePoint4)
        {
            // Every path ends with a Result-style object and never throws. Status 0 is success, -2
            // means the session expired, 1 means invalid parameters, and -10 means a network
            // error.
            try
            {
                // The token goes on the client's default headers, not on this one request. It
                // therefore stays on the shared m_nomalClient and is sent with every later request
                // through that client until another method overwrites it. It must be set before
                // the send below, or the request goes out with whatever header was there before.
                m_nomalClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", m_token);
                // Only the four frequency values are set on the body object, and id travels in the
                // URL instead. Any other members of IotFrePoints keep whatever values the
                // parameterless constructor gives them.
                var jsonString = JsonConvert.SerializeObject(new IotFrePoints()
                {
                    frePoint1 = frePoint1,
                    frePoint2 = frePoint2,
                    frePoint3 = frePoint3,
                    frePoint4 = frePoint4
                });
                // StringContent built from a bare string defaults to a text/plain media type. The
                // next line replaces it with application/json so that the server reads the body as
                // JSON.
                var content = new StringContent(jsonString);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                // For example, id 12 gives "api/v1/gateways/12/frepoints". The path is relative,
                // so HttpClient resolves it against the client's base address. Without a base
                // address the call throws, and the catch below turns that into -10.
                var httpMessage = await m_nomalClient.PutAsync($"api/v1/gateways/{id}/frepoints", content);
                // The status code is checked before the body is read. A body returned with a 401
                // or 400 is therefore never parsed; a fixed result is built in its place.
                if (httpMessage.StatusCode == HttpStatusCode.OK)
                {
                    var str = await httpMessage.Content.ReadAsStringAsync();
                    // On a 200 the server's own Status and Msg are passed through unchanged. A
                    // successful HTTP reply can still carry a non-zero Status from the server.
                    return JsonConvert.DeserializeObject<ArrayResult<IotFrePoints>>(str);
                }
                else if (httpMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // These fixed messages ask the user to log in again (for 401) or report
                    // invalid parameters (for 400). The callers can show Msg directly.
                    return new ArrayResult<IotFrePoints>() { Status = -2, Msg = "登录超时，请重新登录" };
                }
                else if (httpMessage.StatusCode == HttpStatusCode.BadRequest)
                {
                    return new ArrayResult<IotFrePoints>() { Status = 1, Msg = "参数无效" };
                }
            }
            catch { }
            // Reached by any exception, any other status, and any failure to parse the reply. All
            // of them are reported as a network error.
            return new ArrayResult<IotFrePoints>() { Status = -10, Msg = "网络异常" };
        }

        /// <summary>
        /// 设置节点坐标
        /// </summary>
        public async Task<Result> ModifyDevicePositionAsync(int id, double lng, double lat, string address)
        {
            // Follows the same steps as ModifyFrePointsAsync. A 200 gives the parsed Result, 401
            // gives -2, 400 gives 1, and any other status or exception gives -10.
            try
            {
                m_nomalClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", m_token);
                // The device id goes in the path, while the longitude, latitude and address text
                // go in the JSON body built from IotMapLocation.
                var jsonString = JsonConvert.SerializeObject(new IotMapLocation()
                {
                    Lng = lng,
                    Lat = lat,
                    Address = address
                });
                var content = new StringContent(jsonString);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                // For example, id 7 gives "api/v1/devices/7/location", sent as a PUT with the JSON
                // body.
                var httpMessage = await m_nomalClient.PutAsync($"api/v1/devices/{id}/location", content);
                if (httpMessage.StatusCode == HttpStatusCode.OK)
                {
                    var str = await httpMessage.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<Result>(str);
                }
                else if (httpMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new Result() { Status = -2, Msg = "登录超时，请重新登录" };
                }
                else if (httpMessage.StatusCode == HttpStatusCode.BadRequest)
                {
                    return new Result() { Status = 1, Msg = "参数无效" };
                }
            }
            catch { }
            return new Result() { Status = -10, Msg = "网络异常" };
        }

        /// <summary>
        /// 扫描配置
        /// </summary>
        public async Task<ResultType> PostScanDeviceAsync(IotDeviceScanInput input)
        {
            // The caller's input object is serialized whole, as given. A null input serializes to
            // the JSON literal null and is still posted.
            try
            {
                m_nomalClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", m_token);
                var jsonString = JsonConvert.SerializeObject(input);
                var content = new StringContent(jsonString);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                // The scan result uses POST and is parsed as ResultType, not as Result, so the
                // caller gets whatever extra members ResultType declares.
                var httpMessage = await m_nomalClient.PostAsync("api/v1/devices/scan-create", content);
                if (httpMessage.StatusCode == HttpStatusCode.OK)
                {
                    var str = await httpMessage.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<ResultType>(str);
                }
                else if (httpMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ResultType() { Status = -2, Msg = "登录超时，请重新登录" };
                }
                else if (httpMessage.StatusCode == HttpStatusCode.BadRequest)
                {
                    return new ResultType() { Status = 1, Msg = "参数无效" };
                }
            }
            catch { }
            return new ResultType() { Status = -10, Msg = "网络异常" };
        }

        /// <summary>
        /// 删除设备
        /// </summary>
        public async Task<Result> DeleteIotDevicesAsync(int deviceId)
        {
            // This method has only a 401 branch, so a 400 reply falls through to the final -10
            // like any other status. The 401 result carries an empty Msg instead of the
            // login-timeout text.
            try
            {
                m_nomalClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", m_token);
                // A DELETE carries no body, so no content or content type is built. The device id
                // in the path is the only input.
                var httpMessage = await m_nomalClient.DeleteAsync($"api/v1/devices/{deviceId}");
                if (httpMessage.StatusCode == HttpStatusCode.OK)
                {
                    var str = await httpMessage.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<Result>(str);
                }
                else if (httpMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new Result() { Status = -2, Msg = "" };
                }
            }
            catch { }
            return new Result() { Status = -10, Msg = "网络异常" };

        }

        /// <summary>
        /// Reads a gateway's net-card value with a GET on "api/v1/gateways/{deviceId}/net-card" and
        /// parses the reply as EntityResult&lt;string&gt;. A 401 gives -2 with an empty Msg, and
        /// everything else gives -10.
        /// </summary>
        public async Task<EntityResult<string>> GetDeviceNetCardAsync(int deviceId)
        {
            try
            {
                m_nomalClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", m_token);
                var httpMessage = await m_nomalClient.GetAsync($"api/v1/gateways/{deviceId}/net-card");
                if (httpMessage.StatusCode == HttpStatusCode.OK)
                {
                    var str = await httpMessage.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<EntityResult<string>>(str);
                }
                else if (httpMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new EntityResult<string>() { Status = -2, Msg = "" };
                }
            }
            catch { }
            return new EntityResult<string>() { Status = -10, Msg = "网络异常" };

        }

        /// <summary>
        /// 获取听组设备详情
        /// </summary>
        public async Task<EntityResult<TzDeviceEx>> GetTZDeviceAsync(int id)
        {
            // Fetches one device's details as EntityResult<TzDeviceEx>. The path is built by
            // concatenation, so id 3 gives "api/v1/gateways/devices/3/device-info". Only 200 and
            // 401 get their own results.
            try
            {
                m_nomalClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", m_token);
                var httpMessage = await m_nomalClient.GetAsync("api/v1/gateways/devices/" + id + "/device-info");
                if (httpMessage.StatusCode == HttpStatusCode.OK)
                {
                    var str = await httpMessage.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<EntityResult<TzDeviceEx>>(str);
                }
                else if (httpMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new EntityResult<TzDeviceEx>() { Status = -2, Msg = "" };
                }
            }
            catch { }
            return new EntityResult<TzDeviceEx>() { Status = -10, Msg = "网络异常" };
        }

        /// <summary>
        /// 获取网关详情
        /// </summary>
        public async Task<EntityResult<TzGatewayEx>> GetDevicegatewayAsync(int id)
        {
            // Fetches gateway details as EntityResult<TzGatewayEx> from
            // "api/v1/gateways/{id}/gateway-info". It has the same 200/401/-10 branches as the
            // device-details call above.
            try
            {
                m_nomalClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", m_token);
                var httpMessage = await m_nomalClient.GetAsync($"api/v1/gateways/{id}/gateway-info");
                if (httpMessage.StatusCode == HttpStatusCode.OK)
                {
                    var str = await httpMessage.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<EntityResult<TzGatewayEx>>(str);
                }
                else if (httpMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new EntityResult<TzGatewayEx>() { Status = -2, Msg = "" };
                }
            }
            catch { }
            return new EntityResult<TzGatewayEx>() { Status = -10, Msg = "网络异常" };
        }

        /// <summary>
        /// Reads device info from a path under "api/mqtt/v1" instead of "api/v1". It still uses the
        /// same client, token and result mapping, and the reply is parsed as
        /// EntityResult&lt;MiniDTUDeviceInfo&gt;.
        /// </summary>
        public async Task<EntityResult<MiniDTUDeviceInfo>> GetMiniDtuSetInfoAsync(int id)
        {
            try
            {
                m_nomalClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", m_token);
                var httpMessage = await m_nomalClient.GetAsync($"api/mqtt/v1/mini-dtus/{id}/device-info");
                if (httpMessage.StatusCode == HttpStatusCode.OK)
                {
                    var str = await httpMessage.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<EntityResult<MiniDTUDeviceInfo>>(str);
                }
                else if (httpMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new EntityResult<MiniDTUDeviceInfo>() { Status = -2, Msg = "" };
                }
            }
            catch { }
            return new EntityResult<MiniDTUDeviceInfo>() { Status = -10, Msg = "网络异常" };
        }

        /// <summary>
        /// Issues a GET on "api/mqtt/v1/image-devices/{id}/upload-image" and parses the reply as a
        /// plain Result. Only the members Result declares are read from the body.
        /// </summary>
        public async Task<Result> GetDeviceImageAsync(int id)
        {
            try
            {
                m_nomalClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", m_token);
                var httpMessage = await m_nomalClient.GetAsync($"api/mqtt/v1/image-devices/{id}/upload-image");
                if (httpMessage.StatusCode == HttpStatusCode.OK)
                {
                    var str = await httpMessage.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<Result>(str);
                }
                else if (httpMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new Result() { Status = -2, Msg = "" };
                }
            }
            catch { }
            return new Result() { Status = -10, Msg = "网络异常" };
        }

        #endregion

        /// <summary>
        /// 获取他人的网关列表（分页）
        /// </summary>
        public async Task<PageResult<IotGateway>> GetOtherGatewaysAsync(int pageIndex, int pageSize, string groupPath, string keyword)
        {
            // pageIndex and pageSize are sent exactly as passed, with no range check here. For
            // example, 1 and 20 give "pageIndex=1&pageSize=20". Out-of-range values are left to
            // the server to accept or reject.
            try
            {
                m_nomalClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", m_token);
                // groupPath and keyword are URL-escaped. A null value becomes an empty parameter,
                // for example "...&groupPath=&keyword=".
                var httpMessage = await m_nomalClient.GetAsync($"api/v1/other-gateways/page?pageIndex={pageIndex}&pageSize={pageSize}&groupPath={WebUtility.UrlEncode(groupPath)}&keyword={WebUtility.UrlEncode(keyword)}");
                if (httpMessage.StatusCode == HttpStatusCode.OK)
                {
                    var str = await httpMessage.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<PageResult<IotGateway>>(str);
                }
                else if (httpMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new PageResult<IotGateway>() { Status = -2, Msg = "" };
                }
            }
            catch { }
            return new PageResult<IotGateway>() { Status = -10, Msg = "网络异常" };
        }

        /// <summary>
        /// 获取网关列表
        /// </summary>
        public async Task<ArrayResult<IotGateway>> GetGatewaysAsync(string keyword)
        {
            // This is the unpaged overload. It shares its name with the paged one below, and C#
            // picks between them by the argument list: a single string selects this one.
            try
            {
                m_nomalClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", m_token);
                // The parameter is always present. A null or empty keyword still sends "keyword="
                // with no value.
                var httpMessage = await m_nomalClient.GetAsync("api/v1/gateways?keyword=" + WebUtility.UrlEncode(keyword));
                if (httpMessage.StatusCode == HttpStatusCode.OK)
                {
                    var str = await httpMessage.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<ArrayResult<IotGateway>>(str);
                }
                else if (httpMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ArrayResult<IotGateway>() { Status = -2, Msg = "" };
                }
            }
            catch { }
            return new ArrayResult<IotGateway>() { Status = -10, Msg = "网络异常" };
        }

        /// <summary>
        /// 获取网关列表（分页）
        /// </summary>
        public async Task<PageResult<IotGateway>> GetGatewaysAsync(int pageIndex, int pageSize, string groupPath, string keyword)
        {
            // Paged listing of the caller's gateways. It builds the same query as
            // GetOtherGatewaysAsync but uses "api/v1/gateways/page", so both paged lists parse
            // into PageResult<IotGateway>.
            try
            {
                m_nomalClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", m_token);
                var httpMessage = await m_nomalClient.GetAsync($"api/v1/gateways/page?pageIndex={pageIndex}&pageSize={pageSize}&groupPath={WebUtility.UrlEncode(groupPath)}&keyword={WebUtility.UrlEncode(keyword)}");
                if (httpMessage.StatusCode == HttpStatusCode.OK)
                {
                    var str = await httpMessage.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<PageResult<IotGateway>>(str);
                }
                else if (httpMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new PageResult<IotGateway>() { Status = -2, Msg = "" };
                }
            }
            catch { }
            return new PageResult<IotGateway>() { Status = -10, Msg = "网络异常" };
        }

        /// <summary>
        /// 网关重启
        /// </summary>
        public async Task<Result> ModifyRestartdAsync(int id)
        {
            // Asks the server to restart gateway id with a PUT. The reply is parsed as Result, so
            // success is Status 0 from the server's own body.
            try
            {
                m_nomalClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", m_token);
                // Passing null content sends a PUT with no body. The gateway id in the path is the
                // only input.
                var httpMessage = await m_nomalClient.PutAsync($"api/v1/gateways/{id}/restart", null);
                if (httpMessage.StatusCode == HttpStatusCode.OK)
                {
                    var str = await httpMessage.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<Result>(str);
                }
                else if (httpMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new Result() { Status = -2, Msg = "" };
                }
            }
            catch { }
            return new Result() { Status = -10, Msg = "网络异常" };
        }

        /// <summary>
        /// 获取点位列表（控制）
        /// </summary>
        public async Task<ArrayResult<PointIdentity>> GetIotControlPointsAsync(string grouppath)
        {
            // Unlike the gateway lists, a null or empty grouppath leaves the query string out
            // entirely, so no groupPath parameter is sent at all. An empty parameter is not sent
            // either.
            try
            {
                // The query starts empty, so the request URL is the bare path unless a group path
                // is given.
                string query = "";
                if (!string.IsNullOrEmpty(grouppath))
                {
                    // grouppath is URL-escaped. For example, "a/b" gives "?groupPath=a%2Fb".
                    query = "?groupPath=" + WebUtility.UrlEncode(grouppath);
                }

                m_nomalClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", m_token);
                var httpMessage = await m_nomalClient.GetAsync("api/v1/points/control-identities" + query);
                if (httpMessage.StatusCode == HttpStatusCode.OK)
                {
                    var str = await httpMessage.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<ArrayResult<PointIdentity>>(str);
                }
                else if (httpMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ArrayResult<PointIdentity>() { Status = -2, Msg = "" };
                }
            }
            catch { }
            return new ArrayResult<PointIdentity>() { Status = -10, Msg = "网络异常" };
        }
        /// <summary>
        /// 获取点位列表（数字）
        /// </summary>
        public async Task<ArrayResult<PointIdentity>> GetIotDigitalPointsAsync(string grouppath, int gatewaysId = 0)
        {
            // Builds an optional query from two filters. For example, grouppath "g" with
            // gatewaysId 5 gives "?groupPath=g&gatewaysId=5". An empty grouppath with 5 gives
            // "?gatewaysId=5", and gatewaysId 0 or below adds nothing.
            try
            {
                string query = "";
                if (!string.IsNullOrEmpty(grouppath))
                {
                    // Here grouppath is appended as given, with no UrlEncode call. The
                    // control-point method above escapes it.
                    query = "?groupPath=" + grouppath;
                }
                if (gatewaysId > 0)
                {
                    // "?" or "&" is chosen by whether a groupPath part already exists. This keeps
                    // the URL well formed for either combination of filters.
                    query += (query.Length == 0 ? "?" : "&") + $"gatewaysId={gatewaysId}";
                }

                m_nomalClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", m_token);
                var httpMessage = await m_nomalClient.GetAsync("api/v1/points/digital-identities" + query);
                if (httpMessage.StatusCode == HttpStatusCode.OK)
                {
                    var str = await httpMessage.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<ArrayResult<PointIdentity>>(str);
                }
                else if (httpMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ArrayResult<PointIdentity>() { Status = -2, Msg = "" };
                }
            }
            catch { }
            return new ArrayResult<PointIdentity>() { Status = -10, Msg = "网络异常" };
        }

        /// <summary>
        /// Lists sensor points. It builds the optional groupPath query the same way as the
        /// digital-point method but has no gateway filter, and the reply is parsed as
        /// ArrayResult&lt;PointIdentity&gt;.
        /// </summary>
        public async Task<ArrayResult<PointIdentity>> GetIotSensorPointsAsync(string grouppath)
        {
            try
            {
                string query = "";
                if (!string.IsNullOrEmpty(grouppath))
                {
                    query = "?groupPath=" + grouppath;
                }

                m_nomalClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", m_token);
                var httpMessage = await m_nomalClient.GetAsync("api/v1/points/sensor-identities" + query);
                if (httpMessage.StatusCode == HttpStatusCode.OK)
                {
                    var str = await httpMessage.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<ArrayResult<PointIdentity>>(str);
                }
                else if (httpMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ArrayResult<PointIdentity>() { Status = -2, Msg = "" };
                }
            }
            catch { }
            return new ArrayResult<PointIdentity>() { Status = -10, Msg = "网络异常" };
        }

        /// <summary>
        /// 获取点位值
        /// </summary>
        public async Task<EntityResult<string>> GetPointsValue(long id)
        {
            // Reads one point's current value from "api/v1/points/{id}/value". The value is typed
            // as string in EntityResult<string>, so any conversion to a number or enum is left to
            // the caller.
            try
            {
                m_nomalClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", m_token);
                var httpMessage = await m_nomalClient.GetAsync($"api/v1/points/{id}/value");
                if (httpMessage.StatusCode == HttpStatusCode.OK)
                {
                    var str = await httpMessage.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<EntityResult<string>>(str);
                }
                else if (httpMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new EntityResult<string>() { Status = -2, Msg = "" };
                }
            }
            catch { }
            return new EntityResult<string>() { Status = -10, Msg = "网络异常" };
        }
        /// <summary>
        /// 操控点位值
        /// </summary>
        public async Task<Result> SetPointValueAsync(long id, string value)
        {
            // No HTTP request is made here. Status starts at -10 and is replaced only when
            // m_loginPage exists, and Msg is never assigned, so it keeps whatever default Result
            // gives it.
            var result = new Result() { Status = -10 };
            if (m_loginPage != null)
            {
                // The int returned by m_loginPage.SetPointValue becomes Status as it is. There is
                // no try block here, so an exception from that call reaches the caller.
                result.Status = await m_loginPage.SetPointValue(id, value);
            }
            return result;
        }

        /// <summary>
        /// 获取指定点位枚举值
        /// </summary>
        public async Task<ArrayResult<EnumMemberBasis>> GetEnumMemberAsync(long pointId)
        {
            // Fetches the enum members defined for a point as ArrayResult<EnumMemberBasis>. A 401
            // gives -2 with an empty Msg, and anything else gives -10.
            try
            {
                m_nomalClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", m_token);
                var httpMessage = await m_nomalClient.GetAsync($"api/v1/points/{pointId}/enum-members");
                if (httpMessage.StatusCode == HttpStatusCode.OK)
                {
                    var str = await httpMessage.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<ArrayResult<EnumMemberBasis>>(str);
                }
                else if (httpMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ArrayResult<EnumMemberBasis>() { Status = -2, Msg = "" };
                }
            }
            catch { }
            return new ArrayResult<EnumMemberBasis>() { Status = -10, Msg = "网络异常" };
        }

        #region 点位历史
        /// <summary>
        /// 获取历史数据传感器点位
        /// </summary>
        public async Task<PageResult<PointValue>> GetPointHistAsync(long id, string startTime, string endTime)
        {
            // startTime and endTime are inserted into the query as given, with no UrlEncode call.
            // The caller must pass them in the form the server expects. A 200 reply is parsed as
            // PageResult<PointValue>.
            try
            {
                m_nomalClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", m_token);
                // For example, id 5 gives "api/v1/points/5/data?startTime=…&endTime=…", with the
                // two strings copied in verbatim.
                var httpMessage = await m_nomalClient.GetAsync($"api/v1/points/{id}/data?startTime={startTime}&endTime={endTime}");
                if (httpMessage.StatusCode == HttpStatusCode.OK)
                {
                    var str = await httpMessage.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<PageResult<PointValue>>(str);
                }
                else if (httpMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new PageResult<PointValue>() { Status = -2, Msg = "登录超时，请重新登录" };
                }
                else if (httpMessage.StatusCode == HttpStatusCode.BadRequest)
                {
                    return new PageResult<PointValue>() { Status = 1, Msg = "参数无效" };
                }
            }
            catch { }
            return new PageResult<PointValue>() { Status = -10, Msg = "网络异常" };
        }

        /// <summary>
        /// 获取历史数据枚举点位
        /// </summary>
        public async Task<PageResult<EnumPointValue>> GetPointEnumHistAsync(long id, string startTime, string endTime)
        {
            // This is the enum counterpart of GetPointHistAsync. It uses the same time-range query
            // but sends it to "enum-data" and parses into PageResult<EnumPointValue>. It keeps the
            // same 401 and 400 mappings.
            try
            {
                m_nomalClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", m_token);
                var httpMessage = await m_nomalClient.GetAsync($"api/v1/points/{id}/enum-data?startTime={startTime}&endTime={endTime}");
                if (httpMessage.StatusCode == HttpStatusCode.OK)
                {
                    var str = await httpMessage.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<PageResult<EnumPointValue>>(str);
                }
                else if (httpMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new PageResult<EnumPointValue>() { Status = -2, Msg = "登录超时，请重新登录" };
                }
                else if (httpMessage.StatusCode == HttpStatusCode.BadRequest)
                {
                    return new PageResult<EnumPointValue>() { Status = 1, Msg = "参数无效" };
                }
            }
            catch { }
            return new PageResult<EnumPointValue>() { Status = -10, Msg = "网络异常" };
        }
        #endregion

        #region 曲线接口
        /// <summary>
        /// 获取指定点位和历史数据
        /// </summary>
        public async Task<ArrayResult<PointData6>> GetPointData6Async(string startTime, string endTime, long[] ids)
        {
            // The ids and time range go in a JSON body instead of the URL, so a long id list does
            // not lengthen the query string. The body is serialized from QueryPointsParams before
            // the request is sent.
            try
            {
                var jsonString = JsonConvert.SerializeObject(new QueryPointsParams()
                {
                    Ids = ids,
                    StartTime = startTime,
                    EndTime = endTime
                });
                var content = new StringContent(jsonString);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                // Here the header is set after the body is built. Only its position before
                // PostAsync matters.
                m_nomalClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", m_token);
                var httpMessage = await m_nomalClient.PostAsync("api/v1/points/sensor-data6", content);
                if (httpMessage.StatusCode == HttpStatusCode.OK)
                {
                    var str = await httpMessage.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<ArrayResult<PointData6>>(str);
                }
                else if (httpMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ArrayResult<PointData6>() { Status = -2, Msg = "登录超时，请重新登录" };
                }
                else if (httpMessage.StatusCode == HttpStatusCode.BadRequest)
                {
                    return new ArrayResult<PointData6>() { Status = 1, Msg = "参数无效" };
                }
            }
            catch { }
            return new ArrayResult<PointData6>() { Status = -10, Msg = "网络异常" };
        }
        #endregion

        /// <summary>
        /// 获取点位列表
        /// </summary>
        public async Task<ArrayResult<IotDevicePoint>> GetPointAsync(string keyword)
        {
            // Lists points matching a keyword. A 200 reply is parsed into
            // ArrayResult<IotDevicePoint>, a 401 gives -2 with an empty Msg, and all else gives
            // -10.
            try
            {
                m_nomalClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", m_token);
                // The keyword is URL-escaped. A null keyword gives "keyword=".
                var httpMessage = await m_nomalClient.GetAsync("api/v1/points?keyword=" + WebUtility.UrlEncode(keyword));
                if (httpMessage.StatusCode == HttpStatusCode.OK)
                {
                    var str = await httpMessage.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<ArrayResult<IotDevicePoint>>(str);
                }
                else if (httpMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ArrayResult<IotDevicePoint>() { Status = -2, Msg = "" };
                }
            }
            catch { }
            return new ArrayResult<IotDevicePoint>() { Status = -10, Msg = "网络异常" };
        }

        #region 设备组管理

        /// <summary>
        /// 获取用户设备组列表
        /// </summary>
        public async Task<ArrayResult<DeviceGroup>> GetUserDeviceGroupAsync()
        {
            // The request has no parameters, so the bearer token set on the next line is its only
            // input. The reply is parsed as ArrayResult<DeviceGroup>.
            try
            {
                m_nomalClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", m_token);
                var httpMessage = await m_nomalClient.GetAsync("api/v1/user/groups");
                if (httpMessage.StatusCode == HttpStatusCode.OK)
                {
                    var str = await httpMessage.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<ArrayResult<DeviceGroup>>(str);
                }
                else if (httpMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ArrayResult<DeviceGroup>() { Status = -2, Msg = "" };
                }
            }
            catch { }
            return new ArrayResult<DeviceGroup>() { Status = -10, Msg = "网络异常" };
        }
        #endregion
        #region 账号管理
        /// <summary>
        /// 获取用户基本信息
        /// </summary>
        public async Task<EntityResult<IotUser>> GetUserAsync()
        {
            // Reads the user's profile and records the user id in m_uid as a side effect. Other
            // members of this partial class can then read the id without another request.
            try
            {
                m_nomalClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", m_token);
                var httpMessage = await m_nomalClient.GetAsync("api/v1/user");
                if (httpMessage.StatusCode == HttpStatusCode.OK)
                {
                    var str = await httpMessage.Content.ReadAsStringAsync();
                    var res = JsonConvert.DeserializeObject<EntityResult<IotUser>>(str);
                    // A 200 reply with a non-zero Status is returned as it is, with the server's own Msg.
                    if (res.Status == 0)
                    {
                        // m_uid changes only when Status is 0. If the server reports 0 but Result
                        // is null, this dereference throws, the catch returns -10, and m_uid keeps
                        // its previous value.
                        m_uid = res.Result.Id;
                    }
                    return res;
                }
                else if (httpMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new EntityResult<IotUser>() { Status = -2, Msg = "" };
                }
            }
            catch { }
            // Reached by network errors, parse failures, and statuses other than 200 and 401.
            return new EntityResult<IotUser>() { Status = -10, Msg = "网络异常" };
        }
        #endregion
    }
}
