/*
 * Drives the gang screen, choosing among a feature-disabled panel, a Facebook login prompt and the
 * friends list from the settings flag and login state. It also keeps the private match button
 * sprite and ante cost colour in step with friend updates and gold. ViewWillAppear sets the
 * initial state, OnViewEnabled subscribes to login and friend-update changes, and OnDisable
 * removes those handlers. A friend UID to jump to can be queued at any time and is applied once
 * the view is enabled. OnPressFriendlyMatch runs checks in a fixed order before opening match
 * creation.
 */
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public class GangViewController : TSViewController
{
  [SerializeField]
  private GameObject facebookContainer;
  [SerializeField]
  private GameObject friendsListContainer;
  [SerializeField]
  private GameObject disabledFriendsContainer;
  [SerializeField]
  private FriendsTableViewHandler friendsTableView;
  [SerializeField]
  private RectTransform infoButtonTooltipAnchor;
  [SerializeField]
  private Color anteEnoughColor = Color.white;
  [SerializeField]
  private Color anteNotEnoughColor = Color.white;
  [SerializeField]
  private Image privateMatchButtonImage;
  [SerializeField]
  private Sprite privateMatchButtonSpriteEnabled;
  [SerializeField]
  private Sprite privateMatchButtonSpriteDisabled;
  [SerializeField]
  private Text privateMatchCost;
  public const int SWIPEMENU_BATTLE_INDEX = 2;
  public const int SWIPEMENU_GANG_INDEX = 3;
  /// <summary>
  /// Being false, the no-friends popup in OnPressFriendlyMatch is never reached.
  /// </summary>
  private static readonly bool blockIfNoFriends = false;
  /// <summary>
  /// Pending friend UID to scroll to; null once it has been applied.
  /// </summary>
  private string jumpToUID;

  public override void ViewWillAppear(bool animated)
  {
    bool friendsAndPrivateMatchEnabled = DataManager.SettingsModel.FriendsAndPrivateMatchEnabled;
    bool isUserLoggedIn = TSFacebookUtil.IsUserLoggedIn;
    bool isUpdatingFriends = MetaGame.Friends.IsUpdatingFriends.value;
    // The three containers are exclusive: disabled panel when the feature is off, login prompt
    // when on but logged out, friends list when on and logged in.
    GUIUtil.SetActive(this.disabledFriendsContainer, !friendsAndPrivateMatchEnabled);
    GUIUtil.SetActive(this.facebookContainer, friendsAndPrivateMatchEnabled && !isUserLoggedIn);
    GUIUtil.SetActive(this.friendsListContainer, friendsAndPrivateMatchEnabled && isUserLoggedIn);
    // The button shows as enabled only when the feature is on, the user is logged in and no friend
    // refresh is running.
    bool privateMatchButtonEnabled = friendsAndPrivateMatchEnabled && isUserLoggedIn && !isUpdatingFriends;
    GUIUtil.SetImageSprite(this.privateMatchButtonImage, privateMatchButtonEnabled ? this.privateMatchButtonSpriteEnabled : this.privateMatchButtonSpriteDisabled);
    long ante = 0;
    DataManager.SettingsModel.TryGetValue(SettingsIdentifier.Gold_PrivateMatchAnte, out ante);
    GUIUtil.SetTextNumber(this.privateMatchCost, ante, null);
    // Colours the cost by affordability, e.g. gold 320 against ante 500 uses anteNotEnoughColor.
    if (SingleSceneSingleton<PlayerProfile>.Instance.Gold.value >= ante)
      GUIUtil.SetTextColor(this.privateMatchCost, this.anteEnoughColor);
    else
      GUIUtil.SetTextColor(this.privateMatchCost, this.anteNotEnoughColor);
  }

  public override void OnViewEnabled()
  {
    // With the feature off, no handlers are added and any queued jump stays pending.
    if (!DataManager.SettingsModel.FriendsAndPrivateMatchEnabled)
      return;
    SingleSceneSingleton<TSFacebookUtil>.Instance.UserLoginState.onValueChange += new EventVariable<TSFacebookUtil, bool>.EventDelegate(this.OnFacebookLoginStateChange);
    MetaGame.Friends.IsUpdatingFriends.onValueChangeImmediate += new EventVariable<FriendsFNModel, bool>.EventDelegate(this.IsUpdatingFriends_OnValueChange);
    this.friendsTableView.UpdateFriendList();
    // Applies a jump queued by JumpToFriendUIDOnEnable while the view was inactive.
    this.HandleJumpTo();
  }

  private void OnDisable()
  {
    // Each removal is guarded by Exists, since the singletons may already be destroyed when this
    // component is disabled on scene unload.
    if (SingleSceneSingleton<TSFacebookUtil>.Exists)
      SingleSceneSingleton<TSFacebookUtil>.Instance.UserLoginState.onValueChange -= new EventVariable<TSFacebookUtil, bool>.EventDelegate(this.OnFacebookLoginStateChange);
    if (!SingleSceneSingleton<MetaGame>.Exists)
      return;
    // OnViewEnabled added through onValueChangeImmediate, which adds to onValueChange.
    MetaGame.Friends.IsUpdatingFriends.onValueChange -= new EventVariable<FriendsFNModel, bool>.EventDelegate(this.IsUpdatingFriends_OnValueChange);
  }

  private void IsUpdatingFriends_OnValueChange(FriendsFNModel source, bool oldValue, bool newValue)
  {
    bool friendsAndPrivateMatchEnabled = DataManager.SettingsModel.FriendsAndPrivateMatchEnabled;
    bool isUserLoggedIn = TSFacebookUtil.IsUserLoggedIn;
    // Uses newValue rather than re-reading IsUpdatingFriends, matching the rule used in
    // ViewWillAppear.
    bool privateMatchButtonEnabled = friendsAndPrivateMatchEnabled && isUserLoggedIn && !newValue;
    GUIUtil.SetImageSprite(this.privateMatchButtonImage, privateMatchButtonEnabled ? this.privateMatchButtonSpriteEnabled : this.privateMatchButtonSpriteDisabled);
  }

  private void OnFacebookLoginStateChange(TSFacebookUtil source, bool oldValue, bool newValue)
  {
    if (!DataManager.SettingsModel.FriendsAndPrivateMatchEnabled)
      return;
    // Only the login prompt and friends list swap; the disabled panel stays as ViewWillAppear set
    // it.
    GUIUtil.SetActive(this.facebookContainer, !newValue);
    GUIUtil.SetActive(this.friendsListContainer, newValue);
  }

  private void HandleJumpTo()
  {
    if (string.IsNullOrEmpty(this.jumpToUID))
      return;
    this.friendsTableView.JumpToUID(this.jumpToUID);
    // Cleared so each queued jump runs once.
    this.jumpToUID = null;
  }

  public void JumpToFriendUIDOnEnable(string hostUID)
  {
    // Always stored first; when the view is inactive it is applied later by OnViewEnabled.
    this.jumpToUID = hostUID;
    if (!this.isActiveAndEnabled)
      return;
    this.HandleJumpTo();
  }

  public void OnPressFriendlyMatch()
  {
    // Presses during a friend refresh are ignored without a popup.
    if (MetaGame.Friends.IsUpdatingFriends.value)
      return;
    if (!TSFacebookUtil.IsUserLoggedIn)
    {
      TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_privatematch_login_required_title", "popup_privatematch_login_required_message", () => {});
    }
    else
    {
      if (!DataManager.SettingsModel.FriendsAndPrivateMatchEnabled)
      {
        TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_privatematch_notavailable_title", "popup_privatematch_notavailable_message", () => {});
      }
      else
      {
        bool hasAnyFriends = MetaGame.Friends.HasAnyFriends();
        if (GangViewController.blockIfNoFriends && hasAnyFriends)
        {
          TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_creatematch_nofriends_title", "popup_creatematch_nofriends_message", () => {});
        }
        else
        {
          long ante = 0;
          DataManager.SettingsModel.TryGetValue(SettingsIdentifier.Gold_PrivateMatchAnte, out ante);
          if (SingleSceneSingleton<PlayerProfile>.Instance.Gold.value < ante)
          {
            // Passes the shortfall, e.g. ante 500 and gold 320 give 180.
            long currencyAmount = ante - SingleSceneSingleton<PlayerProfile>.Instance.Gold.value;
            BPPopup.PushNotEnoughCurrencyMessage(BPCurrencyType.Gold, currencyAmount, result =>
            {
              // On result 1 the whole method runs again, so every check is repeated with the
              // updated gold.
              if (result != 1)
                return;
              this.OnPressFriendlyMatch();
            }, null, null);
          }
          else
            SingleSceneSingleton<MenuGUIManager>.Instance.PushCreateFriendlyMatch();
        }
      }
    }
  }

  public void OnPressFriendlyMatchInfo()
  {
    UITooltip.Show(this.infoButtonTooltipAnchor, null, TSLocalization.GetTranslation("gang_creatematch_info_tooltip_message", false, true));
  }

  public override void Back()
  {
    // Back on this screen asks to quit the game instead of navigating.
    SingleSceneSingleton<MenuGUIManager>.Instance.RequestQuitGame();
  }
}
