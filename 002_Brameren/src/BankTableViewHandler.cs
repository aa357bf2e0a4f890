/*
 * Builds the bank's scroller list from the town records sold at the bank location. Records are
 * grouped by reward category, and each category produces a banner entry followed by rows of up to
 * three entries. The base handler calls CreateCellDataCollection on reload and passes each
 * non-banner row here. Each such row is shown with the single BankRowCell prefab at that prefab's
 * height.
 */
using System.Collections.Generic;
using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

public class BankTableViewHandler : BaseTownTableViewHandler
{
    [SerializeField]
    private BankRowCell rowPrefab;


    // Abstract method implementations:
    protected override List<ITownCellData> CreateCellDataCollection()
    {
        List<ITownCellData> resultDataSet = new List<ITownCellData>();

        // Get all bank entries:
        List<TownRecord> records = DataManager.TownModel.GetAllRecordsFor(TownRecord.BuyLocation.Bank);
        // Categories are listed in the order this dictionary enumerates them, which is not sorted
        // here. Records keep their source order within a category.
        Dictionary<RewardCategory, List<TownRecord>> categories = new Dictionary<RewardCategory, List<TownRecord>>();
        
        foreach (TownRecord record in records)
        {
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
            int cellGroupSize = 3;

            // Splits a category into rows of three. With 7 records, i runs 0, 3 and 6, giving rows
            // of 3, 3 and 1 entries, because Min caps the last row at the remainder.
            for (int i = 0; i < categoricalEntries.Count; i += cellGroupSize)
            {
                int amountToIterate = Mathf.Min(cellGroupSize, categoricalEntries.Count - i);
                BankRowCellData.BankEntryData[] dataSet = new BankRowCellData.BankEntryData[amountToIterate];

                for (int j = 0; j < amountToIterate; j++)
                {
                    dataSet[j] = new BankRowCellData.BankEntryData(categoricalEntries[i + j]);
                }


                // Cell:
                BankRowCellData cellData = new BankRowCellData(dataSet);
                resultDataSet.Add(cellData);
            }
        }


        return resultDataSet;
    }

    // ScrollerDelegate overridable methods:
    protected override EnhancedScrollerCellView GetTownSpecificCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        BankRowCell cellView = scroller.GetCellView(rowPrefab) as BankRowCell;
        // Every non-banner entry this class builds is a BankRowCellData, so the cast matches each
        // index the base class forwards.
        cellView.SetData(dataSet[dataIndex] as BankRowCellData, this);

        return cellView;
    }

    protected override float GetTownSpecificCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // All bank rows share one height, read from the prefab's RectTransform.
        return (rowPrefab.transform as RectTransform).sizeDelta.y;
    }
}
