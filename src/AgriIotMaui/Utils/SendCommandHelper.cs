/*
 * Serialises DataParamEdit edits to JSON and posts command text to the linkage command through
 * Util.GetData.
 */
using AgriIotMaui.Entity;
using AgriIotMaui.Models;
using AgriIotMaui.Pages.System;
using Newtonsoft.Json;

namespace AgriIotMaui.Utils
{
    /// <summary>Builds the linkage commands and sends them to the server.</summary>
    public static class SendCommandHelper
    {
        public static string CreateDataOperationSendStr(DataParamEdit edit) => JsonConvert.SerializeObject(edit);

        public static Task<ApiResultSuccessEntity> Send(string command)
            => Util.GetData<ApiResultSuccessEntity>(Constants.objCommands.linkageCommand, command);

        /// <summary>
        /// Text that is not a whole number, including null or empty, gives 0: "12" gives 12, "1.5"
        /// gives 0.
        /// </summary>
        public static int ToInt(this string value) => int.TryParse(value, out var i) ? i : 0;
    }
}
