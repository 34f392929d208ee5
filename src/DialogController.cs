using UnityEngine;

/// <summary>
/// A message box: a title, a text, and a confirm button, or confirm and cancel buttons. Either
/// button closes it before its handler runs; the back key counts as cancel where there is one.
/// </summary>
public class DialogController : MonoBehaviour
{
    public enum DialogType
    {
        CONFIRM,
        CONFIRM_CANCEL,
    }

    public string title;
    public string message;
    public DialogType dialogType;
    public bool showCloseButton;
    public string confirmButtonText;

    System.Action onConfirm;
    System.Action onCancel;

    public static DialogController CreateDialog(string title, string message, DialogType dialogType, System.Action onConfirm = null, System.Action onCancel = null, bool showCloseButton = true, string confirmButtonText = "", bool playOpenSound = true)
    {
        DialogController dialog = new GameObject("DialogController").AddComponent<DialogController>();
        dialog.title = title;
        dialog.message = message;
        dialog.dialogType = dialogType;
        dialog.onConfirm = onConfirm;
        dialog.onCancel = onCancel;
        dialog.showCloseButton = showCloseButton;
        dialog.confirmButtonText = confirmButtonText;

        if (playOpenSound)
            SoundManager.Instance.PlaySFX("sys_popup_open");

        Debug.Log("Dialog [" + dialogType + "] " + title + " : " + message);
        return dialog;
    }

    public void AndroidBackKey()
    {
        if (dialogType == DialogType.CONFIRM_CANCEL)
            OnClickedCancel();
        else
            OnClickedConfirm();
    }

    public void OnClickedConfirm()
    {
        Destroy(gameObject);

        if (onConfirm != null)
            onConfirm();
    }

    public void OnClickedCancel()
    {
        Destroy(gameObject);

        if (onCancel != null)
            onCancel();
    }
}
