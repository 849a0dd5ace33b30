/*
 * Holds the match the player picked on the matchmaking screen and confirms it before leaving that
 * screen. SetCurrentMatch stores the choice, replaces the populator's entries with its spinner,
 * and asks the matching service to refresh that one match. OnRefreshMatches then decodes and
 * validates the opponent's user state. A valid opponent plays a sound and fires the exit trigger.
 * An invalid opponent or a failed refresh clears the choice and makes the populator fetch matches
 * again.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriLor.PCubed;

public class CurrentMatch : PersistentObjectComponent< CurrentMatch >
{
	public MCTPublicUserState OpponentUserState { get; private set; }
	public MatchDescription ChosenMatch { get; private set; }

	Request request;

	void Awake()
	{
		OpponentUserState = null;
		ChosenMatch = null;
		request = null;
	}

	public void SetCurrentMatch(MatchDescription description)
	{
		// A non-null request means a refresh is already in flight, so any further pick is ignored
		// until OnRefreshMatches or ClearCurrentMatch resets it.
		if (request == null)
		{
			ChosenMatch = description;
            GameObject mmpGameObject = GameObject.FindGameObjectWithTag("MatchmakingPopulator");

            if (mmpGameObject != null) {
                MatchMakingPopulator mmp = mmpGameObject.GetComponent< MatchMakingPopulator >();
                mmp.HideEntries();
                mmp.ShowLoadingSpinner();
            }

			MatchingService service = CoreObjectManager.ServiceManager.GetService< MatchingService >();

			List< MatchDescription > matches = new List<MatchDescription>{ description };
			request = service.RefreshMatches( matches, OnRefreshMatches );
		}
	}

	public void ClearCurrentMatch()
	{
		ChosenMatch = null;
		OpponentUserState = null;
		request = null;
	}

	void OnRefreshMatches(Error error)
	{
		// Cleared before the result is checked, so a new pick is accepted whichever branch runs.
		request = null;

		if (error == Error.Success)
		{
			OpponentUserState = new MCTPublicUserState();
			OpponentUserState.Decode(ChosenMatch.UserState);

			if (OpponentUserState.Validate(false))
			{
				PersistentObjectComponent<AudioManager>.Instance.PlaySFX( "MenuAudio:SFX/UI/General/Button Attack" );

				this.gameObject.GetComponent< ButtonTrigger >().SetTrigger("matchmaking.exit_screen");
			}
			else
			{
				RefreshMatchOpponents();

				PopupHandler.ShowErrorMessage(ErrorType.InvalidOpponent);
			}
		}
		else
		{
			RefreshMatchOpponents();
			ErrorTypes.LogError(ErrorType.MatchRefreshSubmissionFailure);
			PopupHandler.ShowErrorMessage(error);
		}
	}

	void RefreshMatchOpponents()
	{
		ClearCurrentMatch();
		
		// Need to make sure the populator refreshes the population.
		GameObject mmpGameObject = GameObject.FindGameObjectWithTag("MatchmakingPopulator");
		
		if (mmpGameObject != null)	{
			MatchMakingPopulator mmp = mmpGameObject.GetComponent< MatchMakingPopulator >();
			mmp.EnterPage();
		}
	}
}
