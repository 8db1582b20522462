/*
 * Defines the authorization modes a game server supports, a credentials provider that reports and
 * formats authorization per mode, and a content-type codec that serializes request bodies and
 * decodes responses from WWW or raw bytes.
 */
using UnityEngine;

public enum GameServerAuthType
{
	Device,
	Facebook,
	Bearer,
	Session
}

public interface IGameServerCredentials
{
	bool IsAuthorized(GameServerAuthType authType);
	string GetAuthorizationString(GameServerAuthType authType);
}
	
public interface IGameServerContentType
{
	string GetContentTypeHeader();
	byte[] GetBytes<T>(T postData);
	string GetResponseString(WWW www);
	string GetResponseString(byte[] bytes);
	T GetResponse<T>(WWW www);
	T GetResponse<T>(byte[] bytes);
}
