/*
 * Runs a nickname entry popup: input is filtered as it is typed, checked with the server after a
 * short delay, and submitted on confirm. One coroutine slot holds either the validation or the
 * submit routine, and starting one stops the other. The check state drives three status containers
 * and whether the continue button is grayed out. Submitting sets a flag that freezes the text
 * until the server answers, and on success the subclass is told through OnNicknameConfirmed.
 */
using StringExt;
using System;
using System.Collections;
using System.Text.RegularExpressions;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The name input popup.
/// </summary>
public abstract class BaseNameInputPopup : MonoBehaviour
{
    private const float WAIT_TIME_BEFORE_CHECK = 2f;

    [SerializeField]
    private InputField nickNameInputField;
    [SerializeField]
    private GameObject inProgressStateContainer;
    [SerializeField]
    private GameObject failedStateContainer;
    [SerializeField]
    private GameObject validStateContainer;
    [SerializeField]
    private Image continueButtonGraphic;
    [SerializeField]
    private Image continueButtonSheen;
    [SerializeField]
    private Material grayScaleMaterial;

    private bool isSubmitting;
    /// <summary>
    /// Matches a space, backslash, pipe, forward slash, double quote or single quote; each match is
    /// stripped from the input.
    /// </summary>
    private static Regex inputValidation = new Regex(@"[\ \\|/""']");
    /// <summary>
    /// The name last sent for validation or submission; both routines read this rather than the
    /// live field.
    /// </summary>
    private string cachedNickName;
    private ValidateCheckState currentState;
    private Coroutine activeNickRoutine;

    private enum ValidateCheckState
    {
        None,
        InProgress,
        Failed,
        Success
    }

    protected virtual void Awake()
    {
        this.cachedNickName = string.Empty;
        this.SetCheckState(ValidateCheckState.None);

        int charLimit = 0;
        DataManager.SettingsModel.TryGetValue(SettingsIdentifier.NameInputCharacterLimit, out charLimit);
        // Unity's InputField treats a limit of 0 as no limit.
        this.nickNameInputField.characterLimit = charLimit;
    }

    private void Update()
    {
        if (this.activeNickRoutine != null)
        {
            return;
        }

        // Only while no check routine is held, refocusing the field clears a shown result so it is
        // not read as applying to the text being edited.
        if (this.currentState != ValidateCheckState.None && this.nickNameInputField.isFocused)
        {
            this.SetCheckState(ValidateCheckState.None);
        }
    }

    public void OnEnable()
    {
        this.StartCoroutine(DelayedAutoOpenInputField());
    }

    private IEnumerator DelayedAutoOpenInputField()
    {
        yield return CoroutineUtil.WaitForSecondsRealtime(0.2f);

        // In the tutorial the field is focused only once the enter-name step is reached, polled
        // every 0.2 seconds.
        if (TutorialStepMessenger.IsInTutorial)
        {
            while (!Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetEnterName())
            {
                yield return CoroutineUtil.WaitForSecondsRealtime(0.2f);
            }
        }

        this.nickNameInputField.ActivateInputField();
    }

    public void OnInputFieldTextChanged(string newValue)
    {
        if (this.currentState != ValidateCheckState.None)
        {
            this.SetCheckState(ValidateCheckState.None);
        }

        // Each pass assigns the cleaned text and returns, so the emoji pass below only sees text
        // that already has none of the blocked characters. Example: typing "a b" leaves "ab" in
        // the field.
        string fixedString = inputValidation.Replace(newValue, string.Empty);
        if (newValue != fixedString)
        {
            Debug.LogError("removing whitespace from string");
            this.nickNameInputField.text = fixedString;
            return;
        }

        fixedString = StringUtil.StripEmojiCharacters(newValue);
        if (newValue != fixedString)
        {
            Debug.LogError("removing emoji from string");
            this.nickNameInputField.text = fixedString;
            return;
        }
    }

    private void SetCheckState(ValidateCheckState newState)
    {
        this.currentState = newState;

        GUIUtil.SetActive(this.inProgressStateContainer, this.currentState == ValidateCheckState.InProgress);
        GUIUtil.SetActive(this.failedStateContainer, this.currentState == ValidateCheckState.Failed);
        GUIUtil.SetActive(this.validStateContainer, this.currentState == ValidateCheckState.Success);

        this.continueButtonGraphic.material = (this.currentState == ValidateCheckState.Success ? null : this.grayScaleMaterial);
        GUIUtil.SetActive(this.continueButtonSheen, this.currentState == ValidateCheckState.Success);
    }

    public void OnChangeNickNameInput()
    {
        // While a submit is pending, edits are undone by restoring the name being submitted.
        if (this.isSubmitting == true)
        {
            this.nickNameInputField.text = this.cachedNickName;
            return;
        }

        this.cachedNickName = this.nickNameInputField.text;
        if (string.IsNullOrEmpty(this.cachedNickName)) 
        {
            this.SetCheckState(ValidateCheckState.Failed);
            return;
        }

        //Stop it first, if there is an ongoing check.
        if (this.activeNickRoutine != null)
        {
            this.StopCoroutine(this.activeNickRoutine);
        }

        this.SetCheckState(ValidateCheckState.InProgress);
        // Each new edit restarts the delayed check, so rapid changes only reach the server for the
        // latest name.
        this.activeNickRoutine = this.StartCoroutine(this.ValidateNickRoutine());
    }

    public IEnumerator ValidateNickRoutine()
    {
        //wait because we check anyway.
        yield return CoroutineUtil.WaitForSecondsRealtime(WAIT_TIME_BEFORE_CHECK);

        bool? validateResult = null;
        // The callback fills the nullable result; the loop below polls once per frame until it is
        // set.
        SingleSceneSingleton<MetaGame>.Instance.TryValidateNick(this.cachedNickName, (success) => { validateResult = success; });

        //Wait until we have a result.
        while (validateResult.HasValue == false)
        {
            yield return null;
        }

        #pragma warning disable 0472
        // The result is dropped and the state reset if the field is focused again or its text
        // differs from the name that was checked, so an outdated answer is not shown against
        // changed text.
        if (this.nickNameInputField == null || this.nickNameInputField.isFocused || this.nickNameInputField.text != this.cachedNickName)
        {
            SetCheckState(ValidateCheckState.None);
            yield break; //we want to see if they have changed.
        }
        #pragma warning restore 0472

        if (validateResult.Value == false)
        {
            SetCheckState(ValidateCheckState.Failed);
            TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_nickname_invalid_title", "popup_nickname_invalid_message", () => { }, 
                BPPopup.CreateSubMessageParam("popup_nickname_invalid_submessage", true));
        }
        else
        {
            SetCheckState(ValidateCheckState.Success);
        }
    }

    public void OnPressConfirmNickName()
    {
        if (this.isSubmitting)
        {
            return;
        }

        // Confirm is ignored while a check is running; any state other than Success shows the
        // invalid-name popup instead of submitting.
        if (this.currentState == ValidateCheckState.InProgress)
        {
            return;
        }

        if (this.currentState != ValidateCheckState.Success)
        {
            TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_nickname_invalid_title", "popup_nickname_invalid_message", () => { },
                BPPopup.CreateSubMessageParam("popup_nickname_invalid_submessage", true));
            return;
        }

        if (string.IsNullOrEmpty(this.nickNameInputField.text) == true)
        {
            this.SetCheckState(ValidateCheckState.Failed);
            return;
        }

        // The overlay count raised here is lowered in the TrySetNick callback, whatever its
        // result.
        this.isSubmitting = true;
        MasterOverlay.Inc();
        this.SetCheckState(ValidateCheckState.InProgress);

        //Stop it first, if there is an ongoing check.
        if (this.activeNickRoutine != null)
        {
            this.StopCoroutine(this.activeNickRoutine);
        }

        this.activeNickRoutine = this.StartCoroutine(this.SubmitNickRoutine());
    }

    private IEnumerator SubmitNickRoutine()
    {
        yield return null;

        // On failure the flag is cleared so the player can edit and retry; on success it stays set
        // and the subclass takes over.
        SingleSceneSingleton<MetaGame>.Instance.TrySetNick(this.cachedNickName, (success) => 
        {
            MasterOverlay.Desc();

            this.nickNameInputField.text = this.cachedNickName;
            if (success == false)
            {
                SetCheckState(ValidateCheckState.Failed);
                this.isSubmitting = false;
            }
            else
            {
                SetCheckState(ValidateCheckState.Success);
                OnNicknameConfirmed();
            }
        });
   }

    public abstract void OnNicknameConfirmed();
}
