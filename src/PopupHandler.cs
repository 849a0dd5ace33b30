using UnityEngine;
using MelriLor.PCubed;
using System;

/// <summary>
/// Popups are found by tag on every call, and FindGameObjectWithTag returns only active objects. If
/// the tagged object is missing, a warning is logged and nothing is shown. Errors are logged before
/// the lookup either way.
/// </summary>
public static class PopupHandler
{
	/// <summary>
	/// Helper function to show error messages.
	/// </summary>
	public static void ShowErrorMessage(Error pcubedErrorType, ErrorMessage.ExitErrorEvent exitErrorEvent = null)
	{
		ErrorTypes.LogError(pcubedErrorType);

		ErrorMessage errorMessage = GetErrorMessageObject();

		if (errorMessage != null)
		{
			// This overload uses the default header and always hides the error code.
			errorMessage.ShowErrorMessageUI(ErrorTypes.GetErrorString(pcubedErrorType), ErrorTypes.GetHeaderString(), 
				exitErrorEvent, false);			
		}
	}

	/// <summary>
	/// Helper function to show error messages.
	/// </summary>
	public static void ShowErrorMessage(ErrorType errorType, ErrorMessage.ExitErrorEvent exitErrorEvent = null)
	{
		ErrorTypes.LogError(errorType);

		// The dictionary indexer throws KeyNotFoundException for an errorType without an entry.
		// That happens after logging but before any popup.
		ErrorTypes.MCTErrorCode errorCode = ErrorTypes.ErrorCodes[errorType];
		ErrorMessage errorMessage = GetErrorMessageObject();

		if (errorMessage != null)
		{
			errorMessage.ShowErrorMessageUI(ErrorTypes.GetErrorString(errorType), ErrorTypes.GetHeaderString(errorType), 
				exitErrorEvent, errorCode.ShowCode);
		}
	}

	/// <summary>
	/// Helper function to show error messages that want to display the message and a PCubed error message.
	/// </summary>
	public static void ShowErrorMessage(ErrorType errorType, Error pcubedErrorType, ErrorMessage.ExitErrorEvent exitErrorEvent = null)
	{
		ErrorTypes.LogError(errorType);
		ErrorTypes.LogError(pcubedErrorType);

		ErrorTypes.MCTErrorCode errorCode = ErrorTypes.ErrorCodes[errorType];
		ErrorMessage errorMessage = GetErrorMessageObject();
		
		if (errorMessage != null)
		{
			// The header comes from the default, not from errorType.
			errorMessage.ShowErrorMessageUI(ErrorTypes.GetErrorString(errorType, pcubedErrorType), ErrorTypes.GetHeaderString(), 
				exitErrorEvent, errorCode.ShowCode);			
		}
	}

	public static void ShowErrorMessageParams(ErrorType errorType, params object[] parameters)
	{
		ErrorTypes.LogError(errorType, parameters);

		ErrorTypes.MCTErrorCode errorCode = ErrorTypes.ErrorCodes[errorType];
		ErrorMessage errorMessage = GetErrorMessageObject();

		if (errorMessage != null)
		{
			// No exit callback can be passed through this overload.
			errorMessage.ShowErrorMessageUI(ErrorTypes.GetErrorString(errorType, parameters), ErrorTypes.GetHeaderString(), 
				null, errorCode.ShowCode);
		}
	}

	/// <summary>
	/// Show a loading popup. Will display a spinner with a message that blocks user input.
	/// </summary>
	/// <param name="headerText">Text key to be translated for the loading popup message.</param>
	public static void ShowLoadingPopup(string headerText = "ID_CONNECTION_PROGRESS")
	{
		// headerText is a translation key, not display text.
		ErrorMessage errorMessage = GetErrorMessageObject();

		if (errorMessage != null)
		{
			errorMessage.ShowLoadingPopupUI(headerText);
		}
	}

	public static void HideLoadingPopup()
	{
		ErrorMessage errorMessage = GetErrorMessageObject();

		if (errorMessage != null)
		{
			errorMessage.HideLoadingPopupUI();
		}
	}

	public static void ShowDebugOptionsPopup()
	{
		GameObject go = GetDebugOptionsObject();
		// A destroyed GameObject also evaluates as false here.
		if (go)
		{
			go.GetComponent<Animator>().SetTrigger("debugoptions.enter");
		}
	}

	public static void HideDebugOptionsPopup()
	{
		GameObject go = GetDebugOptionsObject();
		if (go)
		{
			go.GetComponent<Animator>().SetTrigger("debugoptions.exit");
		}
	}

	public static void ShowUserStateConflictPopup(DateTime serverTimestamp, int serverHealth, int serverCurrency, int serverTokens)
	{
		GameObject go = GetUserStateConflictObject();
		if (go)
		{
			go.GetComponent<UserStateConflictPopup>().Show(serverTimestamp, serverHealth, serverCurrency, serverTokens);
		}
	}

	public static void HideUserStateConflictPopup()
	{
		GameObject go = GetUserStateConflictObject();
		if (go)
		{
			go.GetComponent<UserStateConflictPopup>().Hide();
		}
	}

	/// <summary>
	/// Helper function to retrieve the Error Message scripted object.
	/// </summary>
	/// <returns>The Error Message scripted object retrieved.</returns>
	public static ErrorMessage GetErrorMessageObject()
	{
		GameObject errorMessageObject = GameObject.FindGameObjectWithTag("ErrorPopup");

		if (errorMessageObject == null)
		{
			Debug.LogWarning("Cannot find ErrorPopup tagged object");
			return null;
		}

		return errorMessageObject.GetComponent<ErrorMessage>();
	}

	/// <summary>
	/// Helper function to retrieve the debug options popup object.
	/// </summary>
	/// <returns>The debug options object retrieved.</returns>
	private static GameObject GetDebugOptionsObject()
	{
		GameObject go = GameObject.FindGameObjectWithTag("DebugOptionsPopup");

		if (go == null)
		{
			Debug.LogWarning("Cannot find DebugOptionsPopup tagged object");
			return null;
		}

		return go;
	}

	/// <summary>
	/// Helper function to retrieve the user state conflict popup object.
	/// </summary>
	/// <returns>The user state conflict object retrieved.</returns>
	private static GameObject GetUserStateConflictObject()
	{
		GameObject go = GameObject.FindGameObjectWithTag("UserStateConflictPopup");

		if (go == null)
		{
			Debug.LogWarning("Cannot find UserStateConflictPopup tagged object");
			return null;
		}

		return go;
	}
}
