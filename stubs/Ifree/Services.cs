// Stand-in for the Ifree SDK's services, models and enums: the user service (third-party sign-in and
// binding), the payment service and the service manager. Sign-in answers so the game's code runs;
// payment always answers unpaid, unless a test sets PaymentService.TestPays.
using System;
using System.Collections.Generic;
using Ifree.Model;

namespace Ifree.Enum
{
    public enum Language { LANGUAGE_TCH, LANGUAGE_EN, LANGUAGE_RU }
    public enum ClientType { CLIENT_TYPE_UNITY3D }
    public enum ReleaseChannel { CHANNEL_DISTRIBUTION }
    public enum SNSTYPE { SNSTYPE_SINAWEIBO }
}

namespace Ifree.Model
{
    public class ServerReturnResult
    {
        public int returnCode;
        public string returnObjs;
    }

    public class UserInfo
    {
        public string username;
    }

    public class PayChannelProductInfo
    {
        public string productId;
        public string productName;
    }

    public class PayChanelInfo
    {
        public string pcId;
        public List<PayChannelProductInfo> PayChannelProductInfo;
    }
}

namespace Ifree.Service
{
    public class GSService
    {
    }

    public class UserService
    {
        public UserInfo UserInfo;

        /// <summary>The third-party ids bound to the account, by kind.</summary>
        public readonly Dictionary<string, string> Bindings = new Dictionary<string, string>();

        public void LoginGame(string id, string type, string token, object state, Action<ServerReturnResult> callback)
        {
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(token))
            {
                callback(new ServerReturnResult { returnCode = 1002 });
                return;
            }
            LitJson.JsonData passport = PassPort.MakePassport(type, id);
            UserInfo = new UserInfo { username = (string)passport["username"] };
            callback(new ServerReturnResult { returnCode = 0, returnObjs = passport.ToJson() });
        }

        public void ThirdPartyBind(string game, string udid, string userName, string password, string type, string id,
                                   string token, string bind, object state, Action<ServerReturnResult> callback)
        {
            if (string.IsNullOrEmpty(id))
            {
                callback(new ServerReturnResult { returnCode = 1002 });
                return;
            }
            if (bind == "bind") Bindings[type] = id;
            else Bindings.Remove(type);
            callback(new ServerReturnResult { returnCode = 0, returnObjs = PassPort.MakePassport(type, id).ToJson() });
        }
    }

    public class PaymentService
    {
        /// <summary>Code of an unpaid purchase.</summary>
        public const int Unpaid = 3001;

        /// <summary>Only a test sets this, to have purchases paid.</summary>
        public static bool TestPays;

        public List<PayChanelInfo> PayChanelInfos = new List<PayChanelInfo>();

        public void GetPayChannels(object state, Action<ServerReturnResult> callback)
        {
            PayChanelInfos = new List<PayChanelInfo> { new PayChanelInfo { pcId = "card" }, new PayChanelInfo { pcId = "sms" } };
            callback(new ServerReturnResult { returnCode = 0 });
        }

        public void GetPayChannelProducts(string pcId, object state, Action<ServerReturnResult> callback)
        {
            PayChanelInfo channel = PayChanelInfos.Find(c => c.pcId == pcId);
            if (channel == null)
            {
                callback(new ServerReturnResult { returnCode = 1004 });
                return;
            }
            channel.PayChannelProductInfo = new List<PayChannelProductInfo>();
            foreach (int cash in new[] { 6, 30, 98 })
            {
                channel.PayChannelProductInfo.Add(new PayChannelProductInfo { productId = pcId + "_" + cash, productName = cash + " cash" });
            }
            callback(new ServerReturnResult { returnCode = 0 });
        }

        public void Pay(PayChannelProductInfo product, string udid, string userName, string uid, object state, Action<ServerReturnResult> callback)
        {
            callback(new ServerReturnResult { returnCode = TestPays ? 0 : Unpaid });
        }
    }

    public class PPServiceManager
    {
        static readonly PPServiceManager s_instance = new PPServiceManager();
        UserService m_user;
        PaymentService m_payment;
        GSService m_gs;

        public static PPServiceManager GetInstance() { return s_instance; }
        public void Init(PPConfigs configs) { }
        public void InitUserService(object state) { m_user = new UserService(); }
        public void InitPaymentService(object state) { m_payment = new PaymentService(); }
        public void InitGSService(object state) { m_gs = new GSService(); }
        public UserService GetUserService() { return m_user; }
        public PaymentService GetPaymentService() { return m_payment; }
        public GSService GetGSService() { return m_gs; }
    }
}
