/*
 * Shows a badge with the number of active private-match invites and hides it when there are none.
 * On enable, a coroutine waits until the MetaGame singleton exists, subscribes to invite updates,
 * then refreshes once so the badge is right before any event fires.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GangIndicator : MonoBehaviour
{
  [SerializeField]
  private GameObject indicatorContainer;
  [SerializeField]
  private Text indicatorAmount;

  private IEnumerator BindToMeta()
  {
    // Polls once per frame, since the singleton may not exist yet when this component is enabled.
    while (!SingleSceneSingleton<MetaGame>.Exists)
      yield return (object) null;
    MetaGame.PrivateMatch.OnPlayerInvitesUpdated += new System.Action(this.OnPlayerInvitesUpdated);
    this.OnPlayerInvitesUpdated();
  }

  private void OnEnable()
  {
    this.StartCoroutine(this.BindToMeta());
  }

  private void OnDisable()
  {
    // Skips unsubscribing when MetaGame is already gone, for example during scene teardown.
    if (!SingleSceneSingleton<MetaGame>.Exists)
      return;
    MetaGame.PrivateMatch.OnPlayerInvitesUpdated -= new System.Action(this.OnPlayerInvitesUpdated);
  }

  private void OnPlayerInvitesUpdated()
  {
    int activeInviteCount = MetaGame.PrivateMatch.GetActiveInviteCount();
    if (activeInviteCount > 0)
    {
      GUIUtil.SetActive(this.indicatorContainer, true);
      GUIUtil.SetText(this.indicatorAmount, activeInviteCount.ToString());
    }
    else
      GUIUtil.SetActive(this.indicatorContainer, false);
  }
}
