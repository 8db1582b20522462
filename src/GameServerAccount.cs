/*
 * Holds one game-server account: its id, session token, linking state, AB values and save-sync
 * marker, plus pending and delayed save uploads.
 */
using System.ComponentModel.Design;
using System.Diagnostics;
using GS.Models;
using GS.Models.Requests;
using GS.Models.Responses;
using UnityEngine;

public class GameServerAccount
{
	private Stopwatch _saveDelay;

	public GameServerAccount(ResponseLogin loginData)
	{
		Id = loginData.Id.ToString ();
		Session = loginData.Session;
		// Logging in with an empty session counts as not linked.
		LinkingState = string.IsNullOrEmpty(loginData.Session)
			? AccountLinkingState.NotLinked
			: AccountLinkingState.Linked;
		// -1 marks the account as not yet synchronized, since IsSynchronized requires Check to be
		// zero or more.
		Check = -1;
		AB = loginData.Ab;
		IsAuthorized = true;
	}

	/// <summary>
	/// This constructor leaves IsAuthorized false and AB unset.
	/// </summary>
	public GameServerAccount(string id, string session)
	{
		Id = id;
		LinkingState = AccountLinkingState.NotLinked;
		Check = -1;
		Session = session;
	}

	public AccountLinkingState LinkingState { get; private set; }
	public string Id { get; private set; }
	public string Session { get; private set; }
	public long Check { get; set; }
	public string[] AB { get; set; }
	public bool IsAuthorized { get; private set; }
	public SaveUploadDTO PendingSaveUpload { get; set; }
	public SaveUploadDTO DelayedSaveUpload { get; set; }

	public string GetAuthorizationString(GameServerAuthType authType)
	{
		// authType is ignored, so every auth type gets the same bearer header built from the
		// current Session.
		return "Bearer " + Session;
	}

	public void StartLinking()
	{
		LinkingState = AccountLinkingState.Linking;
	}

	public void SetLinked(string session)
	{
		LinkingState = AccountLinkingState.Linked;
		Session = session;
	}

	public void SetAB(string[] ab)
	{
		AB = ab;
	}

	public void Unlink()
	{
		LinkingState = AccountLinkingState.NotLinked;
	}

	public bool IsSynchronized()
	{
		// Have to start a session with an existing save
		return Check >= 0;
	}

	public void UpdateSessionId(string newSessionId)
	{
		Session = newSessionId;
	}
}
