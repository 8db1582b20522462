using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace LogSystem
{
    /// <summary>
    /// Keeps the last lines of the game's log so that a player's issue report can send them to
    /// the server ("log" request). Lines are kept while logs are enabled in GeneralSettings, and
    /// always while ForceSendLog is set (the start of the game, from Entry until GameController
    /// has started).
    /// </summary>
    public class LogManager : MonoSingleton<LogManager>
    {
        private const int MAX_LINES = 500;

        public static bool ForceSendLog;

        private readonly Queue<string> _lines = new Queue<string>();

        protected override void Init()
        {
            base.Init();
            DontDestroyOnLoad(gameObject);
            Application.logMessageReceived += OnLogMessage;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Application.logMessageReceived -= OnLogMessage;
        }

        private void OnLogMessage(string condition, string stackTrace, UnityEngine.LogType type)
        {
            if (!ForceSendLog && !ResourceManager.GetGeneralSettings().LogsEnabled)
                return;
            LogType level = ToLogType(type);
            _lines.Enqueue(string.Format("[{0}] {1}: {2}", DateTimeUtils.GetCurrentTime(), level, condition));
            if ((level == LogType.Error || level == LogType.Exception) && !string.IsNullOrEmpty(stackTrace))
                _lines.Enqueue(stackTrace);
            while (_lines.Count > MAX_LINES)
                _lines.Dequeue();
        }

        /// <summary>
        /// Sends the kept lines with the player's id and clears them.
        /// </summary>
        public void UploadToServer()
        {
            StringBuilder log = new StringBuilder();
            foreach (string line in _lines)
                log.AppendLine(line);
            JSONObject request = new JSONObject();
            request.AddField("action", "log");
            JSONObject data = new JSONObject();
            data.AddField("userId", GameServer.Instance.GetActualId);
            data.AddField("log", log.ToString());
            request.AddField("data", data);
            MonoSingleton<Assets.Scripts.Server.Server>.Instance.Request("log", request);
            _lines.Clear();
        }

        private static LogType ToLogType(UnityEngine.LogType type)
        {
            switch (type)
            {
                case UnityEngine.LogType.Error: return LogType.Error;
                case UnityEngine.LogType.Assert: return LogType.Assert;
                case UnityEngine.LogType.Warning: return LogType.Warning;
                case UnityEngine.LogType.Exception: return LogType.Exception;
                default: return LogType.Log;
            }
        }
    }
}
