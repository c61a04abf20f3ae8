// Stand-in of the SMS verification-code plug-in (cn.SMSSDK). getCode makes a random code for the phone and
// prints it on the game's console, where the text message would reach the phone; commitCode compares a code
// with the last one made for that phone and answers through the handler, as the service does.
using System.Collections.Generic;
using UnityEngine;

namespace cn.SMSSDK.Unity
{
    public enum CodeType { PhoneSMS }
    public enum ActionType { GetCode = 1, SubmitVerificationCode = 2 }
    public class UserInfo { }

    public interface SMSSDKHandler
    {
        void onComplete(int action, object resp);
        void onError(int action, object resp);
    }

    public class SMSSDK : MonoBehaviour
    {
        static readonly Dictionary<string, string> codes = new Dictionary<string, string>();
        SMSSDKHandler handler;

        public void init(string appKey, string appSecret, bool warn) { }
        public void setHandler(SMSSDKHandler h) => handler = h;

        public void getCode(CodeType type, string phone, string zone, string tempCode)
        {
            if (phone == null || phone.Length != 11 || !long.TryParse(phone, out _))
            {
                Answer(false, ActionType.GetCode, "{\"status\":603,\"description\":\"invalid phone number\"}");
                return;
            }
            codes[phone] = Random.Range(100000, 1000000).ToString();
            Debug.Log("[SMS to +" + zone + " " + phone + "] your verification code is " + codes[phone]);
            Answer(true, ActionType.GetCode, "true");
        }

        public void commitCode(string phone, string zone, string code)
        {
            if (phone != null && codes.TryGetValue(phone, out string sent) && sent == code)
            {
                codes.Remove(phone);
                Answer(true, ActionType.SubmitVerificationCode, "{\"phone\":\"" + phone + "\",\"zone\":\"" + zone + "\"}");
            }
            else Answer(false, ActionType.SubmitVerificationCode, "{\"status\":468,\"description\":\"wrong verification code\"}");
        }

        void Answer(bool ok, ActionType action, string resp) => Player.After(0.2f, () =>
        {
            if (ok) handler?.onComplete((int)action, resp); else handler?.onError((int)action, resp);
        });
    }
}
