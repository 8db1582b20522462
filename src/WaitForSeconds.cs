using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Yield on this in a coroutine. It stops waiting once the request finishes, fails, or makes no
/// progress for a whole timeout window.
/// </summary>
class WaitUnityWebRequest : CustomYieldInstruction
{
    readonly UnityWebRequest _request;
    readonly float _timeOutTime;
    readonly float _minFrameCount;
    float _loadTime;
    float _stepProgress;
    int _frameCount;

    public string error { get; private set; }
    public bool isTimeOutError { get; private set; }
    public bool isError { get { return _request.isNetworkError || _request.isHttpError || isTimeOutError; } }

    /// <summary>
    /// Wait until the download has finished, or an error occurs, or a timeout occurs.
    /// </summary>
    /// <param name="req">Web request.</param>
    /// <param name="timeOutTime">Timeout time.</param>
    /// <param name="minFrameCount">Min frame count before check for timeout is started</param>
    public WaitUnityWebRequest(UnityWebRequest req, float timeOutTime = 30f, int minFrameCount = 0)
    {
        _request = req;
        // The timeout is at least 5 seconds, so a value of 2 becomes 5.
        _timeOutTime = Mathf.Max(5, timeOutTime);
        _minFrameCount = minFrameCount;
    }

    public override bool keepWaiting
    {
        get
        {
            error = _request.error;

            // Unscaled time, so the timeout keeps counting while timeScale is 0.
            _loadTime += Time.unscaledDeltaTime;
            _frameCount++;
            // Checked once per window. Progress 0.4 at both ends of a 30 s window raises a
            // timeout, while any growth starts a fresh window.
            if (string.IsNullOrEmpty(error) && _loadTime >= _timeOutTime)
            {
                // A window that took no more than _minFrameCount frames, such as one long hitch,
                // never counts as a timeout.
                if ((_request.downloadProgress - _stepProgress) <= Mathf.Epsilon && _frameCount > _minFrameCount)
                {
                    error = "Timeout error";
                    isTimeOutError = true;
                }
                // Resetting here makes the next window compare against the progress seen now.
                _loadTime = 0;
                _stepProgress = _request.downloadProgress;
                _frameCount = 0;
            }

            // Done, a network error, an HTTP error or a timeout each ends the wait. Callers read
            // isError to tell them apart.
            return !_request.isDone && !_request.isNetworkError && !_request.isHttpError && !isTimeOutError;
        }
    }
}

/// <summary>
/// Uses the same window timeout as WaitUnityWebRequest, but any non-empty WWW error ends the wait.
/// </summary>
class WaitWWW : CustomYieldInstruction
{
    readonly WWW _request;
    readonly float _timeOutTime;
    readonly float _minFrameCount;
    float _loadTime;
    float _stepProgress;
    int _frameCount;

    public string error { get; private set; }
    public bool isTimeOutError { get; private set; }

    /// <summary>
    /// Wait until the download has finished, or an error occurs, or a timeout occurs.
    /// </summary>
    /// <param name="req">Web request.</param>
    /// <param name="timeOutTime">Timeout time.</param>
    /// <param name="minFrameCount">Min frame count before check for timeout is started</param>
    public WaitWWW(WWW req, float timeOutTime = 30f, int minFrameCount = 0)
    {
        _request = req;
        _timeOutTime = Mathf.Max(5, timeOutTime);
        _minFrameCount = minFrameCount;
    }

    public override bool keepWaiting
    {
        get
        {
            error = _request.error;

            _loadTime += Time.unscaledDeltaTime;
            _frameCount++;
            if (string.IsNullOrEmpty(error) && _loadTime >= _timeOutTime)
            {
                if ((_request.progress - _stepProgress) <= Mathf.Epsilon && _frameCount > _minFrameCount)
                {
                    error = "Timeout error";
                    isTimeOutError = true;
                }
                _loadTime = 0;
                _stepProgress = _request.progress;
                _frameCount = 0;
            }

            return !_request.isDone && string.IsNullOrEmpty(_request.error) && !isTimeOutError;
        }
    }
}
