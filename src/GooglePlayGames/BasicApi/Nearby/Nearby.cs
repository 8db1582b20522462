/*
 * Listener contracts for nearby connections: one hears endpoints found and lost, and the other
 * hears messages and disconnects.
 */
using GooglePlayGames.BasicApi.Nearby;
using UnityEngine;

namespace GooglePlayGames.BasicApi.Nearby
{
	public interface IDiscoveryListener
	{
		void OnEndpointFound(EndpointDetails discoveredEndpoint);

		void OnEndpointLost(string lostEndpointId);
	}

	public interface IMessageListener
	{
		/// <summary>
		/// The flag tells whether the data arrived as a reliable message.
		/// </summary>
		void OnMessageReceived(string remoteEndpointId, byte[] data, bool isReliableMessage);

		void OnRemoteEndpointDisconnected(string remoteEndpointId);
	}
}
