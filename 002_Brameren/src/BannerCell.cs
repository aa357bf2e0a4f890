/*
 * Banner row in the settings list, using only the generic cell behaviour.
 */
using UnityEngine;


public class BannerCell : SettingCell<BannerSettingCellData> {
}
