/*
 * Persistent singleton that sends game API requests through UnityWebRequest with MessagePack
 * bodies. Each Request overload starts a coroutine. If there is a payload, it is packed, signed
 * with an HMAC of the bytes in the X-Signature header and sent as POST; otherwise the request
 * stays a GET. When a callback is given, the response is buffered and either decoded into the
 * result or turned into a ServerError on status 400 or above or a network failure. Init must run
 * before any request, since it sets BaseUrl, the key and the Vector3 serializer.
 */
using GameDevWare.Serialization;
using GameDevWare.Serialization.Serializers;
using System;
using System.Collections;
using System.IO;
using System.Text;
using Assets.Scripts.Core;
using Assets.Scripts.Utilities;
using UnityEngine;
using UnityEngine.Networking;
using EncryptStringSample;
using GS.Models.Responses;

namespace GS
{
    public class Server : MonoSingleton<Server>
    {
        
        [Tooltip("If empty, the url from GeneralSettings is used")]
        public string BaseUrl;
        
        public string Key;
        
        public GameServerUpdater Updater;

        protected byte[] key;

        public string Session { get; private set; }

        public SerializationContext serializationContext = new SerializationContext { Options = SerializationOptions.SuppressTypeInformation };

        protected override void Init()
        {
            base.Init();
            
            // Keeps the server object alive across scene loads, so pending request coroutines are
            // not cut off.
            DontDestroyOnLoad(gameObject);
            if (Updater == null) Updater = gameObject.AddComponent<GameServerUpdater>();
            // An empty BaseUrl falls back to the URL from the network constants.
            if (string.IsNullOrEmpty(BaseUrl))
            {
                BaseUrl = ConstantsNetwork.GetApiReqURL();
            }

            // Registers a Vector3 serializer on the shared context, so packing and parsing both
            // handle Vector3 values.
            serializationContext.Serializers.Add(typeof(Vector3), new Vector3Serializer());

            // A non-empty Key field overrides the built-in server key, and its UTF-8 bytes become
            // the HMAC key.
            key = !string.IsNullOrEmpty(Key) ? Encoding.UTF8.GetBytes(Key) : ConstantsNetwork.GetServerKeyBytes();

            // Ensures the AssetBundlesLoader and StorageController singletons exist; SaveResolver
            // reads StorageController.
            if (MonoSingleton<AssetBundlesLoader>.HasInstance == false)
            {
                MonoSingleton<AssetBundlesLoader>.CreateInstance(true, null);
            }
            if (MonoSingleton<StorageController>.HasInstance == false)
            {
                MonoSingleton<StorageController>.CreateInstance(false, null);
            }
        }

        private byte[] Pack<TPayload>(TPayload payload)
        {
            // A null payload yields null, which AddPayload treats as having no body.
            if (payload == null) return null;
            
            using (var stream = new MemoryStream())
            {
                MsgPack.Serialize(payload, stream, serializationContext);
                byte[] buffer = stream.ToArray();
                return buffer;
            }
        }

        /// <summary>
        /// Returns a hook that runs before sending; a null or empty packed payload leaves the
        /// request as a GET with no body and no signature.
        /// </summary>
        private Action<UnityWebRequest> AddPayload<Payload>(Payload payload)
        {
            return req =>
            {
                var buffer = Pack(payload);
                if (buffer == null || buffer.Length == 0)
                {
                    return;
                }
                
                req.method = "POST";
                // The signature covers exactly the bytes placed in the upload handler, so those
                // bytes must not change after signing.
                req.SetRequestHeader("X-Signature", StringCipher.ComputeHmac(buffer, key));
                req.uploadHandler = new UploadHandlerRaw(buffer);
            };
        }

        /// <summary>
        /// The request starts as a GET, and before may turn it into a POST. A DownloadHandlerBuffer
        /// is attached only when after is set, so without a callback no response body is kept.
        /// </summary>
        private IEnumerator RequestCoroutine(string url, Action<UnityWebRequest> before = null, string authorization = null, Action<UnityWebRequest> after = null)
        {
            Log($"[Request attempt] url = {url}");
            using (var req = new UnityWebRequest(url, "GET"))
            {
                if (!string.IsNullOrEmpty(authorization))
                {
                    req.SetRequestHeader("Authorization", authorization);
                }
                
                before?.Invoke(req);
                if (after != null)
                {
                    req.downloadHandler = new DownloadHandlerBuffer();
                } 
                
                req.SendWebRequest();
                // Polls once per frame until the request is done; after then runs before the using
                // block disposes the request.
                while (!req.isDone)
                {
                    yield return null;
                }

                after?.Invoke(req);
            }
        }

        /// <summary>
        /// Untyped callback wrapper: the response body is ignored, and a null cb returns null so
        /// that no body is downloaded.
        /// </summary>
        private Action<UnityWebRequest> Callback(Action<ServerError> cb)
        {
            if (cb == null) return null;

            return req =>
            {
                // The untyped callback checks the status code and network errors, so a failed
                // connection is reported as an error.
                if (req.responseCode < 400 && !req.isNetworkError)
                {
                    cb(null);
                    return;
                }

                var err = ParseError(req);
                LogError(req.url, err);
                cb(err);
            };
        }
        
        /// <summary>
        /// Typed wrapper: on error the callback gets default(T); otherwise the body is decoded with
        /// MessagePack, optionally logged as JSON, and passed on.
        /// </summary>
        private Action<UnityWebRequest> Callback<T>(Action<ServerError, T> cb)
        {
            if (cb == null) return null;

            return req =>
            {
                if (req.responseCode >= 400 || req.isNetworkError)
                {
                    var err = ParseError(req);
                    LogError(req.url, err);
                    cb(err, default(T));
                    return;
                }
                
                var result = Parse<T>(req);
                
                if (ResourceManager.GetGeneralSettings().ServerApiLogsEnabled)
                {
                    var resultStr = Json.SerializeToString(result, serializationContext);
                    Log($"[Response for request {req.url.SetColorTag("green")}] {resultStr}");
                }
                
                cb(null, result);

            };
        }
        
        /// <summary>
        /// Network failures and bodies that cannot be decoded as ServerError both become code -1
        /// carrying the Unity error text.
        /// </summary>
        private ServerError ParseError(UnityWebRequest req)
        {
            if (req.isNetworkError)
            {
                var err = new ServerError();
                err.Code = -1;
                err.Message = req.error;
                return err;
            }

            try
            {
                return Parse<ServerError>(req);
            }
            catch (Exception)
            {
                var err = new ServerError();
                err.Code = -1;
                err.Message = req.error;
                return err;
            }
        }

        protected T Parse<T>(UnityWebRequest req)
        {
            // Needs a download handler, which RequestCoroutine attaches whenever a callback
            // wrapper is passed as after.
            using (var stream = new MemoryStream(req.downloadHandler.data))
            {
                return MsgPack.Deserialize<T>(stream, serializationContext);
            }
        }

        public void Request<TPayload, TData>(string api, string authorization, TPayload payload, Action<ServerError, TData> callback = null)
        {
            // In debug mode the payload is echoed to the log as JSON before the request is sent.
            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                var json = JsonUtility.ToJson(payload);
                Debug.Log("<color=#106b00>" + api + "</color>" + json);
            }
            // The api path is appended to BaseUrl with no separator added.
            StartCoroutine(RequestCoroutine(BaseUrl + api, AddPayload(payload), authorization, Callback(callback)));
        }

        /// <summary>
        /// Overloads without a payload pass no before hook, so they send a GET.
        /// </summary>
        public void Request<TData>(string api, string authorization = null, Action<ServerError, TData> callback = null)
        {
            StartCoroutine(RequestCoroutine(BaseUrl + api, null, authorization, Callback(callback)));
        }
        
        public void Request<TPayload>(string api, string authorization, TPayload payload, Action<ServerError> callback = null)
        {
            StartCoroutine(RequestCoroutine(BaseUrl + api, AddPayload(payload), authorization, Callback(callback)));
        }

        public void Request(string api, string authorization = null, Action<ServerError> callback = null)
        {
            StartCoroutine(RequestCoroutine(BaseUrl + api, null, authorization, Callback(callback)));
        }

        /// <summary>
        /// The session is only stored here; none of these Request overloads adds it to headers, so
        /// callers pass authorization themselves.
        /// </summary>
        public void SetSession(string session)
        {
            Session = session;
        }

        public void Log(string s)
        {
            // All ServerApi logging is gated by ServerApiLogsEnabled in the general settings.
            if (!ResourceManager.GetGeneralSettings().ServerApiLogsEnabled) return;
            
            Debug.Log($"<color=yellow>[ServerApi]{s}</color>");
        }

        private void LogError(string url, ServerError err)
        {
            if (!ResourceManager.GetGeneralSettings().ServerApiLogsEnabled) return;
            
            Debug.LogError($"<color=red>[ServerApi] {url}: Server error. Code: {err.Code}. Message: {err.Message}</color>");
        }
    }
}
