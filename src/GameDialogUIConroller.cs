/*
 * Drives a dialog with a title, a message and up to two buttons, passing every shown string
 * through LocalizationManager.GetDialogueLane first. SetActions wires the buttons, and hiding the
 * dialog puts the button labels back to their defaults.
 */
using Patterns.Portable.UI.UIController;
using Plugins.SmartLocalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameDialogUIConroller : UIController
{
    [SerializeField]
    private Text _titleText;
    [SerializeField]
    private Text _messageText;

    [SerializeField]
    private Button ActionButton;
    [SerializeField]
    private Text ActionText;

    [SerializeField]
    private Button CloseButton;
    [SerializeField]
    private Text CloseText;

    public void SetError(string title = "", string message = "")
    {
        message = LocalizationManager.GetDialogueLane(message);
        title = LocalizationManager.GetDialogueLane(title);

        _titleText.text = title;
        _messageText.text = message;
    }

    public void SetCancelText(string message = "Close")
    {
        message = LocalizationManager.GetDialogueLane(message);
        CloseText.text = message;
    }

    public void SetActionText(string message = "Ok")
    {
        message = LocalizationManager.GetDialogueLane(message);
        ActionText.text = message;
    }

    public void SetActions(UnityAction action = null, UnityAction canselAction = null)
    {
        CloseButton.gameObject.SetActive(true);
        // RemoveAllListeners drops listeners added from code, so each call replaces the previous
        // handlers; with no cancel action the close button just hides the dialog.
        CloseButton.onClick.RemoveAllListeners();
        CloseButton.onClick.AddListener(canselAction ?? ClosePanel);
        if (action != null)
        {
            ActionButton.gameObject.SetActive(true);
            ActionButton.onClick.RemoveAllListeners();
            ActionButton.onClick.AddListener(action);
        }
        else
        {
            // Without an action only the close button stays visible.
            ActionButton.gameObject.SetActive(false);
        }
    }

    private void ClosePanel()
    {
        SetActive(false);
    }
    public GameObject Panel;

    public override void SetActive(bool state)
    {
        Panel.SetActive(state);
        gameObject.SetActive(state);
        if (!state)
        {
            // Resetting on hide means custom labels last for one showing only and must be set
            // again before the next.
            SetActionText();
            SetCancelText();
        }
    }
}
