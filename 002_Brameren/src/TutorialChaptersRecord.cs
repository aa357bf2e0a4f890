/*
 * Parses a tutorial chapter row after the base parser: step and next chapter become enums, the
 * scene template is copied, and the on-demand flag is set from text.
 */
using IdentifierExtensions;

public class TutorialChaptersRecord : DataSheetRecord<TutorialChaptersRecordRaw, TutorialChaptersIdentifier>
{
    public TutorialChaptersIdentifier nextChapter;
    public TutorialStepsIdentifier firstStep;
    public string sceneTemplateString;
    public bool isOnDemandTutorial;

    public TutorialChaptersRecord(TutorialChaptersRecordRaw recordRaw) : base(recordRaw)
    {
    }

    public override void ParseDataRaw(TutorialChaptersRecordRaw recordRaw)
    {
        base.ParseDataRaw(recordRaw);
        // Parse results are not checked, so a failed parse leaves whatever TryParseIdentifierEnum
        // writes to the out field.
        recordRaw.firststep.TryParseIdentifierEnum(out firstStep);
        recordRaw.nextchapter.TryParseIdentifierEnum(out nextChapter);
        sceneTemplateString = recordRaw.scenetemplate;
        // True only when the column equals "TRUE" in any letter case, using invariant-culture
        // uppercasing.
        isOnDemandTutorial = recordRaw.ondemand.ToUpperInvariant() == "TRUE";
    }
}
