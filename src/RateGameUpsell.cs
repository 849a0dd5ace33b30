/*
 * Shows a rate-the-game popup after a won match when the session allows it. The static Show finds
 * the object tagged UIRoot, then the RateGame child of its popups, and passes the callback to the
 * instance Show. That either marks the prompt seen and displays the translated texts, or exits at
 * once; every exit runs the stored callback. RateGame records acceptance, opens the rating page
 * and exits.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RateGameUpsell : MonoBehaviour {

    [SerializeField]
    private Text m_rateGameTitle;
    [SerializeField]
    private Text m_textBody01;
    [SerializeField]
    private Text m_textBody02;
    [SerializeField]
    private Text m_buttonText;

    private Action m_onClosed;

    public static void Show( Action onClosed = null )
    {
        GameObject go = GameObject.FindGameObjectWithTag( "UIRoot" );

        // If either lookup fails nothing runs, and onClosed is not called.
        if( go != null )
        {
            UIRoot uiRoot = go.GetComponent<UIRoot>();
            GameObject goRateGame = uiRoot.PopupsOverFrame.GetChildByName("RateGame");

            if( goRateGame != null )
            {
                RateGameUpsell upsell = goRateGame.GetComponent<RateGameUpsell>();
                upsell.Show( uiRoot, onClosed );
            }
        }
    }

    void Populate()
    {
        var stringData = Data.Database.Instance.GetData<Data.StringTableData>();

        m_rateGameTitle.text    = stringData.Translate( "ID_RATE_GAME_TITLE" );
        m_textBody01.text       = stringData.Translate( "ID_RATE_GAME_BODY01" );
        m_textBody02.text       = stringData.Translate( "ID_RATE_GAME_BODY02" );
        m_buttonText.text       = stringData.Translate( "ID_RATE_GAME_BUTTON_TXT" );
    }

    public void Show( UIRoot root, Action onClosed = null )
    {
        // Stored first so the skip path below still reports closure.
        m_onClosed = onClosed;

        bool shouldShowRateGame  = Profile.PlayerProfile.Session.ShowRateGameUpSell && PersistentObjectComponent<MatchResults>.Instance.WonLastMatch;
        if( !shouldShowRateGame )
        {
            ExitScreen();
            return;
        }
        Profile.PlayerProfile.Session.RateGameSeen();
        Populate();
        gameObject.SetActive( true );
    }

    public void RateGame()
    {
        Profile.PlayerProfile.Session.RateGameAccepted = true;
        Profile.PlayerProfile.Session.RateGameSeen();

        Application.OpenURL( "http://l.games.example/play/mct" );

        ExitScreen();
    }

    public void ExitScreen()
    {
        // Hidden before the callback runs, so the callback sees the popup already closed.
        gameObject.SetActive( false );

        if( m_onClosed != null )
        {
            m_onClosed();
        }
    }
}
