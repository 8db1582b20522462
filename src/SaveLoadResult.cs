/*
 * Outcome of a save load: an error flag and the server load response.
 */
using GS.Models.Responses;

public struct SaveLoadResult
{
    public bool error;
    public ResponseLoad response;
}
