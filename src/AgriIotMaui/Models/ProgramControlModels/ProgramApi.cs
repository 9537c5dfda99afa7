/*
 * Sends the irrigation machines' program and recipe requests to the server's api/sfj endpoints.
 * Each call builds its own HttpClient with the server's base address and the signed-in user's
 * bearer token, and disposes it when the call ends. Reads go through Read, which throws on an
 * error status and otherwise turns the JSON body into the asked type. Writes return a bool, or the
 * server's message text, rather than throwing on an error status.
 */
using System.Net.Http.Headers;
using AgriIotMaui.DataLogic;
using Newtonsoft.Json;

namespace AgriIotMaui.Models.ProgramControlModels
{
    /// <summary>A water-fertilizer machine's program as the server keeps it.</summary>
    public class SfjProgramModel : WaterFerilizerProgramModel
    {
    }

    /// <summary>A recipe (配方) a machine can run with a program.</summary>
    public class SfjRecipe
    {
        public string Name { get; set; }
    }

    /// <summary>The machines' irrigation programs on the server.</summary>
    public class ProgramApi
    {
        /// <summary>
        /// Fixed when the object is built; it is sent only as the programType query of the program
        /// list.
        /// </summary>
        readonly string _programType;

        public ProgramApi(string programType)
        {
            _programType = programType;
        }

        static HttpClient Client()
        {
            var client = new HttpClient { BaseAddress = new Uri(AppSettings.BaseAddress) };
            // The token is read each time a client is built, so a token replaced at a new sign-in
            // applies from the next call on.
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", MauiProgram.userInfos.token);
            return client;
        }

        static async Task<T> Read<T>(HttpResponseMessage message)
        {
            // Throws before the body is read, so GetAsync, the program list and the recipes raise
            // an exception on an error answer instead of returning null.
            message.EnsureSuccessStatusCode();
            return JsonConvert.DeserializeObject<T>(await message.Content.ReadAsStringAsync());
        }

        static StringContent Json(object body) => new StringContent(JsonConvert.SerializeObject(body), System.Text.Encoding.UTF8, "application/json");

        /// <summary>Reads what the server keeps at a path (throws HttpRequestException when it answers with an error).</summary>
        public async Task<T> GetAsync<T>(string path)
        {
            using var client = Client();
            return await Read<T>(await client.GetAsync(path));
        }

        public async Task<List<SfjProgramModel>> GetSfjProgramListFromDb(string deviceId, DeviceType? type)
        {
            using var client = Client();
            // A null deviceId is sent as an empty value, a null type as DeviceType.SFJ, and the
            // enum goes out as its name, e.g. type=SFJ.
            return await Read<List<SfjProgramModel>>(await client.GetAsync($"api/sfj/programs?deviceId={Uri.EscapeDataString(deviceId ?? "")}&type={type ?? DeviceType.SFJ}&programType={_programType}"));
        }

        /// <summary>Adds (Id 0) or updates a program; returns the server's message, null when saved.</summary>
        public async Task<string> SaveProgramAsync(WaterFerilizerProgramModel program)
        {
            using var client = Client();
            // Id 0 marks a new program and is POSTed to the collection; any other Id is PUT to its
            // own path, e.g. Id 12 goes to api/sfj/programs/12.
            var message = program.Id == 0 ? await client.PostAsync("api/sfj/programs", Json(program)) : await client.PutAsync($"api/sfj/programs/{program.Id}", Json(program));
            // On a refusal the server's body text becomes the message shown to the user; success
            // gives null.
            return message.IsSuccessStatusCode ? null : await message.Content.ReadAsStringAsync();
        }

        public async Task<bool> DeleteProgramAsync(int id)
        {
            using var client = Client();
            return (await client.DeleteAsync($"api/sfj/programs/{id}")).IsSuccessStatusCode;
        }

        /// <summary>Starts (true) or stops a program.</summary>
        public async Task<bool> SetRunningAsync(int id, bool running)
        {
            using var client = Client();
            // The body is {"Running": true} to start and {"Running": false} to stop.
            return (await client.PostAsync($"api/sfj/programs/{id}/status", Json(new { Running = running }))).IsSuccessStatusCode;
        }

        public async Task<List<SfjRecipe>> GetRecipesAsync(string deviceId)
        {
            using var client = Client();
            return await Read<List<SfjRecipe>>(await client.GetAsync($"api/sfj/recipes?deviceId={Uri.EscapeDataString(deviceId ?? "")}"));
        }
    }
}
