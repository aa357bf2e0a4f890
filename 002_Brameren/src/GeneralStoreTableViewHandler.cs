/*
 * Builds the general store's scroller list from the records sold at the store location. Pokerbox
 * records must parse and be available today. The plain starter bundle and its promo variant are
 * listed by availability, and the promo replaces the plain bundle while it runs. The remaining
 * records are grouped by category, and gear is sorted by unlock level. Each category yields a
 * banner plus rows of three, or one bundle per BundleRowCellData row. Strongboxes are resolved
 * against the player's level, and views and heights are chosen by the row data type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using IdentifierExtensions;

public class GeneralStoreTableViewHandler : BaseTownTableViewHandler
{
    [SerializeField]
    private StoreRowCell rowPrefab;
    [SerializeField]
    private BundleRowCell bundleRowPrefab;


    // Abstract method implementations:
    protected override List<ITownCellData> CreateCellDataCollection()
    {
        List<ITownCellData> resultDataSet = new List<ITownCellData>();

        // Get all store entries:
        List<TownRecord> records = DataManager.TownModel.GetAllRecordsFor(TownRecord.BuyLocation.Store);
        Dictionary<RewardCategory, List<TownRecord>> categories = new Dictionary<RewardCategory, List<TownRecord>>();

        foreach (TownRecord record in records)
        {
            if (record.rewardCategory == RewardCategory.Pokerbox)
            {
                PokerboxIdentifier identifier;
                // Pokerbox records whose value does not parse, or that are not available today,
                // are left out.
                if (!record.rewardValue.TryParseIdentifierEnum(out identifier))
                {
                    continue;
                }

                if (!DataManager.PokerboxModel.IsAvailableToday(identifier))
                {
                    continue;
                }
            }

            bool isStarterBundleAvailable = MetaGame.Bundle.IsStarterBundleAvailable();
            bool isStarterBundlePromoAvailable = MetaGame.Bundle.IsStarterBundlePromoAvailable();
            
            if (record.rewardCategory == RewardCategory.Bundle)
            {
                BundleIdentifier bundleIdentifier;
                if (!record.rewardValue.TryParseIdentifierEnum(out bundleIdentifier))
                {
                    continue;
                }

                if (bundleIdentifier == BundleIdentifier.HowdyPromo && !isStarterBundlePromoAvailable)
                {
                    continue;
                }

                // The plain Howdy bundle needs the starter bundle available and no promo running.
                // With both available only HowdyPromo is listed; with neither, no Howdy bundle
                // appears.
                if (bundleIdentifier == BundleIdentifier.Howdy)
                {
                    if (!isStarterBundleAvailable || isStarterBundlePromoAvailable)
                    {
                        continue;
                    }
                }
            }

            if (!categories.ContainsKey(record.rewardCategory))
            {
                categories.Add(record.rewardCategory, new List<TownRecord>());
            }

            categories[record.rewardCategory].Add(record);
        }


        // Create data set:
        foreach (KeyValuePair<RewardCategory, List<TownRecord>> entry in categories)
        {
            RewardCategory category = entry.Key;
            List<TownRecord> categoricalEntries = entry.Value;


            if (category == RewardCategory.Gear)
            {
                // Orders gear by unlock level, then by identifier enum order; a level 3 item comes
                // before a level 5 item whatever their identifiers.
                categoricalEntries.Sort((TownRecord t1, TownRecord t2) => {
                    GearIdentifier id1 = EnumExtensions.ParseIdentifierEnum<GearIdentifier>(t1.rewardValue);
                    GearIdentifier id2 = EnumExtensions.ParseIdentifierEnum<GearIdentifier>(t2.rewardValue);

                    int level1 = DataManager.UserLevelModel.GetLevelToUnlockGear(id1);
                    int level2 = DataManager.UserLevelModel.GetLevelToUnlockGear(id2);

                    int levelComparison = level1.CompareTo(level2);
                    if (levelComparison != 0)
                    {
                        return levelComparison;
                    }

                    return id1.CompareTo(id2);
                });
            }

            if (categoricalEntries.Count == 0)
            {
                continue;
            }

            // Banner:
            Color bannerColor = DataManager.TownModel.GetBannerColorForCategory(category);
            string bannerTranslationKey = RewardCategoryUtils.GetTranslationKey(category);
            ITownCellData bannerData = new TownBannerCellData(bannerColor, bannerTranslationKey);

            resultDataSet.Add(bannerData);


            // Cells:
            int cellGroupSize = category == RewardCategory.Bundle ? 1 : 3;

            for (int i = 0; i < categoricalEntries.Count; i += cellGroupSize)
            {
                int amountToIterate = Mathf.Min(cellGroupSize, categoricalEntries.Count - i);
                StoreRowCellData.StoreEntryData[] dataSet = new StoreRowCellData.StoreEntryData[amountToIterate];

                for (int j = 0; j < amountToIterate; j++)
                {
                    var record = categoricalEntries[i + j];
                    // Strongbox records are replaced by the box for the player's level; other
                    // records are wrapped directly.
                    if (record.rewardCategory == RewardCategory.Strongbox)
                    {
                        dataSet[j] = this.CreateStoreEntryDataForStrongbox(record);
                    }
                    else
                    {
                        dataSet[j] = new StoreRowCellData.StoreEntryData(record);
                    }
                }


                // Cell:
                StoreRowCellData cellData;
                // GetTownSpecificCellView and GetTownSpecificCellViewSize branch on this subclass
                // type.
                if (category == RewardCategory.Bundle)
                {
                    cellData = new BundleRowCellData(dataSet);
                }
                else
                {
                    cellData = new StoreRowCellData(dataSet);
                }
                
                resultDataSet.Add(cellData);
            }
        }


        return resultDataSet;
    }

    /// <summary>
    /// Treats the record's value as an index into the strongbox rewards for the player's current
    /// level and clamps it to the last reward. For example, index 4 with 3 rewards uses index 2.
    /// Records that are not strongboxes, whose value is not a non-negative int, or that find no
    /// rewards for the level produce an entry built with false.
    /// </summary>
    private StoreRowCellData.StoreEntryData CreateStoreEntryDataForStrongbox(TownRecord record)
    {
        if (record.rewardCategory != RewardCategory.Strongbox)
        {
            return new StoreRowCellData.StoreEntryData(false);
        }

        int strongboxIndex;
        if (!int.TryParse(record.rewardValue, out strongboxIndex) || strongboxIndex < 0)
        {
            return new StoreRowCellData.StoreEntryData(false);
        }


        int ourLevel = SingleSceneSingleton<PlayerProfile>.Instance.Level.value;
        StrongboxRewardsIdentifier[] availableRewards = DataManager.SettingsModel.GetStoreStrongboxRewardsForRank(ourLevel);

        if (availableRewards.Length == 0)
        {
            return new StoreRowCellData.StoreEntryData(false);
        }

        if (strongboxIndex >= availableRewards.Length)
        {
            strongboxIndex = availableRewards.Length - 1;
        }

        StrongboxRewardsIdentifier rewardId = availableRewards[strongboxIndex];
        StrongboxIdentifier strongboxId = DataManager.StrongboxRewardsModel.GetStrongboxIdentifierFromId(rewardId);


        // Cost, old cost and label come from the record; the strongbox name and reward id come
        // from the level-resolved reward.
        StoreRowCellData.StoreEntryData result = new StoreRowCellData.StoreEntryData(true, record.identifier, strongboxId.ToString(), 
            RewardCategory.Strongbox, rewardId.GetIdentifier(), record.extraLabel, record.ingameCostCurrency, 
            record.ingameCost, record.oldIngameCost);
        
        return result;
    }


    // ScrollerDelegate overridable methods:
    protected override EnhancedScrollerCellView GetTownSpecificCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // BundleRowCellData is tested first because it derives from StoreRowCellData and would
        // otherwise match the store branch.
        if (this.dataSet[dataIndex] is BundleRowCellData)
        {
            BundleRowCell cellView = scroller.GetCellView(bundleRowPrefab) as BundleRowCell;
            cellView.SetData(this.dataSet[dataIndex] as BundleRowCellData, this);

            return cellView;
        }
        else if (this.dataSet[dataIndex] is StoreRowCellData)
        {
            StoreRowCell cellView = scroller.GetCellView(rowPrefab) as StoreRowCell;
            cellView.SetData(this.dataSet[dataIndex] as StoreRowCellData, this);

            return cellView;
        }

        return null;
    }

    protected override float GetTownSpecificCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        if (this.dataSet[dataIndex] is BundleRowCellData)
        {
            return (bundleRowPrefab.transform as RectTransform).sizeDelta.y;
        }
        else if (this.dataSet[dataIndex] is StoreRowCellData)
        {
            return (rowPrefab.transform as RectTransform).sizeDelta.y;
        }

        // Any other data type gets no view and a fixed height of 100.
        return 100f;
    }
}
