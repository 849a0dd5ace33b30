/*
 * Defines a configuration asset of flags that change how a run behaves, and a lazily created
 * holder that loads it. PlayerSettingsConfig is a ScriptableObject. Its private fields carry
 * [SerializeField], so Unity stores them in the asset, while [Header] only groups them in the
 * Inspector. PlayerSettings loads that asset from Resources on the first use of Instance, and
 * PlayerProfile.Instance reads Config.ResetProfile before it loads any profile data. If no asset
 * exists at the path, Resources.Load returns null and Config stays null.
 */
using UnityEngine;

using Profile;

public class PlayerSettingsConfig : ScriptableObject
{
    public PlayerSettingsConfig() {}

    [Header("Profile")]
    [SerializeField]
    private bool disableEnergy;

    public bool DisableEnergy
    {
        get { return disableEnergy; }
        set { disableEnergy = value; }
    }

    [SerializeField]
    private bool disableTokens;

    public bool DisableTokens
    {
        get { return disableTokens; }
        set { disableTokens = value; }
    }

    [SerializeField]
    private bool disableCurrency;

    public bool DisableCurrency
    {
        get { return disableCurrency; }
        set { disableCurrency = value; }
    }

    [SerializeField]
    private bool m_resetProfile;

    /// <summary>
    /// When true, the first PlayerProfile.Instance access in a run calls Reset, which clears all of
    /// KeyValueStorage, instead of Load.
    /// </summary>
    public bool ResetProfile
    {
        get { return m_resetProfile; }
        set { m_resetProfile = value; }
    }

    [Header("NUF")]
    [SerializeField]
    private bool m_overrideNUF;

    public bool OverrideNUF
    {
        get { return m_overrideNUF; }
        set { m_overrideNUF = value; }
    }

    [SerializeField]
    private ProfileNUF.NUFStep m_defaultNUFStep;

    public ProfileNUF.NUFStep DefaultNUFStep
    {
        get { return m_defaultNUFStep; }
        set { m_defaultNUFStep = value; }
    }

    [SerializeField]
    private bool m_overrideNUFEvents;

    public bool OverrideNUFEvents
    {
        get { return m_overrideNUFEvents; }
        set { m_overrideNUFEvents = value; }
    }

    [SerializeField]
    private bool m_defaultNUFEventState;

    public bool DefaultNUFEventState
    {
        get { return m_defaultNUFEventState; }
        set { m_defaultNUFEventState = value; }
    }

    [Header("Battle")]
    [SerializeField]
    private bool fightOwnDefenseDeck;

    public bool FightOwnDefenseDeck
    {
        get { return fightOwnDefenseDeck; }
        set { fightOwnDefenseDeck = value; }
    }

    [SerializeField]
    private bool ignoreFirstShuffleAttack;

    public bool IgnoreFirstShuffleAttack
    {
        get { return ignoreFirstShuffleAttack; }
        set { ignoreFirstShuffleAttack = value; }
    }

    [SerializeField]
    private bool ignoreFirstShuffleDefense;

    public bool IgnoreFirstShuffleDefense
    {
        get { return ignoreFirstShuffleDefense; }
        set { ignoreFirstShuffleDefense = value; }
    }

    [SerializeField]
    private bool defensePlayCardsInOrder;

    public bool DefensePlayCardsInOrder
    {
        get { return defensePlayCardsInOrder; }
        set { defensePlayCardsInOrder = value; }
    }

    [Header("PCubed")]
    [SerializeField]
    private bool ignoreServerPayload;

    public bool IgnoreServerPayload
    {
        get { return ignoreServerPayload; }
        set { ignoreServerPayload = value; }
    }

    [SerializeField]
    private bool usePCubedTestServer;

    public bool UsePCubedTestServer
    {
        get { return usePCubedTestServer; }
        set { usePCubedTestServer = value; }
    }

    [Header("Debugging")]
    [SerializeField]
    private string runSoak;

    public string RunSoak
    {
        get { return runSoak; }
        set { runSoak = value; }
    }

    [SerializeField]
    private bool m_forceLowRes;

    public bool ForceLowRes
    {
        get { return m_forceLowRes; }
        set { m_forceLowRes = value; }
    }
}

/// <summary>
/// Player settings contains variables that change the way the game runs.
/// Settings are set by scene setup scripts or the main menu and can mark certain aspects of the game as ignored for the purposes of testing and iterating.
/// </summary>
namespace Profile
{
    public class PlayerSettings
    {
        /// <summary>
        /// Path relative to a Resources folder, without extension.
        /// </summary>
        public static string DefaultPlayerSettingsPath { get { return "Data/PlayerSettingsConfig"; } }
        public PlayerSettingsConfig Config;

        public PlayerSettings()
        {
            // Config is the loaded asset object itself. Changes made through its property setters
            // alter that shared object, and every later reader of Config sees them.
            Config = Resources.Load<PlayerSettingsConfig>(PlayerSettings.DefaultPlayerSettingsPath);
        }

        // Singleton instance, 
        private static PlayerSettings m_instance = null;

        public static PlayerSettings Instance
        {
            get
            {
                // Created on first access and kept for the rest of the run.
                if (m_instance == null)
                {
                    m_instance = new PlayerSettings();
                }
                return m_instance;
            }
        }

        // Does the runtime instance exist?
        public static bool Exists()
        {
            // Reports whether Instance has been used, without loading the asset.
            return (m_instance != null);
        }
    }
}
