/*
 * Holds one row of the tutorial steps sheet. The serializable raw class keeps each column as read,
 * and ParseDataRaw copies the chapter number and the four step data strings and converts the next
 * step and step type text into enums.
 */
using System;
using IdentifierExtensions;

public class TutorialStepsRecord : DataSheetRecord<TutorialStepsRecordRaw, TutorialStepsIdentifier>
{
	public int chapter;
	public string stepDataOne;
	public string stepDataTwo;
	public string stepDataThree;
	public string stepDataFour;
	public TutorialStepsIdentifier nextStep;
	public StepType stepType;

	public TutorialStepsRecord(TutorialStepsRecordRaw recordRaw) : base(recordRaw)
	{ }

	public override void ParseDataRaw(TutorialStepsRecordRaw recordRaw)
	{
		base.ParseDataRaw(recordRaw);
		chapter = recordRaw.chapter;
		stepDataOne = recordRaw.stepdataone;
		stepDataTwo = recordRaw.stepdatatwo;
		stepDataThree = recordRaw.stepdatathree;
		stepDataFour = recordRaw.stepdatafour;

		// nextStep links this row into its chain, and stepType decides which TryGetStepInfo query
		// sees the step.
		recordRaw.nextstep.TryParseIdentifierEnum(out nextStep);
		recordRaw.steptype.TryParseIdentifierEnum(out stepType);
	}
}

[Serializable]
public class TutorialStepsRecordRaw : DataSheetRecordRaw
{
	public int chapter;
	public string steptype;
	public string nextstep;
	public string stepdataone;
	public string stepdatatwo;
	public string stepdatathree;
	public string stepdatafour;
}
