/*
 * Displays one player in the pre-match introduction. SetData fills the class, name and ante texts
 * and caches the player's UI index, which every later call uses to find that player's
 * CameraPivotter. The pivot calls are used in order: WaitForPivot, then SetRT to render into
 * classImage, StopRT to stop rendering and grey the image, and CleanRT to release the pivot.
 * PlayAnteToGoldParticles sends the ante particles toward a target and counts the ante text down
 * to zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class PlayerIntroductionCell : MonoBehaviour
{
    [SerializeField]
    private GameObject revealContainer;

    [Header("Player Data")]
    [SerializeField]
    private UIFlippable flippable;
    [SerializeField]
    private GameObject leftTextContainer;
    [SerializeField]
    private GameObject rightTextContainer;
    [SerializeField]
    private Text[] classNameText;
    [SerializeField]
    private Text[] playerNameText;
    [SerializeField]
    private Text[] anteAmountText;
    [SerializeField]
    private RawImage classImage;

    [Header("Ante Particle")]
    [SerializeField]
    private ParticleToTargetEmitter anteParticlePrefab;
    [SerializeField]
    private Transform leftAnteReceivedContainer;
    [SerializeField]
    private Transform rightAnteReceivedContainer;
    [SerializeField]
    private GameObject[] anteContainers;

    [SerializeField]
    private Material grayscaleMaterial;

    private bool isFlipped = false;
    private int anteCost;
    private int cachedPlayerIndex;
    private UIParticleMoveToPlayer cachedMoveToPlayer;

    public void SetData(bool flipped, MultiplayerCollectionData playerData, MatchAnteIdentifier anteIdentifier)
    {
        isFlipped = flipped;
        // uiIndex is the key for every CameraPivotter lookup below; PlayersIntroduction sets it to
        // 0 for the local player.
        cachedPlayerIndex = playerData.uiIndex;

        if (flippable != null)
        {
            flippable.horizontal = flipped;
        }

        // Only one side's text container is active, so the shared text arrays are written in full
        // and the hidden copies simply stay invisible.
        GUIUtil.SetActive(leftTextContainer, !flipped);
        GUIUtil.SetActive(rightTextContainer, flipped);

        // Only the first selected class is shown, so selectedClasses needs at least one entry.
        GUIUtil.SetTextLocalization(classNameText, playerData.selectedClasses[0].playerClass.ToString());
        GUIUtil.SetText(playerNameText, playerData.nickName);
        GUIUtil.SetTextColor(playerNameText, playerData.playerColor);

        if (anteIdentifier == MatchAnteIdentifier.None)
        {
            GUIUtil.SetActive(anteContainers, false);
        }
        else
        {
            anteCost = DataManager.MatchAnteModel.GetMatchAnte(anteIdentifier);
            // An ante of 0 shows the localized free label instead of a number.
            if (anteCost == 0)
            {
                GUIUtil.SetTextLocalization(anteAmountText, "common_free");
            }
            else
            {
                GUIUtil.SetTextNumber(anteAmountText, anteCost);
            }
            GUIUtil.SetActive(anteContainers, true);
        }

        // Cached here for PlayAnteToGoldParticles, so SetData must run before that call.
        cachedMoveToPlayer = UIParticleMoveToPlayer.Get(gameObject.scene);
    }

    public void PlayAnteToGoldParticles(Transform to, Action onSingleParticleReachedTarget)
    {
        Transform from;
        if (!isFlipped)
        {
            from = leftAnteReceivedContainer;
        }
        else
        {
            from = rightAnteReceivedContainer;
        }

        cachedMoveToPlayer.PlayParticleFromTo(anteParticlePrefab, from, to, onSingleParticleReachedTarget);

        // Each visible ante text counts from anteCost down to 0 over 0.4 seconds, e.g. 50 to 0.
        // Texts on the hidden side are skipped.
        if (anteCost != 0)
        {
            for (int i = 0; i < anteAmountText.Length; i++)
            {
                if (anteAmountText[i] != null && anteAmountText[i].gameObject.activeInHierarchy)
                {
                    GUIUtil.PlayTextCountAnimation(anteAmountText[i], anteCost, 0, 0.4f, GUIUtil.ToNumberString);
                }
            }
        }
    }

    public Coroutine WaitForPivot()
    {
        return StartCoroutine(WaitForPivotRoutine());
    }

    public bool DoesPivotExist()
    {
        return CameraPivotter.GetByPlayerIndex(cachedPlayerIndex) != null;
    }

    private IEnumerator WaitForPivotRoutine()
    {
        // Gives up after 4 unscaled seconds even if no pivot appeared, so SetRT may still find
        // none and only log a warning.
        const float timelimit = 4;

        float timeoutAtTime = Time.unscaledTime + timelimit;

        while (!DoesPivotExist() && Time.unscaledTime < timeoutAtTime)
        {
            yield return null;
        }
    }

    public void SetRT()
    {
        var pivotter = CameraPivotter.GetByPlayerIndex(cachedPlayerIndex);

        if (pivotter != null)
        {
            pivotter.StartRenderingToRawImage(this.classImage);
        }
        else
        {
            Debug.LogWarning("SetRT: No pivotter found! player index = " + cachedPlayerIndex);
        }
    }

    public void StopRT()
    {
        var pivotter = CameraPivotter.GetByPlayerIndex(cachedPlayerIndex);

        if (pivotter != null)
        {
            pivotter.StopRendering();
        }

        // The material is swapped even when no pivotter exists, so the image is greyed out either
        // way.
        this.classImage.material = this.grayscaleMaterial;
    }

    public void CleanRT()
    {
        var pivotter = CameraPivotter.GetByPlayerIndex(cachedPlayerIndex);

        if (pivotter != null)
        {
            pivotter.Cleanup();
        }
    }

    public IEnumerator PlayReveal()
    {
        revealContainer.SetActive(true);
        yield break;
    }
}
