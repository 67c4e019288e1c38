/*
 * Contract for device services. Utility holds one instance in PlatformHelper and forwards mail,
 * web, vibration, device id and settings calls to it. When none is set, Utility falls back to
 * false, an empty dictionary or a fixed id.
 */
using System.Collections.Generic;
namespace BradaVik
{
    public interface IPlatformHelper
    {
        bool SendMail(string subject, string recipients, string body);
        bool LaunchWeb(string url);
        bool Vibrate(float duration);
        string GetDeviceId();
        UserInfo GetUserInfo();
        bool IsNFCSupported();
        /// <summary>
        /// Both NFC methods report their outcome through the callback as an NFCComminicationResult,
        /// together with any payload.
        /// </summary>
        bool SendMessageViaNFC(string messageType, string messageBody, float timeOut, System.Action<NFCComminicationResult, object> callback);
        bool ReceiveMessageViaNFC(string messageType, float timeOut, System.Action<NFCComminicationResult, string> callback);
        bool StopSendingMessage();
        bool StopReceivingMessage();
        bool WriteSettings(Dictionary<string, object> values);
        Dictionary<string, object> ReadSettings(List<string> keys);

        bool IsSystemBackgroundMusicPreferenceOk { get; set;  }
        bool AlwaysPauseSystemBackgroundMusic { get; set;  }
        bool IsSystemBackgroundMusicPlaying { get; }
        void PauseSystemBackgroundMusic();
        void StopSystemBackgroundMusic();
        void ResumeSystemBackgroundMusic();
    }
}
