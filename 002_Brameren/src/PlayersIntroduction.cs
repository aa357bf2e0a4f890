/*
 * Builds and plays the pre-match player introduction. Awake creates one PlayerIntroductionCell per
 * player, with the local player first and the others in matchmaking order. PlayIntroduction then
 * runs a fixed timeline: it waits for each camera pivot, starts rendering, plays the in effect and
 * reveals the cells. Unless the match is custom, it then moves the ante into the pot. Finally it
 * stops rendering, invokes the finished callback, plays the out effect, cleans up the pivots and
 * destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public class PlayersIntroduction : MonoBehaviour
{
    [Header("Cells")]
    [SerializeField]
    private PlayerIntroductionCell cellPrefab;
    [SerializeField]
    private Transform cellParent;

    [Header("Ante")]
    [SerializeField]
    private Transform anteContainer;
    [SerializeField]
    private Transform anteParticleOrigin;
    [SerializeField]
    private Text anteText;

    [Header("Effects")]
    [SerializeField]
    private TSEffectsGroup inEffect;
    [SerializeField]
    private TSEffectsGroup outEffect;

    private List<PlayerIntroductionCell> cellInstances = new List<PlayerIntroductionCell>();

    private bool didParticleReachTarget = false;
    private System.Action onIntroductionFinished;

    private void Awake()
    {
        inEffect.ResetToStart();
        InitCells();
    }

    private void InitCells()
    {
        var anteIdentifier = Singleton<GameController>.Instance.GameModeData.goldMatchAnte;

        MultiplayerCollectionData[] multiplayerData = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData;
        List<MultiplayerCollectionData> orderedList = new List<MultiplayerCollectionData>(multiplayerData);
        // Sorting by matchMakingIndex first fixes the order in which opponents are numbered below.
        orderedList.Sort((a, b) => a.matchMakingIndex.CompareTo(b.matchMakingIndex));

        int counter = 0;
        for (int i = 0; i < orderedList.Count; i++)
        {
            long uid = orderedList[i].uid;
            // The local player gets uiIndex 0 and opponents get 1, 2, 3 in matchmaking order. E.g.
            // order [A, Me, B] gives A=1, Me=0, B=2, and the second sort yields [Me, A, B].
            if (uid != SingleSceneSingleton<PlayerProfile>.Instance.UID)
            {
                orderedList[i].uiIndex = counter + 1;
                counter++;
            }
            else
            {
                orderedList[i].uiIndex = 0;
            }
        }

        orderedList.Sort((a, b) => a.uiIndex.CompareTo(b.uiIndex));

        for (int i = 0; i < orderedList.Count; i++)
        {
            // Even positions are flipped, so the local player at index 0 uses the right-side
            // layout and the cells alternate sides.
            bool flipped = i % 2 == 0;
            var cell = Instantiate(cellPrefab, cellParent);
            cell.SetData(flipped, orderedList[i], anteIdentifier);
            cellInstances.Add(cell);
        }
    }

    public bool ArePivotsReady()
    {
        // An empty cell list counts as not ready rather than vacuously ready.
        if (cellInstances.Count == 0)
        {
            return false;
        }

        for (int i = 0; i < cellInstances.Count; i++)
        {
            if (!cellInstances[i].DoesPivotExist())
            {
                return false;
            }
        }

        return true;
    }

    public void PlayIntroduction(System.Action onIntroductionFinished)
    {
        this.onIntroductionFinished = onIntroductionFinished;
        StartCoroutine(PlayIntroductionRoutine());
    }

    private IEnumerator PlayIntroductionRoutine()
    {
        MetaAnalytics.SetUIScreen("playerIntroduction");

        anteContainer.gameObject.SetActive(false);

        //wait for pivots to exist!
        foreach (var c in cellInstances)
        {
            // Each wait ends after at most 4 seconds, so the whole wait is bounded by 4 seconds
            // per cell even when pivots never appear.
            yield return c.WaitForPivot();
        }

        //init cells
        for (int i = 0; i < cellInstances.Count; i++)
        {
            cellInstances[i].SetRT();
        }

        AudioController.StopMusic(waitTime: 0.5f);

        inEffect.ResetToStart();
        inEffect.Play(true);

        while (inEffect.IsPlaying)
        {
            yield return null;
        }

        AudioController.Play("StingsPlayerIntro");

        yield return CoroutineUtil.WaitForSeconds(0.5f);

        yield return StartCoroutine(RevealCells());
        yield return CoroutineUtil.WaitForSeconds(1);

        if (!Singleton<GameController>.Instance.GameModeData.isCustomMatch)
        {
            anteContainer.gameObject.SetActive(true);
            yield return StartCoroutine(PlayAnte());
        }

        yield return CoroutineUtil.WaitForSeconds(2f);

        for (int i = 0; i < cellInstances.Count; i++)
        {
            cellInstances[i].StopRT();
        }

        // The callback runs before the out effect and is cleared so it cannot fire twice. The
        // object is destroyed only after the out effect finishes.
        if (this.onIntroductionFinished != null)
        {
            this.onIntroductionFinished();
        }
        this.onIntroductionFinished = null;

        yield return CoroutineUtil.WaitForSeconds(1f);

        outEffect.ResetToStart();
        outEffect.Play(true);

        while (outEffect.IsPlaying)
        {
            yield return null;
        }

        for (int i = 0; i < cellInstances.Count; i++)
        {
            cellInstances[i].CleanRT();
        }

        Destroy(gameObject);
    }

    private IEnumerator RevealCells()
    {
        for (int i = 0; i < cellInstances.Count; i++)
        {
            // Reveals start 0.1 real seconds apart and are not awaited individually.
            StartCoroutine(cellInstances[i].PlayReveal());
            yield return CoroutineUtil.WaitForSecondsRealtime(0.1f);
        }
    }

    private IEnumerator PlayAnte()
    {
        didParticleReachTarget = false;

        // Walks the cells from last to first, 0.1 real seconds apart, without waiting for any
        // particle to land.
        for (int i = cellInstances.Count - 1; i >= 0; i--)
        {
            cellInstances[i].PlayAnteToGoldParticles(anteParticleOrigin, OnParticleReachedTarget);
            yield return CoroutineUtil.WaitForSecondsRealtime(0.1f);
        }
    }

    private void OnParticleReachedTarget()
    {
        // Every arriving particle calls back, but this flag lets only the first one start the pot
        // count-up from 0 to the pot size. PlayAnte resets the flag.
        if (didParticleReachTarget)
        {
            return;
        }

        didParticleReachTarget = true;

        var anteIdentifier = Singleton<GameController>.Instance.GameModeData.goldMatchAnte;
        int potSize = DataManager.MatchAnteModel.GetPotSize(anteIdentifier);

        GUIUtil.PlayTextCountAnimation(anteText, 0, potSize, 0.4f, GUIUtil.ToNumberString);
    }
}
