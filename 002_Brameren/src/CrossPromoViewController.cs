/*
 * Popup that tells the meta game whenever it is about to appear, and opens the store page when
 * Learn More is pressed.
 */
using UnityEngine;
using UnityEngine.UI;


public class CrossPromoViewController : PopupMenuViewController
{
    public override void ViewWillAppear(bool animated)
    {
        SingleSceneSingleton<MetaGame>.Instance.OnCrossPromoViewed();
    }

    public override void ViewWillDisappear(bool animated)
    {
    }

	public void OnPressLearnMore(){
		StoreUtil.OpenTMHAppStore ();
	}
}
