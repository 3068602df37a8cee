/*
 * Starts the Fyber SDK for this platform and logs SDK errors. appCode holds the app id and
 * security token joined by '#'; both parts are passed to Fyber.With().WithSecurityToken().Start().
 * Native error and request-failure callbacks are only logged, and are subscribed only while the
 * component is enabled.
 */
using FyberPlugin;
using UnityEngine;

namespace FenbeTec {
    public class FyberAdsPlatform : BaseAdsPlatform {
        protected override void InitializePlatform() {
            var splitCodes = appCode.Split('#');
            string appId = splitCodes[0];
            // If appCode contains no '#', index 1 throws an IndexOutOfRangeException.
            string appKey = splitCodes[1];

            Fyber
                .With(appId)
                .WithSecurityToken(appKey)
                .Start();
        }

        void OnEnable() {
            FyberCallback.NativeError += OnNativeExceptionReceivedFromSDK;
            FyberCallback.RequestFail += OnRequestFail;
        }

        void OnDisable() {
            FyberCallback.NativeError -= OnNativeExceptionReceivedFromSDK;
            FyberCallback.RequestFail -= OnRequestFail;
        }

        public void OnNativeExceptionReceivedFromSDK(string message) {
            Debug.Log("OnNativeExceptionReceivedFromSDK " + message);
        }

        void OnRequestFail(RequestError error) {
            Debug.Log("Fyber OnRequestError: " + error.Description);
        }

    }
}
