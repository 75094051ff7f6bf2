// Stand-in for the Ifree passport SDK's device sign-in (Ifree.PassPort, Ifree.CallbackData,
// Ifree.PPConfigs). The passport servers cannot be had: devices are registered in memory, and a
// passport names the game server at the host and port of PPConfigs.PP_SERVER_URL.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Ifree.Enum;
using LitJson;
using UnityEngine;

namespace Ifree
{
    public class CallbackData
    {
        public bool Success;
        public JsonData data;
    }

    public class PPConfigs
    {
        public static string PP_SERVER_URL;
        public static string PP_PaymentWebUrl;
        public static string PP_LoginWebUrl;
        public static string PP_PaymentUrl;

        public void init(string gameName, ClientType clientType, ReleaseChannel channel, Language language)
        {
        }
    }

    public static class PassPort
    {
        /// <summary>Where the SDK keeps the signed-in passport.</summary>
        public const string PrefsKey = "PassPort";

        static readonly HashSet<string> s_devices = new HashSet<string>();

        /// <summary>
        /// Signs in with this device's id: an unseen device is registered first and answers without
        /// a passport; a known one answers the passport, which is also saved.
        /// </summary>
        public static void LoginByUdid(Action<CallbackData> callback)
        {
            string udid = SystemInfo.deviceUniqueIdentifier;
            JsonData data = new JsonData();
            if (string.IsNullOrEmpty(udid))
            {
                data["returnCode"] = "1001";
            }
            else if (s_devices.Add(udid))
            {
                data["returnCode"] = "0";
            }
            else
            {
                data["returnCode"] = "0";
                data["returnObjs"] = MakePassport("udid", udid);
                PlayerPrefs.SetString(PrefsKey, data["returnObjs"].ToJson());
                PlayerPrefs.Save();
            }
            callback(new CallbackData { Success = true, data = data });
        }

        /// <summary>A passport for an account of the given kind and id, on the game server of PP_SERVER_URL.</summary>
        internal static JsonData MakePassport(string kind, string id)
        {
            JsonData passport = new JsonData();
            passport["uid"] = Id(kind + ":" + id);
            passport["key"] = Guid.NewGuid().ToString("N");
            passport["timestamp"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
            passport["username"] = kind + "_" + id;
            passport["server"] = new Uri(PPConfigs.PP_SERVER_URL).Authority;
            return passport;
        }

        /// <summary>A stable number-like id made from the text.</summary>
        internal static string Id(string text)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text));
            return (BitConverter.ToUInt32(hash, 0) % 900000000 + 100000000).ToString();
        }
    }
}
