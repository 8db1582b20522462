/*
 * Builds an A/B test init record for the current user as JSON and passes it to a coroutine started
 * on this singleton. The user id is the game server's current account id, parsed as an integer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class ABAnalytics : MonoSingleton<ABAnalytics>
{
    private const string AB_TESTING_METHOD_INIT = "Init";
    private const string AB_TESTING_METHOD_ON_LEVEL_END = "OnLevelEnd";
    private const string AB_TESTING_METHOD_ON_PAYMENT = "OnPayment";
    private const string AB_TESTING_PREFIX = "Rancho_{0}";

    private Dictionary<string, string> _headers = new Dictionary<string, string>();

    public void Init(string abTestGroupId)
    {
        // A missing or non-numeric account id parses to 0. That, or a null group id, ends Init
        // without posting anything.
        int userId = GetUserIdInt();
        if (userId == 0 || abTestGroupId == null)
        {
            return;
        }

        JSONObject json = new JSONObject (JSONObject.Type.OBJECT);
        json.AddField("userId", userId);
        // The group id is put into AB_TESTING_PREFIX, so group "B" becomes "Rancho_B".
        json.AddField("ab", string.Format(AB_TESTING_PREFIX, abTestGroupId));
        int country = 2;
        json.AddField("c", country);
        Post(AB_TESTING_METHOD_INIT, json.ToString());
    }

    private void Post(string methodName, string postData)
    {
        StartCoroutine(PostCoroutine(methodName, postData));
    }

    private IEnumerator PostCoroutine(string methodName, string postData)
    {
        yield break;
    }

    private int GetUserIdInt()
    {
        int id;
        // TryParse leaves id at 0 when parsing fails, and that 0 is what Init checks for.
        int.TryParse(GameServer.Instance.GetActualId, out id);
        return id;
    }
}
