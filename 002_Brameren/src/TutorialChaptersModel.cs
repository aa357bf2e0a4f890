/// <summary>
/// Gives typed access to tutorial chapter rows. The base DataSheetModel is told which sheet type to
/// load, how to build a TutorialChaptersRecord from each raw row and how to key an identifier as an
/// int via a short cast. Each getter looks up one record by identifier and returns a single parsed
/// field: first step, next chapter, scene template text or the on-demand flag.
/// </summary>
public class TutorialChaptersModel : DataSheetModel<TutorialChaptersRecord, TutorialChaptersRecordRaw, TutorialChaptersIdentifier>
{
    public TutorialChaptersModel() { }

    public override TutorialChaptersRecord CreateDataSheetRecordInstance(TutorialChaptersRecordRaw recordRaw)
    {
        return new TutorialChaptersRecord(recordRaw);
    }

    public override DataSheetType GetDataSheetType()
    {
        return DataSheetType.TutorialChapters;
    }

    protected override int IdentifierToInt(TutorialChaptersIdentifier identifier)
    {
        return (short)identifier;
    }

    public TutorialStepsIdentifier GetFirstStep(TutorialChaptersIdentifier identifier)
    {
        TutorialChaptersRecord record = GetDataSheetRecord(identifier);
        return record.firstStep;
    }

    public TutorialChaptersIdentifier GetNextChapter(TutorialChaptersIdentifier identifier)
    {
        TutorialChaptersRecord record = GetDataSheetRecord(identifier);
        return record.nextChapter;
    }

    public string GetSceneTemplateString(TutorialChaptersIdentifier identifier)
    {
        TutorialChaptersRecord record = GetDataSheetRecord(identifier);
        return record.sceneTemplateString;
    }

    public bool GetIsOnDemandTutorial(TutorialChaptersIdentifier identifier)
    {
        TutorialChaptersRecord record = GetDataSheetRecord(identifier);
        return record.isOnDemandTutorial;
    }
}
