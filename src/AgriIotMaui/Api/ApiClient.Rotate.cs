/*
 * Wraps the server's cloud rotation-irrigation endpoints, each public method choosing an HTTP verb
 * and path and passing them to SendAsync. SendAsync adds the bearer token, sends any body as JSON
 * and maps the reply onto a Result-derived type. Callers check Status instead of catching
 * exceptions: the server's own code on HTTP 200, -2 on 401, -10 otherwise.
 */
using AgriIotMaui.Api.Models;
using Newtonsoft.Json;
using System.Net;
using System.Net.Http.Headers;
using System.Text;

namespace AgriIotMaui.Api
{
    public partial class ApiClient
    {
        #region 云端轮灌

        /// <summary>
        /// 云端轮灌程序列表（T: 页面读取的程序模型）
        /// </summary>
        public Task<ArrayResult<T>> GetRotateProgramsAsync<T>() => SendAsync<ArrayResult<T>>(HttpMethod.Get, "api/v1/rotate-programs");

        /// <summary>
        /// 云端轮灌程序详情: 灌溉组、阀门、运行状态与下次运行时间
        /// </summary>
        public Task<EntityResult<T>> GetRotateProgramAsync<T>(int id) => SendAsync<EntityResult<T>>(HttpMethod.Get, $"api/v1/rotate-programs/{id}");

        /// <summary>
        /// 修改云端轮灌程序
        /// </summary>
        public Task<Result> ModifyRotateProgramAsync(int id, object program) => SendAsync<Result>(HttpMethod.Put, $"api/v1/rotate-programs/{id}", program);

        /// <summary>
        /// 删除云端轮灌程序
        /// </summary>
        public Task<Result> DeleteRotateProgramAsync(int id) => SendAsync<Result>(HttpMethod.Delete, $"api/v1/rotate-programs/{id}");

        /// <summary>
        /// 可选的灌溉组
        /// </summary>
        public Task<ArrayResult<T>> GetRotateGroupsAsync<T>() => SendAsync<ArrayResult<T>>(HttpMethod.Get, "api/v1/rotate-groups");

        /// <summary>
        /// 轮灌控制: start 启动, stop 停止, reset 重置
        /// </summary>
        public Task<Result> ControlRotateProgramAsync(int id, string action) => SendAsync<Result>(HttpMethod.Put, $"api/v1/rotate-programs/{id}/{action}");

        async Task<T> SendAsync<T>(HttpMethod method, string url, object body = null) where T : Result, new()
        {
            try
            {
                // The token goes onto the shared client's default headers on every call, so each
                // request from this ApiClient carries it, including the device calls in the other
                // partial file.
                m_nomalClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", m_token);
                var request = new HttpRequestMessage(method, url);
                // A null body sends no content, as the GET, DELETE and control calls do; any other
                // object is serialized by Newtonsoft, so new { commandType, content } becomes a
                // two-key JSON object.
                if (body != null) request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                var httpMessage = await m_nomalClient.SendAsync(request);
                // Only 200 is read as a reply; other success codes such as 204 fall through to the
                // network-error result below.
                if (httpMessage.StatusCode == HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<T>(await httpMessage.Content.ReadAsStringAsync());
                }
                else if (httpMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // A 401 becomes Status -2 with an empty Msg, the sign-in-expired code, without
                    // throwing.
                    return new T { Status = -2, Msg = "" };
                }
            }
            catch { }
            // Reached on any exception (no connection, timeout, JSON that will not parse) and on
            // any status other than 200 and 401.
            return new T { Status = -10, Msg = "网络异常" };
        }

        #endregion
    }
}
