using UnityEngine;

/// <summary>
/// Sits on the GS.Server object and runs the game server's periodic check when its time comes.
/// </summary>
public class GameServerUpdater : MonoBehaviour
{
    private GameServer _gameServer;

    public void StartUpdater(GameServer gameServer)
    {
        _gameServer = gameServer;
    }

    private void Update()
    {
        if (_gameServer != null && Time.time >= _gameServer.NextCheckTime)
        {
            _gameServer.CheckServer();
        }
    }
}
