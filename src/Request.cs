/*
 * Holds a request's sender, operation, key and target ids.
 */
using System.Collections.Generic;

public class Request {
    public System.Collections.Generic.List<string> Ids;

    public string SenderName;
    public string SenderId;

    public string Operation;
    public string Key;

    /// <summary>
    /// Starts Ids as an empty list so callers can add to it directly.
    /// </summary>
    public Request() {
        Ids = new List<string>();
    }

    public string LocalizationName { get; set; }
}
