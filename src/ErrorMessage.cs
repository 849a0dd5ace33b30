/*
 * Drives one popup that shows either an error with a close button or a loading spinner. It enters
 * and leaves through the "error.enter" and "error.exit" triggers on this object's Animator. An
 * error requested while Suppressed is true is retried from a coroutine every frame until
 * Suppressed becomes false. The exit callback passed with an error is stored and run by
 * OnExitError.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ErrorMessage : MonoBehaviour
{
    public delegate void ExitErrorEvent();
    public event ExitErrorEvent OnExitErrorEvent;

    public GameObject ErrorText;
    public GameObject LoadingSpinner;
    public GameObject CloseButton;
    public GameObject GraphicsObject;
    public GameObject PCubedID;

    public GameObject HeaderText;
    public bool Suppressed
    {
        get;
        set;
    }



	public void ShowErrorMessageUI(string errorString, string headerText, ExitErrorEvent exitErrorEvent, bool showPcubedId = false)
	{
        if(Suppressed)
        {
            StopCoroutine("ShowErrorMessageUICoroutine");
            StartCoroutine(ShowErrorMessageUICoroutine(errorString, headerText, exitErrorEvent, showPcubedId));

            return;
        }

        HeaderText.SetActive(true);
        CloseButton.SetActive(true);
        ErrorText.SetActive(true);
        PCubedID.SetActive(showPcubedId);
        LoadingSpinner.GetComponent<Animator>().StopPlayback();
        LoadingSpinner.SetActive(false);

        // The opposite trigger is reset first so a pending exit cannot close the popup right away.
        // Enter is only set when the graphics are hidden, so a popup already on screen just
        // updates its content.
        ClearTrigger("error.exit");
        if (!GraphicsObject.activeInHierarchy)
        {
            SetTrigger("error.enter");
        }

        HeaderText.GetComponent<Text>().text = headerText;
		ErrorText.GetComponent<Text>().text = errorString;
		// Assignment replaces any earlier handler, so only the most recently shown error's
		// callback runs on exit.
		OnExitErrorEvent = exitErrorEvent;
	}

    IEnumerator ShowErrorMessageUICoroutine(string errorString, string headerText, ExitErrorEvent exitErrorEvent, bool showPcubedId)
    {
        while(Suppressed)
        {
            // Checks once per frame.
            yield return null;
        }

        ShowErrorMessageUI(errorString, headerText, exitErrorEvent, showPcubedId);
    }

    public void OnExitError()
    {
        if(OnExitErrorEvent != null)
        {
            OnExitErrorEvent();
        }
    }




    public void ShowLoadingPopupUI(string headerText)
    {
        CloseButton.SetActive(false);
        ErrorText.SetActive(false);
        PCubedID.SetActive(false);
        LoadingSpinner.SetActive(true);
        LoadingSpinner.GetComponent<Animator>().Play("loading_wheel_anim");

        // The loading header is treated as a string table key and translated, while
        // ShowErrorMessageUI uses its header as given.
        HeaderText.GetComponent<Text>().text = Data.Database.Instance.GetData<Data.StringTableData>().Translate(headerText);

        ClearTrigger("error.exit");
        if (!GraphicsObject.activeInHierarchy)
        {
            SetTrigger("error.enter");
        }
    }
    /// <summary>
    /// Leaves through the exit trigger only while the graphics are showing, clearing any pending
    /// enter first.
    /// </summary>
    public void HideLoadingPopupUI()
    {
        ClearTrigger("error.enter");
        if(GraphicsObject.activeInHierarchy)
        {
            SetTrigger("error.exit");
        }
    }

    public void SetTrigger(string triggerName)
    {
        Animator animator = this.gameObject.GetComponent<Animator>();
        animator.SetTrigger(triggerName);
    }

    public void ClearTrigger(string triggerName)
    {
        Animator animator = this.gameObject.GetComponent<Animator>();
        animator.ResetTrigger(triggerName);
    }

    public void OnExitButtonPressed()
    {
        SetTrigger("error.exit");
    }

}
