using UnityEngine;
using System.Collections.Generic;

/**
 * Class for storing and retrieving info on error types and codes
 */
public static class ErrorTypes
{
    public const string HeaderText = "ID_ERROR_HEADER";

    /// <summary>
    /// Keys map to a numeric code and a string-table key; several types share one key such as
    /// ID_ONLINE_SERVICE_FAILED, so only the code tells them apart when ShowCode is true.
    /// </summary>
    public static readonly Dictionary<ErrorType, MCTErrorCode> ErrorCodes = new Dictionary<ErrorType, MCTErrorCode>
    {
        // MCT game error codes (#5000)
        { ErrorType.GameDeckFull, new MCTErrorCode("5001", "ID_ERROR_GAME_DECK_FULL") },
        { ErrorType.GameNotEnoughDeckCards, new MCTErrorCode("5002", "ID_ERROR_GAME_NOT_ENOUGH_CARDS") },
        { ErrorType.GameTooManyCardInstances, new MCTErrorCode("5003", "ID_ERROR_TOO_MANY_CARD_INSTANCES") },
        { ErrorType.GameTooManyCardsOfType, new MCTErrorCode("5004", "ID_ERROR_TOO_MANY_CARDS_OF_TYPE") },
        { ErrorType.NoVideosAvailable, new MCTInfoCode("5006", "ID_NO_VIDEOS_AVAILABLE") },
        { ErrorType.NetworkStateOffline, new MCTInfoCode("5010", "ID_NETWORK_OFFLINE") },
        { ErrorType.VideosWatched, new MCTInfoCode("5011", "ID_VIDEOS_WATCHED") },
        { ErrorType.UserBanned, new MCTErrorCode("5005", "ID_ONLINE_SERVICE_BANNED", true) },
        
        // PCubed connectivity codes (#6000)
        { ErrorType.PayloadDownloadFailed, new MCTErrorCode("6000", "ID_PCUBED_PAYLOAD_FAILED", true) },
        { ErrorType.CannotConnectTimeout, new MCTErrorCode("6001", "ID_CANNOT_CONNECT", true) },
        { ErrorType.LostPCubedConnection, new MCTErrorCode("6002", "ID_LOST_PCUBED_CONNECTION", true) },
        { ErrorType.OnlineRequired, new MCTErrorCode("6003", "ID_ONLINE_SERVICE_FAILED") },
        { ErrorType.CannotConnectNoPayload, new MCTErrorCode("6004", "ID_CANNOT_CONNECT", true) },
        { ErrorType.CannotConnectNoLeaderboardAnnouncement, new MCTErrorCode("6005", "ID_CANNOT_CONNECT", true) },
        { ErrorType.CannotConnectPCubedLogin, new MCTErrorCode("6006", "ID_ONLINE_SERVICE_FAILED", true) },

        // PCubed User state errors (#6500)
        { ErrorType.PublicUserStateInvalid, new MCTErrorCode("6500", "ID_PUBLIC_USER_STATE_INVALID", true) },
        { ErrorType.PublicUserStatePushFailure, new MCTErrorCode("6501", "ID_PUBLIC_USER_STATE_PUSH_FAILURE", true) },
        { ErrorType.PublicUserStateInvalidCard, new MCTErrorCode("6502", "ID_PUBLIC_USER_STATE_INVALID_CARD", true) },
        { ErrorType.PrivateUserStateInvalid, new MCTErrorCode("6800", "ID_PRIVATE_USER_STATE_INVALID", false) },
        { ErrorType.PrivateUserStateSyncFailure, new MCTErrorCode("6801", "ID_ONLINE_SERVICE_FAILED", true) },
        { ErrorType.PrivateUserStateInvalidCard, new MCTErrorCode("6802", "ID_PRIVATE_USER_STATE_INVALID_CARD", false) },

        // PCubed match errors (#7000)
        // the 'ShowCode' param means we show the code id to user - useful for logging for support
        { ErrorType.MatchExpired, new MCTErrorCode("7001", "ID_PCUBED_MATCH_EXPIRED", false) },
        { ErrorType.MatchResultsSubmissionFailure, new MCTInfoCode("7002", "ID_PCUBED_RESULTS_SUBMIT_FAILURE", false) },
        { ErrorType.TournamentExpired, new MCTInfoCode("7003", "ID_TOURNAMENT_EXPIRED", false) },
        { ErrorType.InvalidOpponent, new MCTErrorCode("7004", "ID_INVALID_OPPONENT", false) },
        { ErrorType.NoOpponentsFound, new MCTErrorCode("7005", "ID_NO_OPPONENTS_FOUND", true) },
        { ErrorType.MatchRefreshSubmissionFailure, new MCTErrorCode("7006", "ID_ONLINE_SERVICE_FAILED", true) },
        { ErrorType.UserMessageSendFailure, new MCTErrorCode("7007", "ID_USER_MESSAGE_SEND_FAILURE", true) },
        { ErrorType.FindMatchesReturnedError, new MCTErrorCode("7008", "ID_ONLINE_SERVICE_FAILED", true) },
        { ErrorType.NoLeaguesFound, new MCTErrorCode("7009", "ID_ONLINE_SERVICE_FAILED", true) },
        { ErrorType.MatchResultsOpponentUserStateInvalid, new MCTErrorCode("7010", "ID_ONLINE_SERVICE_FAILED", true) },
        { ErrorType.MatchResultsMonsterProfileInvalid, new MCTErrorCode("7011", "ID_ONLINE_SERVICE_FAILED", true) },

        // PCubed leaderboard errors (#8000)
        { ErrorType.InvalidLeaderboardName, new MCTErrorCode("8001", "ID_ONLINE_SERVICE_FAILED", true) },
        { ErrorType.RequestLeaderboardError, new MCTErrorCode("8002", "ID_ONLINE_SERVICE_FAILED", true) },
        { ErrorType.RequestTopScoresError, new MCTErrorCode("8003", "ID_ONLINE_SERVICE_FAILED", true) },
        { ErrorType.LeaderboardCacheRequestTimeout, new MCTErrorCode("8004", "ID_ONLINE_SERVICE_FAILED", true) },

        // PCubed ad-reward errors (#9000)
        { ErrorType.InvalidRewardData, new MCTErrorCode("9001", "ID_ONLINE_SERVICE_FAILED", true) },
        { ErrorType.RewardRequest, new MCTErrorCode("9002", "ID_ONLINE_SERVICE_FAILED", true) },
        { ErrorType.RewardTiersInvalid, new MCTErrorCode("9003", "ID_ONLINE_SERVICE_FAILED", true) },
        
        // PCubed other errors (#9500)
        { ErrorType.DownloadingImageFailed, new MCTErrorCode("9500", "ID_DOWNLOADING_IMAGE_FAILED", true) },

        // Purchasing (#5000)
        { ErrorType.PurchaseFailure, new MCTErrorCode("5007", "ID_PURCHASE_FAILED", true) },        
        { ErrorType.VerificationFailure, new MCTErrorCode("5008", "ID_PURCHASE_FAILED", true) },        
        { ErrorType.StoreOffline, new MCTErrorCode("5009", "ID_CANNOT_CONNECT", false) },        
    };

    /**
     * Check the given ErrorType against our error code dict and output the relevant info
     */
    public static void LogError(ErrorType errorType)
    {
        // This resolves to the params overload, so true becomes the sole format argument and
        // ShowCode still decides whether the numeric code is prefixed.
        Debug.LogError(GetErrorString(errorType, true));
    }

    /**
     * Check the given PCubed error against our error code dict and output the relevant info
     */
    public static void LogError(MelriLor.PCubed.Error pcubedErrorType)
    {
        Debug.LogError(GetErrorString(pcubedErrorType));
    }

    /**
     * Check the given ErrorType against our error code dict and output the relevant info,
     * along with the given array of usable params
     */
    public static void LogError(ErrorType errorType, params object[] parameters)
    {
        Debug.LogError(GetErrorString(errorType, parameters));
    }

    /**
     * Return full error message formatted for humans to read based on given error type
     */
    public static string GetErrorString(ErrorType errorType)
    {
        // An unmapped type yields an empty string rather than throwing, so callers may show a
        // blank message.
        if (!ErrorCodes.ContainsKey(errorType))
        {
            Debug.LogError("ErrorType not included in our ErrorCodes dictionary! Will not display.");
            return string.Empty;
        }
        MCTErrorCode err = ErrorCodes[errorType];
        
        // With ShowCode true, GameDeckFull-style entries read as "6001: <translated text>"; with
        // false the code is omitted entirely.
        string returnString = err.ShowCode ? err.ErrorCode + ": " : string.Empty;
        returnString += Data.Database.Instance.GetData<Data.StringTableData>().Translate(err.DisplayToUserKey);
        return returnString;
    }

    /**
     * Return full error message formatted for humans to read based on given PCubed error
     */
    public static string GetErrorString(MelriLor.PCubed.Error pcubedErrorType)
    {
        // The PCubed error is shown as its integer enum value, e.g. "12: <translated
        // ID_PCUBED_ERROR>", followed by the translated generic text.
        string prefix = Data.Database.Instance.GetData<Data.StringTableData>().Translate("ID_PCUBED_ERROR");
        return (int)pcubedErrorType + ": " + prefix;
    }

    /**
     * Return full error message formatted for humans to read based on given error type, parameterised
     * with the supplied array of parameters
     */
    public static string GetErrorString(ErrorType errorType, params object[] parameters)
    {
        if (!ErrorCodes.ContainsKey(errorType))
        {
            Debug.LogError("ErrorType not included in our ErrorCodes dictionary! Will not display.");
            return string.Empty;
        }
        MCTErrorCode err = ErrorCodes[errorType];
        
        string returnString = err.ShowCode ? err.ErrorCode + ": " : string.Empty;
        // Parameters are passed straight to the string table, so the translated text must contain
        // matching placeholders.
        returnString += Data.Database.Instance.GetData<Data.StringTableData>().TranslateWithParameter(err.DisplayToUserKey, parameters);
        return returnString;
    }

    /**
     * Return full error message formatted for humans to read based on
     * given error type and PCubed error code
     */
    public static string GetErrorString(ErrorType errorType, MelriLor.PCubed.Error pcubedErrorType)
    {
        if (!ErrorCodes.ContainsKey(errorType))
        {
            Debug.LogError("ErrorType not included in our ErrorCodes dictionary! Will not display.");
            return string.Empty;
        }

        // return the typical error string with the pcubed error appended
        return GetErrorString(errorType, true) + " : " + (int)pcubedErrorType;
    }

    /**
     * Get the string to be used for the header part of the error message, as indicated 
     * in StringTable.
     */
    public static string GetHeaderString()
    {
        return Data.Database.Instance.GetData<Data.StringTableData>().Translate(HeaderText);
    }

    /**
     * Get the string to be used for the header part of the error message, as indicated 
     * in StringTable for the given error type.
     */
    public static string GetHeaderString(ErrorType errorType)
    {
        // Unmapped types fall back to the generic error header instead of an empty string.
        if (!ErrorCodes.ContainsKey(errorType))
        {
            return Data.Database.Instance.GetData<Data.StringTableData>().Translate(HeaderText);
        }
        MCTErrorCode err = ErrorCodes[errorType];
        
        // For MCTInfoCode entries this is empty, which is how info messages avoid an error header.
        return err.HeaderText;
    }
    

    /**
     * Class encapsulating our own error codes
     */
    public class MCTErrorCode
    {
        /// <summary>
        /// ShowCode defaults to false, so entries without a third argument never display their
        /// numeric code.
        /// </summary>
        public MCTErrorCode(string errorCode, string displayToUserKey, bool showCode = false)
        {
            ErrorCode = errorCode;
            DisplayToUserKey = displayToUserKey;
            ShowCode = showCode;
        }

        public string ErrorCode { get; set; }
        public string DisplayToUserKey { get; set; }
        public bool ShowCode { get; set; }

        /// <summary>
        /// Translated on every read, so the header follows the current string table language.
        /// </summary>
        public virtual string HeaderText
        {
            get
            {
                return Data.Database.Instance.GetData<Data.StringTableData>().Translate(ErrorTypes.HeaderText);
            }
        }
    }

    /**
     * Class encapsulating code info to be displayed to user.
     * All the same core functionality as for error codes (unless otherwise stated),
     * but displaying as 'Info' in place of 'Error' where necessary
     */
    public class MCTInfoCode : MCTErrorCode
    {
        public MCTInfoCode(string errorCode, string displayToUserKey, bool showCode = false)
            : base(errorCode, displayToUserKey, showCode)
        {

        }
        
        /// <summary>
        /// Info codes return an empty header so the popup does not label them as errors.
        /// </summary>
        public override string HeaderText
        {
            get
            {
                return string.Empty;
            }
        }
    }
}
