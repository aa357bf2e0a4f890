/*
 * Draws one slot of the private lobby from a LobbyPlayerCellData and turns its invite and kick
 * buttons into calls on NetworkPrivateLobbyManager. ApplyData must run before the buttons are
 * used, because the handlers take the slot index from the data it caches. Which buttons show
 * depends on whether the local player hosts and on the slot's state.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyPlayerCell : MonoBehaviour
{
    [Header("Background")]
    [SerializeField]
    Sprite[] backgroundSprites;
    [SerializeField]
    Image backgroundImage;

    [Header("Containers")]
    [SerializeField]
    GameObject youContainer;
    [SerializeField]
    GameObject inviteButtonContainer;
    [SerializeField]
    GameObject kickButtonContainer;
    [SerializeField]
    GameObject loadingSpinnerContainer;

    [Header("Texts")]
    [SerializeField]
    Text mainTitleText;
    [SerializeField]
    Text subMessageText;

    LobbyPlayerCellData cachedData;

    public void ApplyData(LobbyPlayerCellData data)
    {
        Sprite backgroundSprite = null;
        // An index past the end of backgroundSprites passes a null sprite instead of throwing.
        if (data.cellIndex < backgroundSprites.Length)
        {
            backgroundSprite = backgroundSprites[data.cellIndex];
        }
        GUIUtil.SetImageSprite(backgroundImage, backgroundSprite);

        GUIUtil.SetText(mainTitleText, data.mainText);
        GUIUtil.SetText(subMessageText, data.subText);

        // Matched against the profile UID, so the local player's own cell never gets an invite or
        // kick button.
        bool isLocalPlayer = data.uid == PlayerProfile.Instance.UID;
        GUIUtil.SetActive(youContainer, isLocalPlayer);

        bool isHost = NetworkPrivateLobbyManager.Instance.IsHost;

        bool enableInviteButton = isHost && data.state == LobbyPlayerCellState.Empty && !isLocalPlayer;
        GUIUtil.SetActive(inviteButtonContainer, enableInviteButton);

        bool enableKickButton = isHost && !isLocalPlayer &&
            (data.state == LobbyPlayerCellState.Invited ||
             data.state == LobbyPlayerCellState.Joining ||
             data.state == LobbyPlayerCellState.Joined);
        GUIUtil.SetActive(kickButtonContainer, enableKickButton);

        bool enableSpinner = !isLocalPlayer &&
            data.state == LobbyPlayerCellState.Invited ||
            data.state == LobbyPlayerCellState.Joining;
        GUIUtil.SetActive(loadingSpinnerContainer, enableSpinner);

        // Kept so OnFriendSelected and OnPressKick know which slot index to act on.
        cachedData = data;
    }

    public void OnPressInvite()
    {
        if (!NetworkPrivateLobbyManager.Instance.IsInLobby)
            return;

        if (!NetworkPrivateLobbyManager.Instance.IsHost)
            return;

        MenuGUIManager.Instance.ShowFriendsPopOver(OnFriendSelected);
    }

    private void OnFriendSelected(long uid, string name)
    {
        // The friends pop-over answers later, so the lobby state is checked again; a zero uid or
        // empty name is ignored, and the host check is left to InvitePlayer.
        if (!NetworkPrivateLobbyManager.Instance.IsInLobby)
            return;

        if (uid == 0 || string.IsNullOrEmpty(name))
            return;
        
        NetworkPrivateLobbyManager.Instance.InvitePlayer(cachedData.cellIndex, uid, name);
    }

    public void OnPressKick()
    {
        if (!NetworkPrivateLobbyManager.Instance.IsInLobby)
            return;

        if (!NetworkPrivateLobbyManager.Instance.IsHost)
            return;

        NetworkPrivateLobbyManager.Instance.KickPlayer(cachedData.cellIndex);
    }
}
