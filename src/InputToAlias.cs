/*
 * Edits a player alias through the attached InputField. On enable it can preload the stored alias
 * and focuses the field. Each edit is passed through UserAlias sanitising, and DoneButton's
 * interactable state serves as the validity flag. EndInput revalidates, then either stores the
 * alias and fires the success event or fires the failure event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(InputField))]
public class InputToAlias : MonoBehaviour 
{
    public Text UserText;
    public Button DoneButton;

    public bool SetToAlias;

    public UnityEvent OnEndInputSuccess;
    public UnityEvent OnEndInputFailure;
    
    InputField m_InputField;

    /// <summary>
    /// Validity has no backing field of its own: it lives in DoneButton.interactable, so without a
    /// DoneButton the input always reads as invalid.
    /// </summary>
    public bool InputValid
    {
        set
        {
            if(DoneButton != null)
                DoneButton.interactable = value;
        }
        get
        {
            if(DoneButton!= null)
                return DoneButton.interactable;

            return false;
        }
    }

    public string InputText
    {
        get
        {
            if(m_InputField!=null)
                return m_InputField.text;
            return string.Empty;
        }
        set
        {
            if(m_InputField!=null)
            {
                // Listeners are muted during the write so that setting the text from code does not
                // re-enter OnInputChanged and validate again.
                Utilities.DisableEventListeners(m_InputField.onValueChange);
                m_InputField.text = value;
                Utilities.EnableEventListeners(m_InputField.onValueChange);
            }
        }
    }

    public void OnEnable()
    {
        m_InputField = GetComponent<InputField>();

        if(SetToAlias)
        {
            if(!String.IsNullOrEmpty(UserAlias.Instance.GetAlias()))
            {
                InputText = UserAlias.Instance.GetAlias();
            }
        }
        

        // Start typing name
        m_InputField.ActivateInputField();
        m_InputField.Select();
    }

    /// <summary>
    /// Stores the text shown in UserText rather than InputText, and empty text leaves the stored
    /// alias unchanged.
    /// </summary>
    public void SetAlias()
    {
        if(!String.IsNullOrEmpty(UserText.text))
            UserAlias.Instance.SetAlias(UserText.text);
    }
    
    public void OnValidateAlias()
    {
        string str = InputText;

        string sanitisedAlias = UserAlias.Instance.SanitiseAlias(str);
        
        if(sanitisedAlias!=str)
        {
            InputText = sanitisedAlias;
        }

        // A sanitised result made only of spaces trims to length 0, so it disables DoneButton.
        InputValid = !String.IsNullOrEmpty(sanitisedAlias) && sanitisedAlias.Trim().Length > 0;
    }
    public bool ValidateAlias()
    {
        OnValidateAlias();
        return InputValid;
    }

    public void OnInputChanged(string input)
    {
        OnValidateAlias();
    }

    public void EndInput()
    {
        if (ValidateAlias())
        {
            SetAlias();
            OnEndInputSuccess.Invoke();
        }
        else
        {
            // Alias failed to validate
            OnEndInputFailure.Invoke();
        }
    }
}
